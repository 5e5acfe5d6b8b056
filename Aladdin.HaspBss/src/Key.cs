/*
 * Holds a key's HaspID and type text; the ID can be reassigned, while the type is readonly and is
 * set only by the internal constructor.
 */
namespace Aladdin.HaspBss
{
    public class Key
    {
        private ulong _haspID;
        private readonly string _type;

        public Key()
        {
        }

        internal Key(ulong inHaspID, string inKeyType)
        {
            _haspID = inHaspID;
            _type = inKeyType;
        }

        public ulong HaspID
        {
            get
            {
                return _haspID;
            }
            set
            {
                _haspID = value;
            }
        }

        public string Type
        {
            get
            {
                return _type;
            }
            set
            {
            }
        }
    }
}
