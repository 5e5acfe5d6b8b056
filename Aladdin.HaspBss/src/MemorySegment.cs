namespace Aladdin.HaspBss
{
    /// <summary>
    /// Memory Segment.
    /// </summary>
    public class MemorySegment
    {
        /// <summary>
        /// Offset and size are taken as given. Nothing here checks that they are non-negative or
        /// that segments do not overlap.
        /// </summary>
        internal MemorySegment(int id, string name, string description, int offset, int size,
                               string data, bool isFreeMemory, int displayColor)
        {
            _id                     = id;
            _name                   = name;
            _description            = description;
            _offset                 = offset;
            _size                   = size;
            _data                   = data;
            _isFreeMemory           = isFreeMemory;
            _displayColor           = displayColor;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public MemorySegment() {}

        /// <summary>
        /// Gets the ID of the segment.
        /// </summary>
        public int ID { get { return _id; } set { } }

        /// <summary>
        /// Gets the offset in the memory.
        /// </summary>
        public int Offset { get { return _offset; } set { } }

        /// <summary>
        /// Gets the size of the segment.
        /// </summary>
        public int Size { get { return _size; } set { } }

        /// <summary>
        /// Gets the name of the segment.
        /// </summary>
        public string Name { get { return _name; } set { } }

        /// <summary>
        /// Gets the description for the segment.
        /// </summary>
        public string Description { get { return _description; } set { } }

        /// <summary>
        /// Gets the data stored in the segment.
        /// </summary>
        public string Data { get { return _data; } set { } }

        /// <summary>
        /// Gets whether segment is free memory or not.
        /// </summary>
        public bool IsFreeMemory { get { return _isFreeMemory; } set { } }

        /// <summary>
        /// Gets the display color of the segment.
        /// </summary>
        public int DisplayColor { get { return _displayColor; } set { } }

        #region Fields

        /// <summary>
        /// Each field is readonly. The public setters discard input, so a deserialized segment has
        /// Offset 0, Size 0 and a null Data string.
        /// </summary>
        private readonly string _data;
        private readonly string _description;
        private readonly int _displayColor;
        private readonly int _id;
        private readonly bool _isFreeMemory;
        private readonly string _name;
        private readonly int _offset;
        private readonly int _size;

        #endregion
    }
}
