using System.Diagnostics.CodeAnalysis;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// Represents a memory segment object.
    /// </summary>
    /// <remarks>
    /// This interface does not directly store information about the product binding with the memory
    /// segment. All product and memory segment interactions are performed throug OrderMemorySegment.
    /// Changes onto the MemorySegment affect every product using it, while OrderMemorySegments may
    /// allow product virtualization.
    /// </remarks>
    
    public interface IMemorySegment
    {
        /// <summary>
        /// SegmentID identifies the shared segment; OrderMemorySegmentID identifies its binding to
        /// a product.
        /// </summary>
        int SegmentID { get; set; }
        int MemoryID { get; set; }
        int MemorySize { get; set; }
        /// <summary>
        /// Offset and size are the segment's own bounds, while the Product* members give the bounds
        /// used within a product.
        /// </summary>
        int MemoryOffset { get; set; }
        int Color { get; set; }
        /// <summary>
        /// Marks a segment whose data may be set per order instead of being fixed.
        /// </summary>
        bool IsFreeMemory { get; set; }
        string MemoryData { get; set; }

        string MemoryName { get; set; }
        string MemorySegmentName { get; set; }
        string MemorySegmentDescription { get; set; }
        /// <summary>
        /// The member name is spelled this way; callers must use the same spelling.
        /// </summary>
        int MemorySegmetType { get; set; }

        int ProductMemoryOffset { get; set; }
        int ProductMemorySize { get; set; }
        int OrderMemorySegmentID { get; set; }
        /// <summary>
        /// Read-only, unlike MemoryData, which can be set.
        /// </summary>
        string ProductMemoryData { get;  }
    }
}
