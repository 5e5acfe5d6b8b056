using PRILEREN.CCF;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// Base for named lookup objects, adding a display name.
    /// </summary>
    public class DomainObject : BaseClass
    {
        protected  string _displayName = string.Empty;

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }
    }

    public class FormatType : DomainObject
    {
        public FormatType(int id, string name, string description, string displayName)
        {
            _id = id;
            Name = name;
            _description = description;
            DisplayName = displayName;
        }

        public FormatType()
        {            
        }

        /// <summary>
        /// Maps server IDs 1 to 4 to KeyFormatType. Any other ID, including an unset one, is
        /// treated as NONE.
        /// </summary>
        public KeyFormatType KeyFormatType
        {
          get
          {
              switch (_id)
              {
                  case 1:
                      return KeyFormatType.NONE;
                  case 2:
                      return KeyFormatType.FORMAT;
                  case 3:
                      return KeyFormatType.CLEAN_ORDER;
                  case 4:
                      return KeyFormatType.FORCE_INTRODUCE;
                  default:
                      return KeyFormatType.NONE;
              }
          }
        }

    }

    /// <summary>
    /// Activity record whose IDs default to -1 until assigned.
    /// </summary>
    public class RnDActivity : BaseClass, IRnDActivity
    {
        private int _accountID = - 1;
        private int _activityTypeID = - 1;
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
