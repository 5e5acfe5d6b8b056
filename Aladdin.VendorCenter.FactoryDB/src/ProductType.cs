/*
 * Product kinds, explicitly numbered 0 to 4 and used by IProduct.Type.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum ProductType
    {
        NONE = 0,
        BASE = 1,
        MODIFICATION = 2,
        CANCELATION = 3,
        PROVISIONAL = 4
    }
}
