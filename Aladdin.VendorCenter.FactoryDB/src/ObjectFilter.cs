using Aladdin.VendorCenter.FactoryDB;
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// Permit to filter the output of a list.
    /// </summary>
    [Flags]
    public enum ObjectFilter
    {
        /// <summary>
        /// Donesn't filter nothing.
        /// </summary>
        NO_FILTER = 0,
        /// <summary>
        /// Hide normal.
        /// </summary>
        HIDE_NORMAL = 1,
        /// <summary>
        /// Hide provisional.
        /// </summary>
        HIDE_PROVISIONAL = 2,
        /// <summary>
        /// Hide empty.
        /// </summary>
        HIDE_EMPTY = 4
    }
}
