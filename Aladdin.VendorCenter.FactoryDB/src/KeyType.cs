/*
 * Describes a key type with values fixed at construction, since every field of its own is readonly
 * and has only a getter. KeyHardwareType turns the numeric hardware ID into the KeyHardwareType
 * enum.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public class KeyType : DomainObject
    {
        private readonly bool _hasNet;
        private readonly int _keyHardwareTypeID;
        private readonly int _maxDirEntries;
        private readonly int _netCount;

        public KeyType(int id, string name, int keyHardwareTypeID, int maxDirEntries,
                       bool hasNet, int netCount)
        {
            // _id and Name belong to DomainObject and are filled here next to this class's own
            // fields.
            _id = id;
            Name = name;
            _keyHardwareTypeID = keyHardwareTypeID;
            _maxDirEntries = maxDirEntries;
            _hasNet = hasNet;
            _netCount = netCount;
        }

        /// <summary>
        /// Leaves this class's fields at 0 and false, so KeyHardwareType returns NONE.
        /// </summary>
        public KeyType()
        {
        }

        public int KeyHardwareTypeID
        {
            get { return _keyHardwareTypeID; }
        }

        public KeyHardwareType KeyHardwareType
        {
            get 
            {
                // IDs 1, 2 and 3 all map to HASP_HL, and 4 maps to HASP_SL. ID 0 and any unlisted
                // number, such as 7 or -1, fall through to NONE.
                switch (_keyHardwareTypeID)
                {
                    case 0:
                        return KeyHardwareType.NONE;
                    case 1:
                        return KeyHardwareType.HASP_HL;
                    case 2:
                        return KeyHardwareType.HASP_HL;
                    case 3:
                        return KeyHardwareType.HASP_HL;
                    case 4:
                        return KeyHardwareType.HASP_SL;
                    default:
                        return KeyHardwareType.NONE;
                }
            }
        }

        public int MaxDirEntries
        {
            get { return _maxDirEntries; }
        }

        public bool HasNet
        {
            get { return _hasNet; }
        }

        public int NetCount
        {
            get { return _netCount; }
        }
    }
}
