/*
 * Columns of a product feature row: FEATURE_ID, IS_EXCLUDABLE, LICENSE and ACTION, numbered 0 to
 * 3.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum ProductFeatureColumns
    {
        FEATURE_ID,
        IS_EXCLUDABLE,
        LICENSE,
        ACTION
    }
}
