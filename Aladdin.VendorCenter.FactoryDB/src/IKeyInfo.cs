using System.Collections.Generic;
namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// This interface contains details about the selected key.
    /// </summary>
    public interface IKeyInfo
    {
        /// <summary>
        /// Read-only snapshot of a key, including memory contents, counters and related orders.
        /// </summary>
        int ID { get; }
        string BatchCode { get; }
        string Color { get; }
        string OrderDescription { get; }
        int OrderID { get; }
        int KeyType { get; }
        ulong KeyIdentifier { get; }
        string CreationDate { get; }

        /// <summary>
        /// Get the classic memory content.
        /// </summary>
        string ClassicMemory { get; }
        /// <summary>
        /// Get the secure RW memory content.
        /// </summary>
        string SecureMemoryRW { get; }
        /// <summary>
        /// Get the secure RO memory content.
        /// </summary>
        string SecureMemoryRO { get; }
        /// <summary>
        /// The update, vendor and Aladdin counters are kept as separate values.
        /// </summary>
        int UpdateCounter { get; }
        int AladdinCounter { get; }
        int VendorCounter { get; }
        int State { get; }
        /// <summary>
        /// Whether the key has been acknowledged.
        /// </summary>
        bool Acknowledged { get; }
        bool CloneDetected { get; }

        /// <summary>
        /// Feature summaries; one entry may merge licence data from several products.
        /// </summary>
        List<IKeyFeature> KeyFeatures { get; }
        /// <summary>
        /// Concrete classes are used here rather than IAcknowledgedOrder and IPendingOrder.
        /// </summary>
        List<AcknowledgedOrder> AcknowledgedOrders { get; }
        List<PendingOrder> PendingOrders { get; }
    }
}
