using System.Collections.Generic;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// This interface represents a memory element.
    /// </summary>
    /// <remarks>
    /// This interface represents a memory element. Each element can store multiple memory segments.
    /// Memory segments are stored through a List Object.
    /// This interface does not directly store information about Memory segments bond within a product.
    /// All product and memory segments interactions are performed via OrderMemorySegments interfaces.
    /// </remarks>

    public interface IMemory
    {
        /// <summary>
        /// A memory area of one product; ID and ProductID cannot be changed through this interface.
        /// </summary>
        int ID { get; }
        int ProductID { get; }                
        int Type { get; set; }
        string Name { get; set; }
        /// <summary>
        /// Declared as an int despite the name.
        /// </summary>
        int MemoryFileName { get; set; }
        List<IMemorySegment> MemorySegments
        {
            get;
        }        
        /// <summary>
        /// Looks up a segment in MemorySegments by ID; success is reported through the return code.
        /// </summary>
        FdbReturnCode SearchForMemorySegment(int inMemorySegmentID, out IMemorySegment outIMemorySegments);
    }
}
