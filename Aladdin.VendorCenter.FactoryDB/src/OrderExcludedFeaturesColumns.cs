/*
 * Columns of an order's excluded-feature row, explicitly numbered 0, 1 and 2 under [Flags].
 */
using Aladdin.VendorCenter.FactoryDB;
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    [Flags]
    public enum OrderExcludedFeaturesColumns
    {
        PRODUCT_ID = 0,
        FEATURE_IDENTIFIER = 1,
        ACTION = 2,
    }
}
