using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// Represents a customer
    /// </summary>
    public interface ICustomer
    {
        /// <summary>
        /// Customer Identifier. 
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Vendor identifier.
        /// </summary>
        int VendorID { get; set; }

        /// <summary>
        /// It indicates if a customer is a test customer.
        /// </summary>
        bool Test { get; set; }

        /// <summary>
        /// Customer name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Customer description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Customer phone number.
        /// </summary>
        string Phone { get; set; }

        /// <summary>
        /// Customer fax number.
        /// </summary>
        string Fax { get; set; }

        /// <summary>
        /// Customer email.
        /// </summary>
        string eMail { get; set; }

        /// <summary>
        /// Creation date.
        /// </summary>
        string CreationDate
        {
            // The attribute only silences a naming analysis warning on the getter; the date is
            // exposed as a string.
            [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification=@"Aladdin F.D.B. (running on windows) is a
case insensitive database. string and long are the same in Sql Server.")]
            get;
        }

        /// <summary>
        /// Free-form name and value items attached to the customer; the list can be changed but not
        /// replaced.
        /// </summary>
        List<ICustomerItem> CustomerItems { get; }

        string Reference { get; set; }
        string Address { get; set; }
        string ZipCode { get; set; }
        string Contact { get; set; }
        /// <summary>
        /// Read-only here; no setter is exposed through this interface.
        /// </summary>
        CustomerStatusType Status { get; }
    }
}
