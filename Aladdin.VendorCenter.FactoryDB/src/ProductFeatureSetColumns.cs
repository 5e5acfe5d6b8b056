/*
 * Feature set row columns numbered 0 to 3; ID follows ACTION, so ID is 3.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum ProductFeatureSetColumns
    {
        FEATURESET_ID,
        LICENSE,
        ACTION,
        ID,
    }
}
