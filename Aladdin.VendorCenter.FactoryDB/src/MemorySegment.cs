/*
 * Carries the data of one memory segment: its memory and segment ids, size, offset, data text,
 * type, colour, free-memory flag and a parallel set of product size, offset and data. Every member
 * is a plain get/set pair, and MemoryName is the one that writes through to the inherited Name. No
 * code here checks sizes or offsets against each other or against the data strings.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public class MemorySegment : BaseClass,IMemorySegment
    {
        /// <summary>
        /// MemoryID and SegmentID start at -1, while the other numbers start at 0 and the strings
        /// start empty.
        /// </summary>
        int _memoryID = -1;
        int _color;
        bool _isFreeMemory;
        string _memoryData = string.Empty;
        int _memoryOffset;
        int _memorySegmetType;
        string _memorySegmentDescription = string.Empty;
        string _memorySegmentName = string.Empty;
        int _memorySize;
        int _orderMemorySegmentID;
        int _productMemoryOffset;
        int _productMemorySize;
        string _productMemoryData = string.Empty;
        int _segmentID = -1;

        public int MemoryID
        {
            get { return _memoryID; }
            set { _memoryID = value; }
        }

        public int SegmentID
        {
            get { return _segmentID; }
            set { _segmentID = value; }
        }

        public int MemorySize
        {
            get { return _memorySize; }
            set { _memorySize = value; }
        }

        public int MemoryOffset
        {
            get { return _memoryOffset; }
            set { _memoryOffset = value; }
        }

        public int Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public bool IsFreeMemory
        {
            get { return _isFreeMemory; }
            set { _isFreeMemory = value; }
        }

        public string MemoryData
        {
            get { return _memoryData; }
            set { _memoryData = value; }
        }

        /// <summary>
        /// Shares storage with the inherited Name, unlike MemorySegmentName, which has its own
        /// field.
        /// </summary>
        public string MemoryName
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        public string MemorySegmentName
        {
            get { return _memorySegmentName; }
            set { _memorySegmentName = value; }
        }

        public string MemorySegmentDescription
        {
            get { return _memorySegmentDescription; }
            set { _memorySegmentDescription = value; }
        }

        public int MemorySegmetType
        {
            get { return _memorySegmetType; }
            set { _memorySegmetType = value; }
        }

        public int OrderMemorySegmentID
        {
            get { return _orderMemorySegmentID; }
            set { _orderMemorySegmentID = value; }
        }

        /// <summary>
        /// The product offset, size and data are stored apart from MemoryOffset, MemorySize and
        /// MemoryData, and no code here keeps the two sets in step.
        /// </summary>
        public int ProductMemoryOffset
        {
            get { return _productMemoryOffset; }
            set { _productMemoryOffset = value; }
        }

        public int ProductMemorySize
        {
            get { return _productMemorySize; }
            set { _productMemorySize = value; }
        }

        public string ProductMemoryData
        {
            get { return _productMemoryData; }
            set { _productMemoryData = value; }
        }

        public MemorySegment() { }

        /// <summary>
        /// Sets only the inherited id; MemoryID and SegmentID keep their -1 starting values.
        /// </summary>
        public MemorySegment(int inID)
        {
            this._id = inID;
        }
    }
}
