/*
 * Column names for a memory segment row, implicitly numbered 0 to 10. Apart from ACTION they share
 * names with IMemorySegment properties, with DISPLAY_COLOR standing beside Color.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum MemorySegmentColumns
    {
        SEGMENT_ID,
        MEMORY_ID,
        MEMORY_NAME,
        MEMORY_SEGMENT_NAME,
        MEMORY_SEGMENT_DESCRIPTION,
        MEMORY_DATA,
        MEMORY_SIZE,
        MEMORY_OFFSET,
        DISPLAY_COLOR,
        IS_FREE_MEMORY,
        ACTION

    }
}
