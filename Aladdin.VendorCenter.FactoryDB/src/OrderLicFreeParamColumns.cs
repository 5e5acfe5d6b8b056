using Aladdin.VendorCenter.FactoryDB;
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// Enumerator that permits to identify on each column the associated row field
    /// (useful when your applicative cares of model modifications on the
    /// fly).
    /// </summary>
    [Flags]
    public enum OrderLicFreeParamColumns
    {
        /// <summary>
        /// Column positions of a row holding a licence free parameter. The values 0 to 3 are
        /// positions, so they should not be combined as flags.
        /// </summary>
        PRODUCT_ID = 0,
        FEATURE_IDENTIFIER = 1,
        LICENSE_FREE_PARAMETER = 2,
        ACTION = 3,
    }   
}
