/*
 * Lifecycle status used by IFeature, IProduct and IDistributionChanel, with values 0 to 3.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public enum StatusType
    {
        NONE = 0,
        READY = 1, USED = 2, OBSOLETE = 3
    }
}
