/*
 * Carries one sub-segment: an absolute offset, a byte size and the data as Base64 text. It does no
 * checking of its own. FreeMemorySegment.ValidateSubSegments requires the offset to fall inside
 * the segment, the size to be positive, and the decoded data length to equal Size.
 */
namespace Aladdin.HaspBss
{
    public class FreeMemorySubSegment
    {
        #region Private Fields

        private string _data;
        private int _offset;
        private int _size;

        #endregion

        #region Constructors

        public FreeMemorySubSegment()
        {
        }

        internal FreeMemorySubSegment(int inOffset, int inSize, string inData)
        {
            _offset = inOffset;
            _size = inSize;
            _data = inData;
        }

        #endregion

        #region Properties

        public int Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
            }
        }

        public int Size
        {
            get
            {
                return _size;
            }
            set
            {
                _size = value;
            }
        }

        public string Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        #endregion
    }
}
