/*
 * Hardware type of a key: NONE is 0, HASP_HL is 1 and HASP_SL is 2.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum KeyHardwareType
    {
        NONE = 0,
        HASP_HL = 1,
        HASP_SL = 2,
    }
}
