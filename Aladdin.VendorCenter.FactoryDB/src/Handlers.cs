/*
 * Holds the string codes that identify each request kind, and maps a report kind to its request
 * code. Apart from Version, every code begins with one of the area prefixes held in SrmTypes
 * (Admin, Client, Define, Login, Order, Production, RnD or Support), followed by an operation
 * name. That operation name does not always match the member name. GetReportHandler is the only
 * logic: a switch from ReportType to the report constants declared here, with null as the
 * fallback. Every member is const, so its value is compiled into callers, and changing a code
 * requires rebuilding them.
 */
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    ///  This class contains request types that SRM Provider should
    ///  handle.
    /// </summary>
    public class Handlers
    {
        /// <summary>
        /// The value is the operation name after the area prefix, but not always the member name:
        /// this member sends AddKeyToOrder, in the singular. Look codes up through the constants
        /// rather than rebuilding them from member names.
        /// </summary>
        public const string AddKeysToOrder = "HASPOrderAddKeyToOrder";
        /// <summary>
        /// AdminGetVendorList and GetVendorList further down differ only in area, Admin versus
        /// Define, so they are two distinct codes.
        /// </summary>
        public const string AdminGetVendorList = "HASPAdminGetVendorsList";
        public const string AdminResetPassword = "HASPAdminResetPassword";
        public const string ApplyMasterV2C = "HASPClientApplyMasterV2C";
        public const string CancelKeyUpdate = "HASPProductionCancelKeyUpdate";
        public const string ChangeUserPassword = "HASPAdminChangePassword";
        public const string CleanKeyFeatures = "HASPProductionCleanKeyFeatures";
        public const string ClientActivate = "HASPClientActivate";
        public const string ClientGetLicenseExpirationData = "HASPClientGetLicenseExpirationData";
        public const string ClientGetUpdate = "HASPClientGetUpdate";
        /// <summary>
        /// The code reads GetExeByV2C, which names the operation the other way round from the
        /// member name.
        /// </summary>
        public const string ConvertV2CToExe = "HASPProductionGetExeByV2C";
        public const string CreateKeyUpdate = "HASPProductionCreateKeyUpdate";
        public const string DeleteCustomer = "HASPOrderDeleteCustomer";
        public const string DeleteFeature = "HASPDefineDeleteFeature";
        public const string DeleteFeatureSet = "HASPDefineDeleteFeatureSet";
        public const string DeleteOrder = "HASPOrderDeleteOrder";
        public const string DeleteProduct = "HASPDefineDeleteProduct";
        public const string DeleteProductScope = "HASPDefineDeleteProductScope";
        public const string DeleteUser = "HASPAdminDeleteUser";
        public const string FinalizeOrder = "HASPOrderFinalizeOrder";
        /// <summary>
        /// FindClient and GetKeyData hold the identical code, so a receiver sees the same request
        /// whichever member the sender used.
        /// </summary>
        public const string FindClient = "HASPSupportGetKeyData";
        public const string FindCustomer = "HASPOrderFindCustomer";
        public const string GenerateInitialUpdate = "HASPRnDGenerateInitialUpdate";
        public const string GenerateProductKeys = "HASPOrderGenerateProductKeys";
        public const string GenerateRUSUpdate = "HASPRnDGenerateRUSUpdate";
        public const string GetActivityList = "HASPRnDGetActivityList";
        public const string GetActivityTypes = "HASPRnDGetActivityTypes";
        public const string GetAdminStaticData = "HASPAdminGetStaticData";
        public const string GetAvailableKeys = "HASPProductionGetAvailableKeys";
        public const string GetClientKeysList = "HASPSupportGetClientKeysList";
        public const string GetCurrentUserData = "HASPAdminGetCurrentUserData";
        public const string GetCustomerData = "HASPOrderGetCustomerData";
        public const string GetCustomerKeysList = "HASPOrderGetCustomerKeysList";
        public const string GetCustomerOrdersList = "HASPOrderGetCustomerOrdersList";
        public const string GetCustomersList = "HASPOrderGetCustomersList";
        public const string GetDeviceTypes = "HASPSupportGetDeviceTypes";
        /// <summary>
        /// The code inserts Order into the operation name, reading GetOrderExcludableFeatures.
        /// </summary>
        public const string GetExcludableFeatures = "HASPOrderGetOrderExcludableFeatures";
        public const string GetFeature = "HASPDefineGetFeature";
        public const string GetFeatureSetData = "HASPDefineGetFeatureSetData";
        public const string GetFeatureSetsList = "HASPDefineGetFeatureSetsList";
        public const string GetFeaturesList = "HASPDefineGetFeaturesList";
        public const string GetFeatureVersion = "HASPDefineGetFeatureVersion";
        public const string GetFile = "HASPAdminGetFile";
        /// <summary>
        /// Sends an Order-area GetProductsList. This is distinct from GetProductsList further down,
        /// which sits in the Define area.
        /// </summary>
        public const string GetFilteredProductsList = "HASPOrderGetProductsList";
        public const string GetFingerprintByC2V = "HASPSupportExtractFingerPrintByC2V";
        public const string GetFingerprintByKeyID = "HASPSupportExtractFingerPrintByKeyID";
        public const string GetFormatTypes = "HASPOrderGetFormatTypes";
        public const string GetKeyByC2V = "HASPSupportGetKeyByC2V";
        public const string GetKeyData = "HASPSupportGetKeyData";
        public const string GetKeyInfo = "HASPProductionGetKeyInfo";
        public const string GetKeyOrdersList = "HASPOrderGetKeyOrdersList";
        public const string GetKeyTypes = "HASPSupportGetKeyTypes";
        public const string GetLockTypes = "HASPDefineGetLockTypes";
        public const string GetMailInfoList = "HASPAdminGetMailInfoList";
        public const string GetMasterC2VByHASPID = "HASPClientGetMasterC2VByHASPID";
        public const string GetMemoryTypes = "HASPDefineGetMemoryTypes";
        public const string GetOrderData = "HASPOrderGetOrderData";
        public const string GetOrderFreeMemory = "HASPOrderGetOrderFreeMemory";
        /// <summary>
        /// The code drops Order from the operation, reading GetFreeParameters.
        /// </summary>
        public const string GetOrderFreeParameters = "HASPOrderGetFreeParameters";
        public const string GetOrderKeysList = "HASPOrderGetOrderKeysList";
        public const string GetOrdersList = "HASPOrderGetOrdersList";
        public const string GetOrdersQueue = "HASPProductionGetOrdersQueue";
        public const string GetOrderStatuses = "HASPOrderGetOrderStatuses";
        public const string GetOrderTypes = "HASPOrderGetOrderTypes";
        public const string GetProductData = "HASPDefineGetProductData";
        public const string GetProductKeyKeysList = "HASPSupportGetProductKeyKeysList";
        public const string GetProductKeysList = "HASPOrderGetProductKeysList";
        public const string GetProductKeyData = "HASPSupportGetProductKeyData";
        public const string IncreaseProductKeyActivations = "HASPSupportIncreaseProductKeyActivations";
        public const string EnableProductKeys = "HASPOrderEnableProductKeys";
        public const string DisableProductKeys = "HASPOrderDisableProductKeys";
        public const string GetProductsList = "HASPDefineGetProductsList";
        public const string GetRoles = "HASPAdminGetRoles";
        public const string GetStatusTypes = "HASPDefineGetStatusTypes";
        public const string GetUserData = "HASPAdminGetUserData";
        public const string GetUsersList = "HASPAdminGetUsersList";
        public const string GetVendorData = "HASPDefineGetVendorData";
        public const string GetVendorList = "HASPDefineGetVendorsList";
        /// <summary>
        /// The only member in the Login area; its name repeats the area prefix in front of the
        /// operation.
        /// </summary>
        public const string HASPLoginLogin = "HASPLoginLogin";
        public const string ImportProductKeys = "HASPOrderImportProductKeys";
        public const string InsertActivity = "HASPRnDInsertActivity";
        public const string InsertCustomer = "HASPOrderInsertCustomer";
        public const string InsertFeature = "HASPDefineInsertFeature";
        public const string InsertFeatureSet = "HASPDefineInsertFeatureSet";
        public const string InsertOrder = "HASPOrderInsertOrder";
        public const string InsertProduct = "HASPDefineInsertProduct";
        public const string InsertUser = "HASPAdminInsertUser";
        public const string InsertVendor = "HASPAdminInsertVendor";
        public const string NotifyLicenseExpiration = "HASPAdminNotifyLicenseExpiration";
        /// <summary>
        /// ObsoleteCustomer and UnobsoleteCustomer both insert Order into the operation, as in
        /// ObsoleteOrderCustomer.
        /// </summary>
        public const string ObsoleteCustomer = "HASPOrderObsoleteOrderCustomer";
        public const string ObsoleteFeature = "HASPDefineObsoleteFeature";
        public const string ObsoleteFeatureSet = "HASPDefineObsoleteFeatureSet";
        public const string ObsoleteOrder = "HASPOrderObsoleteOrder";
        public const string ObsoleteProduct = "HASPDefineObsoleteProduct";
        public const string RemoveCustormerFromOrder = "HASPOrderRemoveCustomerFromOrder";
        public const string RemoveKeyFromOrder = "HASPOrderRemoveKeyFromOrder";
        public const string RemovePendingOrders = "HASPProductionRemovePendingOrders";
        public const string TerminateKey = "HASPProductionTerminateKey";
        public const string UnFinalizeOrder = "HASPOrderUnfinalizeOrder";
        public const string UnobsoleteCustomer = "HASPOrderUnobsoleteOrderCustomer";
        public const string UnObsoleteFeature = "HASPDefineUnobsoleteFeature";
        public const string UnObsoleteFeatureSet = "HASPDefineUnobsoleteFeatureSet";
        public const string UnObsoleteOrder = "HASPOrderUnobsoleteOrder";
        public const string UnObsoleteProduct = "HASPDefineUnobsoleteProduct";
        public const string UpdateAcknowledge = "HASPClientUpdateAcknowledge";
        public const string UpdateCustomer = "HASPOrderUpdateCustomer";
        public const string UpdateFeature = "HASPDefineUpdateFeature";
        public const string UpdateFeatureSet = "HASPDefineUpdateFeatureSet";
        public const string UpdateKeyInfo = "HASPProductionUpdateKeyInfo";
        public const string UpdateMailInfo = "HASPAdminUpdateMailInfo";
        public const string UpdateOrder = "HASPOrderUpdateOrder";
        public const string UpdateProduct = "HASPDefineUpdateProduct";
        public const string UpdateUser = "HASPAdminUpdateUser";
        public const string UpdateVendor = "HASPAdminUpdateVendor";
        public const string ValidateFeatureIdentifier = "HASPDefineValidateFeatureIdentifier";
        public const string ValidateProductScope = "HASPDefineValidateProductScope";
        public const string ValidateSession = "HASPAdminValidateSession";
        /// <summary>
        /// The one code without an area prefix, so a check against the SrmTypes prefixes matches
        /// none of them for this value.
        /// </summary>
        public const string Version = "Version";

        // Consts for REBUS requests
        public const string UpdateSMTPSetup = "HASPAdminUpdateSMTPSetup";
        public const string GetSMTPSetup = "HASPAdminGetSMTPSetup";
        public const string TestSMTPServer = "HASPAdminTestSMTPServer";

        /// <summary>
        /// Every code from here to the end of the class sits in the Admin area. Several of them
        /// send operation names that differ from their members; this one, for example, sends
        /// GetReportsList.
        /// </summary>
        public const string GetAvailableReports = "HASPAdminGetReportsList";
        public const string GetScheduledReports = "HASPAdminGetScheduledReportsList";
        /// <summary>
        /// Sends GetReportParameters. Likewise, GetScheduledReportData sends GetScheduledData, and
        /// RunScheduledReportNow sends RunScheduledTask.
        /// </summary>
        public const string GetReportProperties = "HASPAdminGetReportParameters";
        public const string InsertScheduledReport = "HASPAdminInsertScheduledReport";
        public const string UpdateScheduledReport = "HASPAdminUpdateScheduledReport";
        public const string GetScheduledReportData = "HASPAdminGetScheduledData";
        public const string DeleteScheduledReport = "HASPAdminDeleteScheduledReport";
        public const string RunScheduledReportNow = "HASPAdminRunScheduledTask";

        /// <summary>
        /// The seventeen codes from here to ProductDistribPerChannel are exactly the values
        /// GetReportHandler can return. Each member name matches the ReportType case that selects
        /// it.
        /// </summary>
        public const string ActivationInfoByDate = "HASPAdminGetActivationInfoByDate";
        public const string AmountOfKeyTypesBurntByDate = "HASPAdminGetAmountOfKeyTypesBurntByDate";
        public const string KeysBurntByDate = "HASPAdminGetKeysBurntByDate";
        public const string KeysWithLicenseAboutToExpire = "HASPAdminGetKeysWithLicenseAboutToExpire";
        public const string KeysWithExpiredLicenses = "HASPAdminGetKeysWithExpiredLicenses";
        public const string KeyDistribPerCustomer = "HASPAdminGetKeyDistribPerCustomer";
        public const string OrdersPerProductByDate = "HASPAdminGetOrdersPerProductByDate";
        public const string LicenseTypeDistribByDate = "HASPAdminGetLicenseTypeDistribByDate";
        public const string OrderTypeDistribCustomer = "HASPAdminGetOrderTypeDistribCustomer";
        public const string ProductTypeDistrib = "HASPAdminGetProductTypeDistrib";
        public const string OrdersInfoHaspID = "HASPAdminGetOrdersInfoHaspID";
        public const string LicenseInformationPerMasterKey = "HASPAdminGetLicenseInformationPerMasterKey";
        public const string OrdersActivitiesPerDate ="HASPAdminGetOrdersActivitiesPerDate";
        public const string SeatsDistributionPerKey = "HASPAdminGetSeatsDistributionPerKey"; 
        public const string OrdersByChannel = "HASPAdminGetOrdersByChannel";
        public const string AssignedProductsPerChannel = "HASPAdminGetAssignedProductsPerChannel";
        public const string ProductDistribPerChannel = "HASPAdminGetProductDistribPerChannel";

        public const string GetSupportedExportFormats = "HASPAdminGetSupportedExportFormats";

        public const string GetDistributionChannelsList = "HASPAdminGetDistributionChannelsList";
        /// <summary>
        /// InsertDistributionChannels and UpdateDistributionChannels send the singular operation
        /// names InsertDistributionChannel and UpdateDistributionChannel.
        /// </summary>
        public const string InsertDistributionChannels = "HASPAdminInsertDistributionChannel";
        public const string UpdateDistributionChannels = "HASPAdminUpdateDistributionChannel";
        public const string GetDistributionChannelData = "HASPAdminGetDistributionChannelData";
        public const string UnobsoleteDistributionChannel = "HASPAdminUnobsoleteDistributionChannel";
        public const string ObsoleteDistributionChannel = "HASPAdminObsoleteDistributionChannel";
        public const string SetDCAbility = "HASPAdminSetDCAbility";
        public const string GetDCAbility = "HASPAdminGetDCAbility";

        /// <summary>
        /// Maps a report kind to its request code through one switch case per report constant
        /// above, with member names matching one to one. For example, ReportType.KeysBurntByDate
        /// returns Handlers.KeysBurntByDate. The method reads only its argument and keeps no state.
        /// </summary>
        public static string GetReportHandler(ReportType type)
        {
            // A switch on an enum does not force every value to be handled. A ReportType value
            // with no case here, including an integer cast to ReportType, falls through to the
            // final return.
            switch (type)
            {
                case ReportType.ActivationInfoByDate: return Handlers.ActivationInfoByDate;
                case ReportType.KeysWithExpiredLicenses: return Handlers.KeysWithExpiredLicenses;
                case ReportType.KeysWithLicenseAboutToExpire: return Handlers.KeysWithLicenseAboutToExpire;
                case ReportType.AmountOfKeyTypesBurntByDate: return Handlers.AmountOfKeyTypesBurntByDate;
                case ReportType.KeysBurntByDate: return Handlers.KeysBurntByDate;
                case ReportType.KeyDistribPerCustomer: return Handlers.KeyDistribPerCustomer;
                case ReportType.OrdersPerProductByDate: return Handlers.OrdersPerProductByDate;
                case ReportType.LicenseTypeDistribByDate: return Handlers.LicenseTypeDistribByDate;
                case ReportType.OrderTypeDistribCustomer: return Handlers.OrderTypeDistribCustomer;
                case ReportType.ProductTypeDistrib: return Handlers.ProductTypeDistrib;
                case ReportType.OrdersInfoHaspID: return Handlers.OrdersInfoHaspID;
                case ReportType.LicenseInformationPerMasterKey: return Handlers.LicenseInformationPerMasterKey;
                case ReportType.OrdersActivitiesPerDate: return Handlers.OrdersActivitiesPerDate;
                case ReportType.SeatsDistributionPerKey: return Handlers.SeatsDistributionPerKey;
                case ReportType.OrdersByChannel: return Handlers.OrdersByChannel;
                case ReportType.AssignedProductsPerChannel: return Handlers.AssignedProductsPerChannel;
                case ReportType.ProductDistribPerChannel: return Handlers.ProductDistribPerChannel;
            }

            // Null marks an unmapped kind, so callers must test for it. Calling a method on the
            // result would throw NullReferenceException.
            return null;
        }
    }
}
