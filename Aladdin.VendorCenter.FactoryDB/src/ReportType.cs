/*
 * Report kinds, explicitly numbered 0 to 17 and exposed as IReport.Type. None is 0, so a report
 * type that was never set reads as None.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public enum ReportType
    {
        None = 0,
        ActivationInfoByDate =1,
        KeysWithExpiredLicenses=2,
        KeysWithLicenseAboutToExpire =3,
        AmountOfKeyTypesBurntByDate =4,
        KeysBurntByDate=5,
        KeyDistribPerCustomer=6,
        OrdersPerProductByDate=7,
        LicenseTypeDistribByDate=8,
        OrderTypeDistribCustomer=9,
        ProductTypeDistrib=10,
        OrdersInfoHaspID=11,
        LicenseInformationPerMasterKey=12, 
        OrdersActivitiesPerDate=13,
        SeatsDistributionPerKey=14,
        OrdersByChannel=15,
        AssignedProductsPerChannel =16,
        ProductDistribPerChannel =17
    }
}
