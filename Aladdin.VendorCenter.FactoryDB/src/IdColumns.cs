/*
 * Two columns: ID is 0 and ACTION is 1, both assigned implicitly.
 */
using Aladdin.VendorCenter.FactoryDB;
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    [Flags]
    public enum IdColumns
    {
        ID,
        ACTION
    }
}
