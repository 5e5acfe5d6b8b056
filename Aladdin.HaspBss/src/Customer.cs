/*
 * Carries one customer's contact details across the web service. HaspBss fills it from a FactoryDB
 * customer through the internal constructor. Before an insert or update, it copies the assignable
 * fields back one by one, so Status only ever comes from the server side.
 */
namespace Aladdin.HaspBss
{
    /// <summary>
    /// Describes a customer. Status is fixed at construction; the remaining properties can be
    /// assigned.
    /// </summary>
    public class Customer
    {
        #region Private Fields

        /// <summary>
        /// Readonly, so only the internal constructor sets it. A Customer made by the public
        /// constructor or by deserialization keeps NONE.
        /// </summary>
        private readonly CustomerStatus _status;
        private int _id;
        /// <summary>
        /// ValidateNewCustomer in HaspBss rejects a customer unless this field or one of the seven
        /// string fields below is non-empty. ID and Status do not count.
        /// </summary>
        private string _name;
        private string _phone;
        private string _fax;
        private string _eMail;
        private string _reference;
        private string _address;
        private string _zipCode;
        private string _contact;

        #endregion

        #region Constructors

        /// <summary>
        /// XmlSerializer needs a parameterless constructor to build instances from SOAP requests.
        /// </summary>
        public Customer()
        {
        }

        internal Customer(int inID, CustomerStatus inStatus, string inName, string inPhone, string inFax,
                          string inEMail, string inReference, string inAddress, string inZipCode, string inContact)
        {
            _id = inID;
            _status = inStatus;
            _name = inName;
            _phone = inPhone;
            _fax = inFax;
            _eMail = inEMail;
            _reference = inReference;
            _address = inAddress;
            _zipCode = inZipCode;
            _contact = inContact;
        }

        #endregion

        #region Properties

        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// The setter ignores the value, so the status reflects what the internal constructor
        /// received.
        /// </summary>
        public CustomerStatus Status
        {
            get { return _status; }
            // Kept because XmlSerializer only writes public properties that have both accessors,
            // so removing the setter would drop Status from responses.
            set { }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Phone
        {
            get { return _phone; }
            set { _phone = value; }
        }

        public string Fax
        {
            get { return _fax; }
            set { _fax = value; }
        }

        public string EMail
        {
            get { return _eMail; }
            set { _eMail = value; }
        }

        public string Reference
        {
            get { return _reference; }
            set { _reference = value; }
        }

        public string Address
        {
            get { return _address; }
            set { _address = value; }
        }

        public string ZipCode
        {
            get { return _zipCode; }
            set { _zipCode = value; }
        }

        public string Contact
        {
            get { return _contact; }
            set { _contact = value; }
        }

        #endregion
    }
}
