/*
 * Adds a settable display name on top of BaseClass. FormatType builds on it by turning its numeric
 * id into a KeyFormatType value. The four-argument constructor sets the id, name, description and
 * display name together.
 */
using PRILEREN.CCF;

namespace Aladdin.VendorCenter.FactoryDB
{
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

        public KeyFormatType KeyFormatType
        {
          get
          {
              // Ids 1 to 4 each map to their own KeyFormatType. Any other id falls back to NONE,
              // the same value that id 1 gives.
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
}
