/*
 * Flags for a free parameter's state; EMPTY (1) and FILLED (2) can combine to 3, and NONE is 0.
 */
using Aladdin.VendorCenter.FactoryDB;
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    [Flags]
    public enum FreeParam
    {
        NONE=0,
        EMPTY=1,
        FILLED=2
    }
}
