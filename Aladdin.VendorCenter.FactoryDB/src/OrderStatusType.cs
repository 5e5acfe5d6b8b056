using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// Order status type.
    /// </summary>
    public enum OrderStatusType
    {
        /// <summary>
        /// Status not set yet.
        /// </summary>
        NONE = 0,
        /// <summary>
        /// The first status to be set when the user creates a new order.
        /// </summary>
        NEW = 1,
        /// <summary>
        /// Used when a new order is confirmed. Data won't be changeable.
        /// </summary>
        FINALIZE = 2,
        /// <summary>
        /// When user supply keys id keys up to the order key count.
        /// </summary>
        SUPPLIED = 3,
        /// <summary>
        /// Order key count completed.
        /// </summary>
        COMPLETE = 4,
        /// <summary>
        /// The states below have no descriptions in this file.
        /// </summary>
        OBSOLETE = 5,
        FORCED_COMPLETE = 6,
        ACKNOWLEDGED = 7,
        /// <summary>
        /// The numbering must not change if the values are stored.
        /// </summary>
        PK_GENERATED = 8
    }
}
