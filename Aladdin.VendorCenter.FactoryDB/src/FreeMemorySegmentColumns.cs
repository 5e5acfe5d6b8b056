/*
 * Column names for a free memory segment row, numbered implicitly 0 to 5 with ACTION last.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum FreeMemorySegmentColumns
    {
        ORDER_MEMORY_SEGMENT_ID,
        SEGMENT_ID,
        MEMORY_DATA,
        MEMORY_SIZE,
        MEMORY_OFFSET,
        ACTION
    }
}
