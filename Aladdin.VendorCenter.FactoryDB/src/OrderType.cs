/*
 * Order kinds numbered 0 to 4; PROVISIONAL is 4 both here and in ProductType.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum OrderType
    {
        NONE=0, BURN=1, PRODUCT_KEY=2, UPDATE=3, PROVISIONAL=4
    }
}
