/*
 * Formatting modes for a key, explicitly numbered 0 to 3, with NONE as the default.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum KeyFormatType
    {
        NONE = 0,
        FORMAT = 1,
        CLEAN_ORDER = 2,
        FORCE_INTRODUCE = 3
    }
}
