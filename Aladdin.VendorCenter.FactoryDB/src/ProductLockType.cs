using Aladdin.VendorCenter.FactoryDB;
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum ProductLockType
    {
        /// <summary>
        /// HL_ONLY is 1, SL_ONLY is 2 and HL_OR_SL is 3, because the numbering follows on
        /// implicitly from UNDEFINED.
        /// </summary>
        UNDEFINED = 0,
        /// <summary>
        /// This product requires a licensed key.
        /// </summary>
        HL_ONLY,
        /// <summary>
        /// This product requires an unlicensed key. The Aladdin Sentinel Run-Time
        /// Environment must be installed on the host machine.
        /// </summary>
        SL_ONLY,
        /// <summary>
        /// The product would run on a licensed key. In the case, during the
        /// start-up phase this product fails on the licensing access, the Aladdin
        /// Sentinel Run-Time Environment lookup for an unlicensed hardware key.
        /// In the case no unlicensed key is found, the "no key found" error message
        /// is returned.
        /// </summary>
        HL_OR_SL
    };

}
