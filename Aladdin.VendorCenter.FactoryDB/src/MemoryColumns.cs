using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// Enumerator that permits to identify on each column the associated row field
    /// (useful when your applicative cares of model modifications on the
    /// fly).
    /// </summary>
    public enum MemoryColumns
    {
        /// <summary>
        /// The order must match the column layout of the memory row, because values are used as
        /// column positions.
        /// </summary>
        ID,
        MEMORY_NAME,
        MEMORY_FILE_NAME,
        MEMORY_TYPE,
        ACTION
    }
}
