/*
 * User kinds with no None member, so a default UserType is System (0).
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum UserType
    {
        System,
        DistributionChannel        
    }
}
