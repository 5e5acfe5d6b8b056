/*
 * Read-only pending order with the same ID, name and description as IAcknowledgedOrder, plus
 * ExternalData.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public interface IPendingOrder
    {
        int ID { get; }
        string Name { get; }
        string Description { get; }
        string ExternalData { get; }
    }
}
