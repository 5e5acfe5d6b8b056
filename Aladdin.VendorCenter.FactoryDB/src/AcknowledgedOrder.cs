/*
 * Empty class: every member is inherited from BaseClass or required by IAcknowledgedOrder.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public class AcknowledgedOrder : BaseClass, IAcknowledgedOrder
    {
    }  
}
