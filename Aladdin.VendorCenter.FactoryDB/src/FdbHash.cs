/*
 * Defines string constants for the tag names used in requests and responses, so code can refer to
 * each tag by member instead of by literal. Several members share one value, such as DisplayName
 * and DeviceTypeDisplayName, or PageSize and TotalRows. Many values differ from their member
 * names, so match incoming data on the value, never on a name. Each member is const, so its value
 * is compiled into every assembly that references it. Changing a value therefore means rebuilding
 * all of those assemblies, or they keep sending the old text.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    ///  This class contains XCL tags for SRM Provider as well as
    ///  for Business Objects that handle SRM requests.
    /// </summary>
    public class FdbHash 
    {
        public const string Deprecated = "Deprecated";
        public const string AccountID = "AccountID";
        public const string Acknowledge = "Acknowledge";
        public const string Acknowledged = "Acknowledged";
        /// <summary>
        /// The member name is abbreviated but the value spells out AcknowledgedOrdersDS, so a text
        /// search for the member name will not find the tag in exchanged data.
        /// </summary>
        public const string AckOrdersDS = "AcknowledgedOrdersDS";
        public const string Action = "Action";
        public const string ActivationDays = "ActivationDays";
        public const string ActivationsLeft = "ActivationsLeft";
        public const string ActivitiesDS = "ActivitiesDS";
        public const string ActivityID = "ActivityID";
        public const string ActivityTypeID = "ActivityTypeID";
        public const string ActivityTypesDS = "ActivityTypesDS";
        public const string Add = "Add";
        public const string Address = "Address";
        public const string Admin = "Admin";
        public const string AladdinCounter = "AladdinCounter";
        /// <summary>
        /// The value is the shorter AllowUnknown, not the member name.
        /// </summary>
        public const string AllowUnknownKeys = "AllowUnknown";
        /// <summary>
        /// The value is a fixed label unrelated to the member name. Being const, it is not read
        /// from the running assembly at run time.
        /// </summary>
        public const string ApplicationName = "BusinessStudio";
        /// <summary>
        /// A composite format string with two slots joined by a dot:
        /// string.Format(ApplicationVersionFormat, 4, 2) yields "4.2". Extra arguments are ignored,
        /// while passing fewer than two throws FormatException.
        /// </summary>
        public const string ApplicationVersionFormat = "{0}.{1}";
        public const string AutoCreated = "AutoCreated";
        public const string AutoDelivery = "AutoDelivery";
        public const string Available = "Available";
        public const string AvailableKeysDS = "AvailableKeysDS";
        public const string BatchCode = "BatchCode";
        public const string C2V = "C2V";
        public const string CanceledProduct = "CanceledProduct";
        public const string ClassicMemory = "ClassicMemory";
        public const string CleanKey = "CleanKey";
        public const string ClientID = "ClientID";
        public const string CloneDetected = "CloneDetected";
        public const string CloneProtection = "CloneProtection";
        public const string Color = "Color";
        public const string Comment = "Comment";
        public const string ConfigPlugin = "ConfigPlugin";
        public const string Contact = "Contact";
        public const string CreationDate = "CreationDate";
        public const string CustomerDataDS = "CustomerDataDS";
        public const string CustomerDS = "CustomerDS";
        public const string CustomerID = "CustomerID";
        public const string CustomerName = "CustomerName";
        public const string CustomersDS = "CustomersDS";
        public const string Data = "Data";
        public const string DaysLeft = "DaysLeft";
        public const string Delete = "Delete";
        public const string Description = "Description";
        public const string Detachable = "Detachable";
        /// <summary>
        /// DeviceTypeDisplayName and DisplayName hold the same value, as do DeviceTypeName and
        /// Name. A tag written under either constant of a pair is the same tag.
        /// </summary>
        public const string DeviceTypeDisplayName = "DisplayName";
        public const string DeviceTypeID = "DeviceTypeID";
        public const string DeviceTypeName = "Name";
        public const string DeviceTypesDS = "DeviceTypesDS";
        public const string DisplayColor = "DisplayColor";
        public const string DisplayName = "DisplayName";
        public const string Email = "Email";
        public const string ExcludedFeaturesDS = "ExcludedFeaturesDS";
        public const string ExcludeFeaturesDS = "ExcludeFeaturesDS";
        public const string EXE = "EXE";
        public const string ExternalData = "ExternalData";
        public const string Fax = "Fax";
        public const string Feature = "Feature";
        public const string FeatureID = "FeatureID";
        public const string FeatureIdentifier = "FeatureIdentifier";
        public const string FeatureName = "FeatureName";
        public const string Features = "Features";
        public const string FeaturesDS = "FeaturesDS";
        public const string FeatureSet = "FeatureSet";
        public const string FeatureSetID = "FeatureSetID";
        public const string FeatureSetIDs = "FeatureSetIDs";
        public const string FeatureSets = "FeatureSets";
        public const string FeatureSetsDS = "FeatureSetsDS";
        public const string FeatureVersion = "FeatureVersion";
        public const string FeatureVersionDS = "FeatureVersionDS";
        public const string FeatureVersionID = "FeatureVersionID";
        /// <summary>
        /// These two do not carry their own names as values: ForceIntroduce holds
        /// NeedForceIntroduce, and ForceIntroduced holds ForceIntroduce. Always use the constants
        /// rather than building a literal from a member name.
        /// </summary>
        public const string ForceIntroduce = "NeedForceIntroduce";
        public const string ForceIntroduced = "ForceIntroduce";
        public const string FormatDate = "FormatDate";
        public const string FormatType = "FormatType";
        public const string FormatTypeID = "FormatTypeID";
        public const string FormatTypesDS = "FormatTypesDS";
        public const string FPThreshold = "FPThreshold";
        public const string FreeParamsDS = "FreeParamsDS";
        /// <summary>
        /// FreeParamsFeatureID, FreeParamsFeatureIdentifier, FreeParamsFeatureName and
        /// FreeParamsProductID repeat the values of FeatureID, FeatureIdentifier, FeatureName and
        /// ProductID. Either member of each pair matches the same tag.
        /// </summary>
        public const string FreeParamsFeatureID = "FeatureID";
        public const string FreeParamsFeatureIdentifier = "FeatureIdentifier";
        public const string FreeParamsFeatureName = "FeatureName";
        public const string FreeParamsParameterName = "ParameterName";
        public const string FreeParamsParameterValue = "ParameterValue";
        public const string FreeParamsProductID = "ProductID";
        /// <summary>
        /// The value is IsFullFreeParams, and IsFreeMemory further down holds FreeParam; neither
        /// value equals its member name.
        /// </summary>
        public const string FullFreeParams = "IsFullFreeParams";
        public const string FullName = "FullName";
        public const string FullyAcknowledged = "FullyAcknowledged";
        public const string GetDeviceTypesDS = "GetDeviceTypesDS";
        public const string GetKeyTypesDS = "GetKeyTypesDS";
        public const string HashedValue = "HashedValue";
        public const string HaspID = "HaspID";
        public const string HideAuto = "HideAuto";
        public const string HideEmpty = "HideEmpty";
        public const string HideObsolete = "HideObsolete";
        public const string HideInitial = "HideInitial";
        public const string HideLocked = "HideLocked";
        public const string HideNormal = "HideNormal";
        public const string Initial = "Initial";
        public const string Insert = "Insert";
        public const string IP = "IP";
        /// <summary>
        /// The value is the short form IsDesc.
        /// </summary>
        public const string IsDescending = "IsDesc";
        public const string IsExcludable = "IsExcludable";
        public const string IsExcluded = "IsExcluded";
        public const string IsFreeMemory = "FreeParam";
        public const string IsUpgraded = "IsUpgraded";
        public const string ItemID = "ItemID";
        public const string ItemName = "ItemName";
        public const string ItemValue = "ItemValue";
        public const string KeyCloneDetected = "KeyCloneDetected";
        public const string KeyCount = "KeyCount";
        public const string KeyFeature = "KeyFeature";
        public const string KeyFeatureID = "KeyFeatureID";
        public const string KeyFeatures = "KeyFeatures";
        public const string KeyHardwareTypeID = "KeyHardwareTypeID";
        public const string KeyID = "KeyID";
        public const string KeyIdentifier = "KeyIdentifier";
        public const string KeysDS = "KeysDS";
        public const string KeyType = "KeyType";
        /// <summary>
        /// KeyTypeHardware, KeyTypeHasNet, KeyTypeMaxDirEntries and KeyTypeNetCount drop the
        /// KeyType prefix in their values, while KeyTypeID and KeyTypesDS keep it.
        /// </summary>
        public const string KeyTypeHardware = "Hardware";
        public const string KeyTypeHasNet = "HasNet";
        public const string KeyTypeID = "KeyTypeID";
        public const string KeyTypeMaxDirEntries = "MaxDirEntries";
        public const string KeyTypeNetCount = "NetCount";
        public const string KeyTypesDS = "KeyTypesDS";
        public const string UsableKeyTypesDS = "UsableKeyTypesDS";
        public const string LicenseData = "LicenseData";
        public const string LicenseDataDS = "LicenseDataDS";
        public const string LicenseScript = "LicenseScript";
        public const string LicenseTypeID = "LicenseTypeID";
        public const string Locked = "Locked";
        public const string LockType = "LockType";
        public const string LockTypesDS = "LockTypesDS";
        /// <summary>
        /// Most MailInfo constants drop the prefix in their values. MailInfoPassword,
        /// MailInfoSender, MailInfoUserName and MailInfoVendorID share their values with Password,
        /// Sender, UserName and VendorID. Only MailInfoDS and MailInfoID keep the prefix.
        /// </summary>
        public const string MailInfoActivationsAlert = "ActivationsAlert";
        public const string MailInfoDaysAlert = "DaysAlert";
        public const string MailInfoDS = "MailInfoDS";
        public const string MailInfoID = "MailInfoID";
        public const string MailInfoPassword = "Password";
        public const string MailInfoRecipient = "Recipient";
        public const string MailInfoSeatsAlert = "SeatsAlert";
        public const string MailInfoSender = "Sender";
        public const string MailInfoSMTP = "SMTP";
        public const string MailInfoUserName = "UserName";
        public const string MailInfoVendorID = "VendorID";
        public const string MasterC2V = "MasterC2V";
        public const string MaxActivations = "MaxActivations";
        public const string MaxReactivation = "MaxReactivation";
        public const string MemoriesDS = "MemoriesDS";
        public const string ProvisionalDays = "ProvisionalDays";
        public const string ProvisionalUnlimited = "ProvisionalPerpeutal";
        /// <summary>
        /// The value is ReportDays, without the s of the member name. ReportsUnlimited below
        /// likewise holds a value that differs from its name.
        /// </summary>
        public const string ReportsDays = "ReportDays";
        public const string ReportsUnlimited = "ReportPerpeutal";
        public const string ServerName = "ServerName";

        public const string AuthenticationDS = "AuthenticationDS";
        public const string Password = "Password";
        public const string User = "User";
        public const string Sender = "Sender";
        public const string ApplicationVersion = "ApplicationVersion";
        public const string CallingApplication = "CallingApplication";
        public const string Memory = "Memory";
        public const string MemoryData = "MemoryData";
        public const string MemoryFileName = "MemoryFileName";
        public const string MemoryID = "MemoryID";
        public const string MemoryName = "MemoryName";
        public const string MemoryOffset = "MemoryOffset";
        public const string MemorySegment = "MemorySegment";
        public const string MemorySegmentDescription = "SegmentDescription";
        public const string MemorySegmentID = "MemorySegmentID";
        public const string MemorySegmentName = "SegmentName";
        public const string MemorySegmentsDS = "MemorySegmentsDS";
        public const string MemorySize = "MemorySize";
        public const string MemoryType = "MemoryType";
        public const string MemoryTypesDS = "MemoryTypesDS";
        public const string Name = "Name";
        public const string NewPassword = "NewPassword";
        public const string NextAvailable = "NextAvailable";
        public const string NoAction = "NoAction";
        public const string NonValidKeysDS = "NonValidKeysDS";
        public const string OldPassword = "OldPassword";
        public const string OrderBy = "OrderBy";
        public const string OrderDescription = "OrderDescription";
        public const string OrderExternalData = "OrderExternalData";
        public const string OrderFeatures = "OrderFeatures";
        public const string OrderID = "OrderID";
        public const string OrderMemorySegmentID = "OrderMemorySegmentID";
        public const string OrderName = "OrderName";
        public const string Orders = "Orders";
        public const string OrdersDS = "OrdersDS";
        public const string OrderStatusesDS = "OrderStatusesDS";
        public const string OrderType = "OrderType";
        public const string OrderTypeID = "OrderTypeID";
        public const string OrderTypesDS = "OrderTypesDS";
        /// <summary>
        /// PageSize and TotalRows share the value RowsNumber, so the two cannot be told apart in
        /// the data. The report constants ReportPageSize and ReportTotalRows hold the distinct
        /// values PageSize and TotalRows instead. Note that ReportPageSize's value is the name of
        /// this member, not its value.
        /// </summary>
        public const string PageSize = "RowsNumber";
        public const string PendingOrdersDS = "PendingOrdersDS";
        public const string Phone = "Phone";
        public const string PMemoryTypeID = "PMemoryTypeID";
        public const string Priority = "Priority";
        public const string Product = "Product";
        public const string ProductDS = "ProductDS";
        /// <summary>
        /// Shares its value with ExternalData, so both members produce one and the same tag.
        /// </summary>
        public const string ProductExternalData = "ExternalData";
        public const string ProductID = "ProductID";
        public const string ProductionComment = "ProductionComment";
        public const string ProductionDate = "ProductionDate";
        public const string ProductKey = "ProductKey";
        public const string ProductKeysDS = "ProductKeysDS";
        public const string ProductLockType = "ProductLockType";
        public const string ProductMemoryData = "ProductMemoryData";
        public const string ProductMemoryOffset = "ProductMemoryOffset";
        public const string ProductMemorySize = "ProductMemorySize";
        public const string ProductName = "ProductName";
        public const string ProductScope = "ProductScope";
        public const string ProductScopeName = "ProductScopeName";
        public const string ProductsDS = "ProductsDS";
        public const string ProductType = "ProductType";
        public const string ChannelNames = "ChannelNames";
        public const string PublicKey = "PublicKey";
        public const string PublisherData = "PublisherData";

        public const string RemovePOrders = "RemovePOrders";
        /// <summary>
        /// These are the texts "0" and "1", not booleans or integers. Under string equality, "true"
        /// or "01" matches neither of them.
        /// </summary>
        public const string RetSubDataFalse = "0";
        public const string RetSubDataTrue = "1";
        public const string ReturnSubData = "ReturnSubData";
        public const string RoleDescription = "RoleDescription";
        public const string RoleID = "RoleID";
        public const string RoleName = "RoleName";
        public const string RolesDS = "RolesDS";
        public const string SearchFields = "SearchFields";
        public const string SearchString = "SearchString";
        public const string SeatsDays = "SeatsDays";
        public const string SeatsLeft = "SeatsLeft";
        public const string SeatsLimit = "SeatsLimit";
        public const string Secure = "Secure";
        public const string SecureMemoryRO = "SecureMemoryRO";
        public const string SecureMemoryRW = "SecureMemoryRW";
        public const string SecurityID = "SecurityID";
        public const string Sequence = "Sequence";
        /// <summary>
        /// The values are VersionDB and VersionEx, not the member names.
        /// </summary>
        public const string ServerDBVersion = "VersionDB";
        public const string ServerVersion = "VersionEx";
        public const string DaysUnlimited = "DaysUnlimited";
        public const string SessionIdentifier = "SessionIdentifier";
        public const string SlotData = "SlotData";
        public const string SRM = "SRM";
        public const string StartRow = "StartRow";
        public const string State = "State";
        public const string StateInfo = "StateInfo";
        public const string Status = "Status";
        public const string StatusFilter = "StatusFilter";
        public const string StatusID = "StatusID";
        /// <summary>
        /// The text "0", the same value as RetSubDataFalse and SrmTypes.ZERO. Under string
        /// comparison, "00" or " 0" would not match it.
        /// </summary>
        public const string StatusOK = "0";
        public const string StatusTypeID = "StatusTypeID";
        public const string StatusTypesDS = "StatusTypesDS";
        public const string Test = "Test";
        public const string testVendorIdentifier = "testVendorIdentifier";
        /// <summary>
        /// Same value as PageSize above.
        /// </summary>
        public const string TotalRows = "RowsNumber";
        public const string Type = "Type";
        public const string TypeDescription = "TypeDescription";
        public const string TypeName = "TypeName";
        /// <summary>
        /// A string, not an int, so it matches only the exact text "202" under string equality.
        /// </summary>
        public const string UnAuthorizedUser = "202";
        public const string Update = "Update";
        public const string UpdateCounter = "UpdateCounter";
        public const string UserName = "UserName";
        public const string UsersDS = "UsersDS";
        public const string V2C = "V2C";
        public const string VendorCode = "VendorCode";
        public const string VendorCounter = "VendorCounter";
        public const string VendorDesctiption = "VendorDesctiption";
        public const string VendorID = "VendorID";
        public const string VendorIdentifier = "VendorIdentifier";
        public const string VendorsDS = "VendorsDS";
        public const string ZipCode = "ZipCode";

        //REBUS tags
        public const string ReportParameterTypesDS = "ReportParameterTypesDS";
        public const string ReportParameterID = "ReportParameterID";
        public const string ReportParameterName = "ReportParameterName";

        /// <summary>
        /// ReportsDS and ReportTypesDS further down both hold ReportTypesDS, so either member
        /// refers to one tag.
        /// </summary>
        public const string ReportsDS = "ReportTypesDS";
        public const string ReportTypeID = "ReportTypeID";
        public const string ReportID = "ReportID";
        /// <summary>
        /// ReportCategoryID holds CategoryTypeID, and LastExecution on the next line but one holds
        /// LastRun; neither value matches its member name.
        /// </summary>
        public const string ReportCategoryID = "CategoryTypeID";
        public const string LastExecution = "LastRun";
        public const string Scheduling = "Scheduling";
        public const string Active = "Active";

        /// <summary>
        /// The value is the shorter ScheduledDS.
        /// </summary>
        public const string ScheduledReportsDS = "ScheduledDS";

        /// <summary>
        /// ReportTableDS and ReportChartDS hold ReportOutputDS and ReportOutputChartDS, not their
        /// member names.
        /// </summary>
        public const string ReportTableDS = "ReportOutputDS";
        public const string ReportChartDS = "ReportOutputChartDS";

        public const string ReportTotalRows = "TotalRows";
        public const string ReportPageSize = "PageSize";


        /// <summary>
        /// Schedule and Scheduling both hold Scheduling. SchedulingType holds Type, the same value
        /// as the general Type constant, so the two produce identical tags.
        /// </summary>
        public const string Schedule = "Scheduling";
        public const string SchedulingType = "Type";

        /// <summary>
        /// The value is ReportParamsDS, a different tag from ReportParameterTypesDS above.
        /// </summary>
        public const string ReportParameterDS = "ReportParamsDS";
        public const string RecipientsDS = "RecipientsDS";
        public const string EmptyRecipientsDS = "EmptyRecipientsDS";
        /// <summary>
        /// The value is OutsideRecipientsDS, which lines up with EmptyOutsideRecipientsDS below
        /// rather than with this member's own name.
        /// </summary>
        public const string ExternalRecipientsDS = "OutsideRecipientsDS";
        public const string EmptyOutsideRecipientsDS = "EmptyOutsideRecipientsDS";

        public const string Value = "Value";
        public const string ScheduledReportID = "ScheduledReportID";
        /// <summary>
        /// ScheduledTaskID holds the bare TaskID, and ReportParametersID further down holds just
        /// ID.
        /// </summary>
        public const string ScheduledTaskID = "TaskID";

        public const string Caller = "Caller";
        public const string File = "File";
        public const string FileFormat = "FileFormat";
        public const string ReportParametersID = "ID";

        public const string Timezone = "Timezone";

        public const string ReportSupportedFormats = "ReportSupportedFormats";

        public const string ReportTypesDS = "ReportTypesDS";

        public const string ReportParameterInputTypesDS = "ReportParameterInputTypesDS";
        /// <summary>
        /// The value says Graph where the member name says Bar. The Pie and Table entries keep
        /// their names in their values.
        /// </summary>
        public const string ReportParameterOutputBarTypesDS = "ReportParameterOutputGraphTypesDS";
        public const string ReportParameterOutputPieTypesDS = "ReportParameterOutputPieTypesDS";
        public const string ReportParameterOutputTableTypesDS = "ReportParameterOutputTableTypesDS";

        public const string CategoryTypesDS = "CategoryTypesDS";

        public const string ReportInParameterOrder = "ReportInParameterOrder";
        public const string ReportOutParameterOrder = "ReportOutParameterOrder";

        public const string ReportSummary = "Summery";

        /////////////////////////////////////
        // Channels
        public const string ChannelID = "ChannelID";
        /// <summary>
        /// ChannelNames, declared among the product tags above, is a separate tag that differs from
        /// this one by a final s.
        /// </summary>
        public const string ChannelName = "ChannelName";
        public const string ChannelsDS = "ChannelsDS";
        /// <summary>
        /// The value is AutoProduct, not the member name.
        /// </summary>
        public const string AddNewProducts = "AutoProduct";
        public const string NumberOfUsers = "NumberOfUsers";
        public const string NumberOfProducts = "NumberOfProducts";
        public const string HasChannel = "HasChannel";
        public const string Switch = "Switch";
        public const string ChannelDataDS = "ChannelDataDS";

    }
}
