/*
 * Holds one activity's vendor, account and activity-type IDs plus a creation date, all as plain
 * get/set properties. No value is checked when it is assigned.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// Activity record whose IDs default to -1 until assigned.
    /// </summary>
    public class RnDActivity : BaseClass, IRnDActivity
    {
        private int _accountID = - 1;
        private int _activityTypeID = - 1;
        /// <summary>
        /// Kept as text rather than a DateTime, so no format is checked here, and it stays empty
        /// until assigned.
        /// </summary>
        private string _creationDate = string.Empty;
        private int _vendorID = - 1;

        #region IRnDActivity Members

        public int VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }

        public int AccountID
        {
            get { return _accountID; }
            set { _accountID = value; }
        }

        public int ActivityTypeID
        {
            get { return _activityTypeID; }
            set { _activityTypeID = value; }
        }

        public string CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        #endregion
    }
}
