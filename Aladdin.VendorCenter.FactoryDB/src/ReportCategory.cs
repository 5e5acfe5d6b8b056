/*
 * Report groupings: General is 0 and the rest count up implicitly, ending with LicenseKey at 9.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum ReportCategory
    {
        General=0,
        Activation,
        DistributionChannel, 
        History, 
        Orders,
        Product,
        Production,
        Customer,
        License,
        LicenseKey
    }
}
