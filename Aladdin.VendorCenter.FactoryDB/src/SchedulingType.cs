/*
 * Repeat interval for scheduled reports: None is 0, Daily 1, Weekly 2 and Monthly 3.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum SchedulingType
    {
        None=0,
        Daily,
        Weekly,
        Monthly
    }
}
