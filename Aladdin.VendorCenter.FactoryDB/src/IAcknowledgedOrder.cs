/*
 * Read-only view of an acknowledged order: an ID, a name and a description, none of them settable.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public interface IAcknowledgedOrder
    {
        int ID { get; }
        string Name { get; }
        string Description { get; }
    }
}
