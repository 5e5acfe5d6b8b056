/*
 * Keeps a client session with the factory database server and a local cache of what the server
 * returns. HaspInit (user name and password) or HaspSrmLogin (an existing session identifier) runs
 * first. Each prepares the invoker, logs in, and loads the current user and cached lists, stopping
 * at the first step that does not return HASPSRMDB_OK. Later calls either read those cached lists
 * or build a Hash request for InvokeCommand, turning some server return codes into more specific
 * FdbReturnCode values. Most Add methods send nothing; they queue an ActionObject on a parent
 * object that is in edit mode or has ID -1.
 */
using System;
using System.Reflection;
using System.Data;
using System.Collections.Generic;
using PRILEREN.CCF;
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public partial class HaspSrmDB
    {
        #region DataMembers

        /// <summary>
        /// Filled by HaspInit through GetServerVersion once login succeeds; both stay empty if that
        /// step is never reached.
        /// </summary>
        string _serverVersion = string.Empty;
        string _serverURL = String.Empty;
        string _serverDBVersion = string.Empty;
        string _SessionIdentifier = String.Empty;

        /// <summary>
        /// These lists are readonly, so each list instance lasts for the life of the object and
        /// only its contents can change.
        /// </summary>
        private readonly List<ReportFormatType> _reportExportFormatTypes = new List<ReportFormatType>();
        private readonly List<ReportInputType> _reportInputTypes = new List<ReportInputType>();
        private readonly List<ReportOutputType> _reportOutputTypes = new List<ReportOutputType>();
        private readonly List<IReport> _reportsProperties = new List<IReport>();

        #endregion

        /// <summary>
        /// InitTree runs once per instance, before any session method can be called.
        /// </summary>
        public HaspSrmDB()
        {
            InitTree();
        }

        /// <summary>
        /// Steps run in a fixed order, and each runs only while the code is still HASPSRMDB_OK, so
        /// the returned code is the first failure. The session check only stops the chain on
        /// FDB_SERVER_CRITICAL_FAULT_RESTART_SERVER. Any other result from it is overwritten by
        /// Login.
        /// </summary>
        public FdbReturnCode HaspInit(string inServerURL, string inUserName, string inPassword,string inCallingApplication)
        {
            // Computed before anything else so the same client version string goes to Login.
            string apiVersion = GetFdbVersion();

            // An empty session identifier is passed here, unlike HaspSrmLogin, because this path
            // authenticates with a user name and password.
            FdbReturnCode fdbRc = InitInvoker(inServerURL, string.Empty);
            if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
            {
                fdbRc = GetValidateServerSessionHttp(inServerURL);
                if (fdbRc != FdbReturnCode.FDB_SERVER_CRITICAL_FAULT_RESTART_SERVER)
                {
                    fdbRc = Login(inUserName, inPassword, inCallingApplication, apiVersion);
                    // If Login fails with an invoker server error, the server version is fetched
                    // over HTTP. An incompatible version then replaces the error, so the caller
                    // sees FDB_SERVER_INCOMPATIBLE_VERSION instead of a generic failure. If the
                    // version string is empty or compatible, the original error is kept.
                    if (fdbRc == FdbReturnCode.FDB_INVOKER_SERVER_ERROR)
                    {
                        string serverVersion = GetServerVersionHttp(inServerURL);
                        if (!string.IsNullOrEmpty(serverVersion))
                        {
                            FdbReturnCode rc = ValidateServerVersion(serverVersion);
                            if (rc != FdbReturnCode.HASPSRMDB_OK)
                            {
                                fdbRc = rc;
                            }
                        }
                    }
                    else if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
                    {
                        fdbRc = GetServerVersion(out _serverVersion, out _serverDBVersion);

                        if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
                            fdbRc = LoadCurrentUser();

                        // The user and vendor lists are loaded only when the current user is
                        // permitted the ADMIN handler. For other users these two steps are skipped
                        // and the code stays OK, so static data is still loaded.
                        if ((fdbRc == FdbReturnCode.HASPSRMDB_OK) && (IsHandlerPermittedForUser(Authorization.ADMIN)))
                            fdbRc = LoadUsers();

                        if ((fdbRc == FdbReturnCode.HASPSRMDB_OK) && (IsHandlerPermittedForUser(Authorization.ADMIN)))
                            fdbRc = LoadVendors();

                        if ((fdbRc == FdbReturnCode.HASPSRMDB_OK))
                            fdbRc = GetStaticData();
                    }
                }
            }

            return fdbRc;

        }        
        /// <summary>
        /// Builds "major.minor" from this assembly's version, for example 5.10.x.x gives "5.10",
        /// which is then reported as "5.0". Any other version is passed through unchanged, for
        /// example 6.2 gives "6.2".
        /// </summary>
        string GetFdbVersion()
        {
            string rc = string.Format("{0}.{1}",Assembly.GetAssembly(GetType()).GetName().Version.Major,Assembly.GetAssembly(GetType()).GetName().Version.Minor);
            if (rc == "5.10")
                rc = "5.0";

            return rc;
        }
        /// <summary>
        /// Joins a session that already exists, identified by inSessionIdentifier. A null or empty
        /// argument returns FDB_INVALID_INPUT without touching the invoker.
        /// </summary>
        public FdbReturnCode HaspSrmLogin(string inSessionIdentifier, string inServerURL,string inCallingApplication)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            string apiVersion = GetFdbVersion();

            if (inSessionIdentifier != null && inServerURL != null && inCallingApplication != null &&
                inSessionIdentifier != string.Empty && inServerURL != string.Empty && inCallingApplication != string.Empty)
            {
                fdbRc = InitInvoker(inServerURL , inSessionIdentifier);
                if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
                {
                    // The user name and password passed here are fixed literals. The session
                    // itself comes from the identifier already given to InitInvoker.
                    fdbRc = InvokeLogin("a", "b", inCallingApplication, apiVersion);
                    if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
                    {
                        fdbRc = LoadCurrentUser();
                    }

                    // Vendors load only for admins. A non-admin whose code is
                    // FDB_SERVER_INSUFFICIENT_PRIVILEGES keeps that code, so the key, device and
                    // format type steps below are skipped and that code is returned.
                    if (fdbRc == FdbReturnCode.HASPSRMDB_OK || fdbRc == FdbReturnCode.FDB_SERVER_INSUFFICIENT_PRIVILEGES)
                        if (_isAdmin)
                        {
                            fdbRc = LoadVendors();
                        }

                    if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
                    {
                        // For each of the three type loads, FDB_SERVER_INSUFFICIENT_PRIVILEGES is
                        // treated as success. A user without rights to a list still gets a working
                        // session, only with that list left unloaded.
                        fdbRc = LoadKeyTypes();
                        if (fdbRc == FdbReturnCode.FDB_SERVER_INSUFFICIENT_PRIVILEGES)
                        {
                            fdbRc = FdbReturnCode.HASPSRMDB_OK;
                        }
                    }

                    if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
                    {
                        fdbRc = LoadDeviceTypes();
                        if (fdbRc == FdbReturnCode.FDB_SERVER_INSUFFICIENT_PRIVILEGES)
                        {
                            fdbRc = FdbReturnCode.HASPSRMDB_OK;
                        }
                    }

                    if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
                    {
                        fdbRc = LoadFormatTypes();
                        if (fdbRc == FdbReturnCode.FDB_SERVER_INSUFFICIENT_PRIVILEGES)
                        {
                            fdbRc = FdbReturnCode.HASPSRMDB_OK;
                        }
                    }



                }

            }

            return fdbRc;

        }

        /// <summary>
        /// Reloads the vendor cache, starting from a fresh list. If loading fails, the current user
        /// is taken out of _users and loaded again. If that also fails, the previous vendor list
        /// and current user are restored. outVendors gets whatever _vendors holds at the end, which
        /// is the reference to the cached list.
        /// </summary>
        public FdbReturnCode HaspReloadVendors(out List<IVendor> outVendors)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_GENERAL_ERROR;
            List<IVendor> oldVendors = _vendors;
            User oldUser = _currentUser;

            _vendors = new List<IVendor>();

            fdbRc = LoadVendors();
            if (fdbRc != FdbReturnCode.HASPSRMDB_OK)
            {
                // Removing the current user first keeps LoadCurrentUser from leaving two entries
                // for the same user in _users.
                _users.Remove(_currentUser);

                fdbRc = LoadCurrentUser();
                if (fdbRc != FdbReturnCode.HASPSRMDB_OK)
                {
                    _vendors = oldVendors;
                    _currentUser = oldUser;    
                }
            }

            outVendors = _vendors;

            return fdbRc;
        }
        /// <summary>
        /// _currentUser is replaced only after the invoker reports a successful logout. It is
        /// replaced with a new, empty User and not null, so HaspGetCurrentUser still returns OK
        /// afterwards.
        /// </summary>
        public FdbReturnCode HaspLogout()
        {
            MsgInvoker.ReturnCode invokerRc = MsgInvoker.ReturnCode.SRM_INVOKER_INVALID_HANDLE;
            FdbReturnCode fdbRc = FdbReturnCode.FDB_GENERAL_ERROR;


            invokerRc = _invoker.Logout();
            fdbRc = ErrorTranslator.TranslateInvokerError(invokerRc);

            if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
            {
                _currentUser = new User();
            }


            return fdbRc;
        }

        /// <summary>
        /// Any conversion error yields 0. A negative or too-large value overflows and non-numeric
        /// text fails to parse, so "-1", "abc" and "0" all return 0. A null string also gives 0
        /// through Convert.ToUInt64, so 0 cannot tell bad input from a real zero.
        /// </summary>
        public static ulong StringToULong(string inStr)
        {

            ulong uLong = 0;

            try
            {
                uLong = Convert.ToUInt64(inStr);
            }

            catch
            {
                uLong = 0;
            }

            return uLong;
        }
        /// <summary>
        /// Maps a role ID to its Authorization value; the names differ between the two sets, for
        /// example ORDER_MANAGER gives PM and SALES gives ORDER. An ID that is not listed gives
        /// Authorization.NONE. inRole must not be null, since its ID is read directly.
        /// </summary>
        public static Authorization GetRoleAuthorization(Role inRole)
        {
            switch (inRole.ID)
            {
                case (int)Roles.ADMIN:
                    return Authorization.ADMIN;

                case (int)Roles.ORDER_MANAGER:
                    return Authorization.PM;

                case (int)Roles.SALES:
                    return Authorization.ORDER;

                case (int)Roles.PRODUCTION:
                    return Authorization.PRODUCTION;

                case (int)Roles.SUPPORT:
                    return Authorization.SUPPORT;

                case (int)Roles.RND:
                    return Authorization.RND;

                default:
                    return Authorization.NONE;
            }
        }
        /// <summary>
        /// Both out strings start empty, so on failure the caller gets empty strings rather than
        /// stale values. On success the VersionEx value is checked too, so a reachable but
        /// incompatible server still returns an error while the out values stay filled.
        /// </summary>
        public FdbReturnCode GetServerVersion(out string outServerVersion, out string outServerDBVersion)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_GENERAL_ERROR;

            Hash hash = new Hash();
            Hash hashOut = null;
            outServerVersion = string.Empty;
            outServerDBVersion = string.Empty;
            fdbRc = InvokeCommand("HASPLogin", "Version", hash, out hashOut);
            if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
            {
                outServerVersion = PrilerenGetValueString("VersionEx", hashOut);
                outServerDBVersion = PrilerenGetValueString("VersionDB", hashOut);
                fdbRc = ValidateServerVersion(outServerVersion);
            }

            return fdbRc;
        }

        /// <summary>
        /// Only the first character is checked. "4.5" gives FDB_SERVER_INCOMPATIBLE_VERSION, while
        /// "5.0" or "7.1" gives HASPSRMDB_OK. Any string that does not start with 2, 3 or 4 counts
        /// as compatible.
        /// </summary>
        private FdbReturnCode ValidateServerVersion(string inServerVersion)
        {
            FdbReturnCode fdbRC = FdbReturnCode.HASPSRMDB_OK;
            if (inServerVersion.StartsWith("2") || inServerVersion.StartsWith("3") || inServerVersion.StartsWith("4"))
                fdbRC = FdbReturnCode.FDB_SERVER_INCOMPATIBLE_VERSION;

            return fdbRC;
        }


        /// <summary>
        /// The vendor ID and the file type, as the integer value of the enum, are sent to the
        /// HASPAdmin handler. On a null vendor or a failed call, outVendorFile stays null and
        /// outFileName stays empty.
        /// </summary>
        public FdbReturnCode HaspGetVendorFile(IVendor inIVendor, FileTypes inFileType, out byte[] outVendorFile, out string outFileName)
        {

            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            int fileType = (int)inFileType;
            uint uintExtra = 0;

            Hash hash = new Hash();
            Hash hashOut = null;

            outVendorFile = null;
            outFileName = string.Empty;
            

            if (inIVendor != null)
            {
                hash.Add("VendorID", inIVendor.VendorID.ToString());
                hash.Add("Type", fileType.ToString());
                fdbRc = InvokeCommand("HASPAdmin", "HASPAdminGetFile", hash, out hashOut);
                if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
                {
                    outVendorFile = hashOut.GetValueBinary("Data", ref uintExtra);
                    outFileName = PrilerenGetValueString("Name", hashOut);
                    // A missing Name entry is turned into an empty string, so callers never
                    // receive a null file name on success.
                    if (outFileName == null)
                    {
                        outFileName = string.Empty;
                    }
                }
            }


            return fdbRc;
        }

        #region DomainObjects


        /// <summary>
        /// VendorID is set to 0 for a vendor that has not been saved yet. HaspInsertVendor later
        /// replaces it with the ID the server returns.
        /// </summary>
        public IVendor HaspGetNewVendor()
        {
            Vendor vendor = new Vendor();
            vendor.VendorID = 0;
            return vendor;
        }

        public IFeature HaspGetNewFeature()
        {
            return new Feature();
        }


        public IKey HaspGetNewKey()
        {
            return new Key();
        }



        /// <summary>
        /// Memories are set up on the new Product before it is handed out, so a caller gets a
        /// product that is ready to edit.
        /// </summary>
        public IProduct HaspGetNewProduct()
        {
            Product product = null;
            IProduct iproduct = new Product();

            if (iproduct != null)
            {
                product = iproduct as Product;
                
                InitProductMemories(ref product);
            }

            return iproduct;
        }
        

        public IMemory HaspGetNewMemory()
        {
            return new Memory();
        }

        public IMemory HaspGetNewMemory(int inID)
        {
            return new Memory(inID);
        }

        public IMemorySegment HaspGetNewMemorySegment()
        {
            return new MemorySegment();
        }

        public IMemorySegment HaspGetNewMemorySegment(int inID)
        {
            return new MemorySegment(inID);
        }


        public IOrder HaspGetNewOrder()
        {
            return new Order();
        }
        public IUser HaspGetNewUser()
        {
            return new User();
        }

        public ICustomer HaspGetNewCustomer()
        {
            return new Customer();
        }

        /// <summary>
        /// Unlike the other overload, this one sets the ID, for example -1 for a customer that is
        /// not saved yet, which the Add methods accept without edit mode.
        /// </summary>
        public ICustomer HaspGetNewCustomer(int inId)
        {
            Customer cust = new Customer();
            cust.ID = inId;            
            return cust;
        }

        public ICustomerItem HaspGetNewCustomerItem()
        {
            return new CustomerItem();
        }

        #endregion DomainObjects

        #region GetStaticData

        /// <summary>
        /// Returns the cached list itself, not a copy. When the cache is empty, the out value is
        /// null and the code is FDB_NO_MEMORY_DOMAIN_OBJECTS.
        /// </summary>
        public FdbReturnCode HASPGetAllMemoryTypes(out List<DomainObject> outMemoryTypes)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_NO_MEMORY_DOMAIN_OBJECTS;
            outMemoryTypes = null;


            if (_memoryTypes.Count > 0)
            {
                outMemoryTypes = _memoryTypes;
                fdbRc = FdbReturnCode.HASPSRMDB_OK;
            }

            return fdbRc;
        }

        #region Get Display Name

        
        /// <summary>
        /// Each of these lookups reads one cached list through GetDisplayNameByID. They need the
        /// static data loaded by HaspInit; otherwise the lists they search may be empty.
        /// </summary>
        public FdbReturnCode HaspGetMemoryTypeDisplayNameById(int inId, out string outName)
        {
            return GetDisplayNameByID(inId, _memoryTypes, out outName);
        }

        public FdbReturnCode HaspGetStatusTypeDisplayNameById(int inId, out string outName)
        {
            return GetDisplayNameByID(inId, _statusTypes, out outName);
        }

        public FdbReturnCode HaspGetFeatureVersionDisplayNameById(int inId, out string outName)
        {
            return GetDisplayNameByID(inId, _featureVersions, out outName);
        }

        public FdbReturnCode HaspGetProductLockTypeDisplayNameById(int inId, out string outName)
        {
            return GetDisplayNameByID(inId, _lockTypes, out outName);
        }

        public FdbReturnCode HaspGetOrderStatusDisplayNameById(int inId, out string outName)
        {
            return GetDisplayNameByID(inId, _orderStatuses, out outName);
        }

        public FdbReturnCode HaspGetOrderTypeDisplayNameById(int inId, out string outName)
        {
            return GetDisplayNameByID(inId, _orderTypes, out outName);
        }

        public FdbReturnCode HaspGetActivityTypeDisplayNameById(int inId, out string outName)
        {
            return GetDisplayNameByID(inId, _activityTypes, out outName);
        }


        #endregion Get Display Name

        /// <summary>
        /// The loop has no break, so if several cached types share the name, the last one wins.
        /// With no match, the code is FDB_NO_KEY_TYPES and the out value is a new, empty KeyType,
        /// never null.
        /// </summary>
        public FdbReturnCode HaspGetKeyTypeByName(string name, out KeyType outKeyType)
        {
            FdbReturnCode rc = FdbReturnCode.FDB_NO_KEY_TYPES;
            outKeyType = new KeyType();
            foreach (KeyType kt in _keyTypes)
            {
                if (kt.Name == name)
                {
                    outKeyType = kt;
                    rc = FdbReturnCode.HASPSRMDB_OK;
                }
            }

            return rc;
        }

        /// <summary>
        /// Same rules as the name lookup: the last match wins, and with no match a new KeyType and
        /// FDB_NO_KEY_TYPES are returned.
        /// </summary>
        public FdbReturnCode HaspGetKeyTypeByID(int id, out KeyType outKeyType)
        {
            FdbReturnCode rc = FdbReturnCode.FDB_NO_KEY_TYPES;
            outKeyType = new KeyType();

            foreach (KeyType kt in _keyTypes)
            {
                if (kt.ID == id)
                {
                    outKeyType = kt;
                    rc = FdbReturnCode.HASPSRMDB_OK;
                }
            }

            return rc;
        }




        public FdbReturnCode HaspGetFormatTypeByID(int id, out FormatType outFormatType)
        {
            FdbReturnCode rc = FdbReturnCode.FDB_NO_FORMAT_TYPES;
            outFormatType = null;

            // int.MaxValue is answered at once with HASPSRMDB_OK and a null out value, without
            // searching the cache. Callers must expect null on this success path.
            if (id == int.MaxValue)
            {
                rc = FdbReturnCode.HASPSRMDB_OK;
                return rc;
            }

            outFormatType = new FormatType();

            // Unlike the key and device type lookups, this stops at the first match.
            foreach (FormatType ft in _formatTypes)
            {
                if (ft.ID == id)
                {
                    outFormatType = ft;
                    rc = FdbReturnCode.HASPSRMDB_OK;
                    break;
                }
            }


            return rc;
        }
        /// <summary>
        /// The last matching device type wins. With no match, a new DeviceType is returned with
        /// FDB_NO_DEVICE_TYPES.
        /// </summary>
        public FdbReturnCode HaspGetDeviceTypeByID(long id, out DeviceType outDeviceType)
        {
            FdbReturnCode rc = FdbReturnCode.FDB_NO_DEVICE_TYPES;
            outDeviceType = new DeviceType();
            foreach (DeviceType dt in _deviceTypes)
            {
                if (dt.ID == id)
                {
                    outDeviceType = dt;
                    rc = FdbReturnCode.HASPSRMDB_OK;
                }
            }

            return rc;
        }

        /// <summary>
        /// Each name adds at least one ID, and the seven listed HASP HL names also add the ID of
        /// their "v2" counterpart. For example, ["HASP HL Pro"] gives two IDs, while ["HASP HL Pro
        /// v2"] gives one. The return code of each lookup is not checked, so a name with no match
        /// still adds the ID of the empty KeyType the lookup returns. The method itself always
        /// returns HASPSRMDB_OK.
        /// </summary>
        public FdbReturnCode HaspConvertKeyTypeNamesToKeyTypeIDs(string[] arrayOfKeyNames, out List<int> outListKeyTypeIDs)
        {
            FdbReturnCode rc = FdbReturnCode.HASPSRMDB_OK;
            outListKeyTypeIDs = new List<int>();
            KeyType outKeyType;
            foreach (string name in arrayOfKeyNames)
            {
                try
                {
                    HaspGetKeyTypeByName(name, out outKeyType);
                    outListKeyTypeIDs.Add(outKeyType.ID);
                    switch (name)
                    {
                        case "HASP HL Basic":
                            HaspGetKeyTypeByName("HASP HL Basic v2", out outKeyType);
                            outListKeyTypeIDs.Add(outKeyType.ID);
                            break;
                        case "HASP HL Pro":
                            HaspGetKeyTypeByName("HASP HL Pro v2", out outKeyType);
                            outListKeyTypeIDs.Add(outKeyType.ID);
                            break;
                        case "HASP HL Max":
                            HaspGetKeyTypeByName("HASP HL Max v2", out outKeyType);
                            outListKeyTypeIDs.Add(outKeyType.ID);
                            break;
                        case "HASP HL Time":
                            HaspGetKeyTypeByName("HASP HL Time v2", out outKeyType);
                            outListKeyTypeIDs.Add(outKeyType.ID);
                            break;
                        case "HASP HL Net 10":
                            HaspGetKeyTypeByName("HASP HL Net 10 v2", out outKeyType);
                            outListKeyTypeIDs.Add(outKeyType.ID);
                            break;
                        case "HASP HL Net 50":
                            HaspGetKeyTypeByName("HASP HL Net 50 v2", out outKeyType);
                            outListKeyTypeIDs.Add(outKeyType.ID);
                            break;
                        case "HASP HL Net 250+":
                            HaspGetKeyTypeByName("HASP HL Net 250+ v2", out outKeyType);
                            outListKeyTypeIDs.Add(outKeyType.ID);
                            break;
                    }
                }
                catch (KeyNotFoundException)
                {

                }
            }

            return rc;
        }
        /// <summary>
        /// Runs the same name expansion first, so an ID of a "v2" type counts as found when only
        /// its base name is in the array.
        /// </summary>
        public FdbReturnCode HaspFindKeyTypeIDInArrayOfKeyTypeNames(string[] arrayOfKeyNames, int keyTypeID, out bool isFound)
        {
            FdbReturnCode rc = FdbReturnCode.HASPSRMDB_OK;
            List<int> outListKeyTypeIDs = new List<int>();

            rc = HaspConvertKeyTypeNamesToKeyTypeIDs(arrayOfKeyNames, out outListKeyTypeIDs);
            isFound = outListKeyTypeIDs.Contains(keyTypeID);
            return rc;
        }


        #endregion GetStaticData

        #region Add functions
        /// <summary>
        /// Nothing is sent to the server here. The feature is wrapped in a ProductFeature with the
        /// license and excludable flag, then queued on the product as an "Add" action. A null
        /// argument, or one that is not the concrete Product or Feature type, gives
        /// FDB_INVALID_INPUT. A saved product that is not in edit mode gives
        /// FDB_PRODUCT_NOT_IN_EDIT_MODE.
        /// </summary>
        public FdbReturnCode HaspAddFeatureToProduct(ref IFeature refIFeature, string inLicense, bool isExcludable, ref IProduct refIProduct)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            Product product = null;
            Feature feature = null;
            ProductFeature productFeature = null;

            if (refIFeature != null && refIProduct != null)
            {
                product = refIProduct as Product;
                feature = refIFeature as Feature;

                if (product != null && feature != null)
                {
                    productFeature = new ProductFeature(feature);
                    productFeature.License = inLicense;
                    productFeature.IsExcludable = isExcludable;

                    // Set before the edit-mode check, so this is the code returned when the
                    // product is neither in edit mode nor new.
                    fdbRc = FdbReturnCode.FDB_PRODUCT_NOT_IN_EDIT_MODE;

                    if (product.EditMode || refIProduct.ID == -1) //ProductID == -1 ==> Add new, not saved product
                    {
                        ActionObject action = new ActionObject(productFeature, "Add");
                        product.AddProductFeatureAction(action);

                        fdbRc = FdbReturnCode.HASPSRMDB_OK;
                    }
                }
            }

            return fdbRc;
        }

        /// <summary>
        /// Same as the full overload, with isExcludable set to false.
        /// </summary>
        public FdbReturnCode HaspAddFeatureToProduct(ref IFeature refIFeature, string inLicense, ref IProduct refIProduct)
        {
            return HaspAddFeatureToProduct(ref refIFeature, inLicense, false, ref refIProduct);
        }
        /// <summary>
        /// Queues the memory on the product as an "Add" action. It follows the same input and
        /// edit-mode rules as adding a feature.
        /// </summary>
        public FdbReturnCode HaspAddMemoryToProduct(ref IMemory refIMemory, ref IProduct refIProduct)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            Product product = null;
            Memory memory = null;

            if (refIMemory != null && refIProduct != null)
            {
                product = refIProduct as Product;
                memory = refIMemory as Memory;

                if (product != null && memory != null)
                {
                    fdbRc = FdbReturnCode.FDB_PRODUCT_NOT_IN_EDIT_MODE;

                    if (product.EditMode || refIProduct.ID == -1) //ProductID == -1 ==> Add new, not saved product
                    {
                        ActionObject action = new ActionObject(memory, "Add");
                        product.AddMemoryAction(action);
                        fdbRc = FdbReturnCode.HASPSRMDB_OK;
                    }
                }
            }

            return fdbRc;
        }

        /// <summary>
        /// Queues the segment on the memory, which must be in edit mode or have ID -1; otherwise
        /// the code is FDB_MEMORY_NOT_IN_EDIT_MODE.
        /// </summary>
        public FdbReturnCode HaspAddSegmentToMemory(ref IMemorySegment refIMemorySegment, ref IMemory refIMemory)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            Memory memory = null;
            MemorySegment memorySegment = null;

            if (refIMemorySegment != null && refIMemory != null)
            {
                memory = refIMemory as Memory;
                memorySegment = refIMemorySegment as MemorySegment;

                if (memory != null && memorySegment != null)
                {
                    fdbRc = FdbReturnCode.FDB_MEMORY_NOT_IN_EDIT_MODE;

                    if (memory.EditMode || refIMemory.ID == -1)
                    {
                        ActionObject action = new ActionObject(memorySegment, "Add");
                        memory.AddMemorySegmentAction(action);
                        fdbRc = FdbReturnCode.HASPSRMDB_OK;
                    }
                }
            }

            return fdbRc;
        }

        /// <summary>
        /// The product is wrapped in an OrderProduct that carries inSequence, and the result is
        /// queued on the order. A saved order that is not in edit mode gives
        /// FDB_ORDER_NOT_IN_EDIT_MODE.
        /// </summary>
        public FdbReturnCode HaspAddProductToOrder(ref IProduct refIProduct, int inSequence, ref IOrder refIOrder)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            OrderProduct orderProduct = null;
            Order order = null;
            Product product = null;

            if (refIOrder != null && refIProduct != null)
            {
                order = refIOrder as Order;
                product = refIProduct as Product;

                if (product != null && order != null)
                {
                    orderProduct = new OrderProduct(product);
                    orderProduct.Sequense = inSequence;

                    fdbRc = FdbReturnCode.FDB_ORDER_NOT_IN_EDIT_MODE;

                    if (order.EditMode || refIOrder.ID == -1)
                    {
                        ActionObject action = new ActionObject(orderProduct, "Add");
                        order.AddOrderProductAction(action);
                        fdbRc = FdbReturnCode.HASPSRMDB_OK;
                    }
                }
            }


            return fdbRc;
        }
        /// <summary>
        /// The user's "new" marker is AccountID -1, not ID. Otherwise the rules match the other Add
        /// methods.
        /// </summary>
        public FdbReturnCode HaspAddVendorToUser(IVendor inIVendor, ref IUser refIUser)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            User user = null;
            Vendor vendor = null;

            if (refIUser != null && inIVendor != null)
            {
                vendor = inIVendor as Vendor;
                user = refIUser as User;

                if (user != null && vendor != null)
                {
                    fdbRc = FdbReturnCode.FDB_USER_NOT_IN_EDIT_MODE;

                    if (user.EditMode || refIUser.AccountID == -1)
                    {
                        ActionObject action = new ActionObject(vendor, "Add");
                        user.AddVendorAction(action);
                        fdbRc = FdbReturnCode.HASPSRMDB_OK;
                    }
                }
            }

            return fdbRc;
        }

        /// <summary>
        /// Queues the role on the user as an "Add" action. It follows the same AccountID -1 or
        /// edit-mode rule as adding a vendor.
        /// </summary>
        public FdbReturnCode HaspAddRoleToUser(IRole inIRole, ref IUser refIUser)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            User user = null;
            Role role = null;

            if (refIUser != null && inIRole != null)
            {
                role = inIRole as Role;
                user = refIUser as User;

                if (user != null && role != null)
                {
                    fdbRc = FdbReturnCode.FDB_USER_NOT_IN_EDIT_MODE;

                    if (user.EditMode || refIUser.AccountID == -1)
                    {
                        ActionObject action = new ActionObject(role, "Add");
                        user.AddRoleAction(action);
                        fdbRc = FdbReturnCode.HASPSRMDB_OK;
                    }
                }
            }

            return fdbRc;
        }

        /// <summary>
        /// The feature is looked up inside the product by inFeatureID. If the product does not
        /// contain it, the method returns FDB_INVALID_INPUT and nothing is queued.
        /// </summary>
        public FdbReturnCode HaspAddFreeParameterToOrder(int inFeatureID, string inParameter, ref IProduct refIProduct, ref IOrder refIOrder)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            LicenseFreeParameter freeParameter = null;
            ProductFeature productFeature = null;
            Product product = null;
            Order order = null;

            if (refIOrder != null && refIProduct != null)
            {
                order = refIOrder as Order;
                product = refIProduct as Product;

                if (product != null && order != null)
                {
                    product.SearchProductFeatureByFeatureId(inFeatureID, out productFeature);
                    if (productFeature != null)
                    {
                        freeParameter = new LicenseFreeParameter(productFeature);
                        freeParameter.Parameter = inParameter;

                        fdbRc = FdbReturnCode.FDB_ORDER_NOT_IN_EDIT_MODE;

                        if (order.EditMode || refIOrder.ID == -1) 
                        {
                            ActionObject action = new ActionObject(freeParameter, "Add");
                            order.AddLicenceFreeParameterAction(action);
                            fdbRc = FdbReturnCode.HASPSRMDB_OK;
                        }
                    }
                }
            }

            return fdbRc;
        }

        /// <summary>
        /// The product and feature IDs must both be positive. An iOrder that is not an Order
        /// returns FDB_ORDER_NOT_IN_EDIT_MODE, because that code is set before the cast is checked.
        /// </summary>
        public FdbReturnCode HaspAddExcludeFeatureToOrder(int productID, int featureID,ref IOrder iOrder, bool isExcluded)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;

            if (productID > 0 && featureID > 0 && iOrder != null)
            {
                ExcludedFeature feature = new ExcludedFeature(productID, featureID);

                fdbRc = FdbReturnCode.FDB_ORDER_NOT_IN_EDIT_MODE;

                Order order = iOrder as Order;

                if (order != null)
                {
                    if (order.EditMode || order.ID == -1) //Order in edit mode, then delete the feature from the list
                    {
                        // Any existing entry is queued for "Delete" first, so the list ends with
                        // at most one entry. If the entry is present and isExcluded is true, the
                        // result is Delete then Add. If it is present and isExcluded is false,
                        // only Delete is queued. If it is absent and isExcluded is false, nothing
                        // is queued but the code is still OK.
                        if (order.FindExcludedFeature(feature)) //Remove if found in the list
                        {
                            ActionObject action = new ActionObject(feature, "Delete");
                            order.AddExcludeFeatureAction(action);
                        }
                        if (isExcluded)  //Add new feature to list (if needed)
                        {
                            ActionObject action = new ActionObject(feature, "Add");
                            order.AddExcludeFeatureAction(action);
                        }
                        fdbRc = FdbReturnCode.HASPSRMDB_OK;
                    }
                }
            }


            return fdbRc;
        }
        /// <summary>
        /// Queues the item on the customer. The customer must be in edit mode or have ID -1;
        /// otherwise the code is FDB_CUSTOMER_NOT_IN_EDIT_MODE.
        /// </summary>
        public FdbReturnCode HaspAddCustomerItemToCustomer(ICustomerItem inICustomerItem, ref ICustomer refICustomer)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            Customer customer = null;
            CustomerItem customerItem = null;

            if (refICustomer != null && inICustomerItem != null)
            {
                customerItem = inICustomerItem as CustomerItem;
                customer = refICustomer as Customer;

                if (customer != null && customerItem != null)
                {
                    fdbRc = FdbReturnCode.FDB_CUSTOMER_NOT_IN_EDIT_MODE;

                    if (customer.EditMode || refICustomer.ID == -1) 
                    {
                        ActionObject action = new ActionObject(customerItem, "Add");
                        customer.AddCustomerItemAction(action);
                        fdbRc = FdbReturnCode.HASPSRMDB_OK;
                    }
                }
            }

            return fdbRc;
        }

        /// <summary>
        /// Unlike the other Add methods, this calls the server directly with the order ID and a
        /// dataset built from the keys. The command is sent whatever CreateKeysDS returned, so the
        /// returned code is the server's, with two codes translated. A missing parameter becomes
        /// FDB_KEY_DONT_EXIST, and no data found becomes FDB_ORDER_DOES_NOT_EXIST.
        /// </summary>
        public FdbReturnCode HASPAddKeysToOrder(int inOrderID, List<IKey> inKeys)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            Hash hash = new Hash();
            Hash hashOut = null;

            if (inOrderID > 0 && inKeys != null)
            {
                PRILEREN.CCF.DataSet keysDS = null;
                fdbRc = CreateKeysDS(inKeys, out keysDS);

                hash.Add("OrderID", inOrderID.ToString());
                hash.Add("KeysDS", keysDS);

                fdbRc = InvokeCommand("HASPOrder", "HASPOrderAddKeyToOrder", hash, out hashOut);
                if (fdbRc == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST)
                {
                    fdbRc = FdbReturnCode.FDB_KEY_DONT_EXIST;
                }
                if (fdbRc == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                {
                    fdbRc = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
                }
            }

            return fdbRc;
        }
        #endregion Add functions

        #region Vendor
        /// <summary>
        /// On success, the server's new VendorID is written into the same Vendor object, and the
        /// object is appended to the cached _vendors list. Either of the two uniqueness errors from
        /// the server becomes FDB_VENDOR_NAME_IS_NOT_UNIQUE.
        /// </summary>
        public FdbReturnCode HaspInsertVendor(ref IVendor refIVendor)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            Vendor vendor = null;


            if (refIVendor != null)
            {
                vendor = refIVendor as Vendor;
                if (vendor != null)
                {

                    Hash hash = new Hash();
                    Hash hashOut = null;
                    hash.Add("Name", vendor.Name);
                    hash.Add("Description", vendor.Description);
                    hash.Add("VendorCode", vendor.VendorCode);
                    hash.Add("BatchCode", vendor.BatchCode);
                    hash.Add("FPThreshold", vendor.FPThreshold.ToString());
                    hash.Add("MaxReactivation", vendor.MaxReactivation.ToString());
                    hash.Add("VendorIdentifier", vendor.VendorIdentifier.ToString());

                    fdbRc = InvokeCommand("HASPAdmin", "HASPAdminInsertVendor", hash, out hashOut);
                    if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
                    {
                        vendor.VendorID = hashOut.GetValueInt("VendorID");
                        _vendors.Add(vendor);
                    }
                    if (fdbRc == FdbReturnCode.FDB_SERVER_PARAMETER_IS_NOT_UNIQUE || fdbRc == FdbReturnCode.FDB_SERVER_PARAMETER_NOT_UNIQUE)
                    {
                        fdbRc = FdbReturnCode.FDB_VENDOR_NAME_IS_NOT_UNIQUE;
                    }
                }
            }

            return fdbRc;
        }

        /// <summary>
        /// Only the ID, name, description, FP threshold and max reactivation are sent. The vendor
        /// code, batch code and vendor identifier set at insert are not part of this request. The
        /// cached list is not touched here.
        /// </summary>
        public FdbReturnCode HaspUpdateVendor(ref IVendor refIVendor)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            Vendor vendor = null;


            if (refIVendor != null)
            {
                vendor = refIVendor as Vendor;
                if (vendor != null)
                {
                    Hash hash = new Hash();
                    Hash hashOut = null;
                    hash.Add("VendorID", vendor.VendorID.ToString());
                    hash.Add("Name", vendor.Name);
                    hash.Add("Description", vendor.Description);
                    hash.Add("FPThreshold", vendor.FPThreshold.ToString());
                    hash.Add("MaxReactivation", vendor.MaxReactivation.ToString());

                    fdbRc = InvokeCommand("HASPAdmin", "HASPAdminUpdateVendor", hash, out hashOut);
                    if (fdbRc == FdbReturnCode.FDB_SERVER_PARAMETER_IS_NOT_UNIQUE || fdbRc == FdbReturnCode.FDB_SERVER_PARAMETER_NOT_UNIQUE)
                    {
                        fdbRc = FdbReturnCode.FDB_VENDOR_NAME_IS_NOT_UNIQUE;
                    }
                }
            }

            return fdbRc;
        }


        /// <summary>
        /// On success the out value is the cached list reference itself, not a copy. When the cache
        /// is empty or null, the caller gets a new empty list and FDB_NO_VENDORS.
        /// </summary>
        public FdbReturnCode HaspGetVendors(out List<IVendor> outVendors)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_NO_VENDORS;


            outVendors = new List<IVendor>();
            if ((_vendors != null) && (_vendors.Count > 0))
            {
                outVendors = _vendors;
                fdbRc = FdbReturnCode.HASPSRMDB_OK;
            }

            
            return fdbRc;
        }


        /// <summary>
        /// Two passes run. The first uses GetVendorById and fills ExVendorCode through
        /// GetExVendorCode when it is empty. If no code results, the second pass scans the cached
        /// _vendors list for the same ID. There the first match decides and ends the scan, and a
        /// cached non-empty code sets the result to OK even if the first pass failed. If the vendor
        /// is found nowhere, the code from GetVendorById is returned with an empty string.
        /// </summary>
        public FdbReturnCode HaspGetVendorCode(int inVendorID, out string outVendorCode)
        {
            FdbReturnCode fdbRc = FdbReturnCode.HASPSRMDB_OK;
            Vendor vendor = null;
            outVendorCode = string.Empty;

            fdbRc = GetVendorById(inVendorID, out vendor);
            if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
            {
                if (vendor.ExVendorCode != string.Empty)
                {
                    outVendorCode = vendor.ExVendorCode;
                }
                else
                {
                    fdbRc = GetExVendorCode(vendor);
                    if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
                    {
                        if (vendor.ExVendorCode != string.Empty)
                        {
                            outVendorCode = vendor.ExVendorCode;
                        }
                    }
                }
            }

            if (outVendorCode == string.Empty)
            {
                foreach (Vendor v in _vendors)
                {
                    if (v.VendorID == inVendorID)
                    {
                        if (v.ExVendorCode != string.Empty)
                        {
                            outVendorCode = v.ExVendorCode;
                            fdbRc = FdbReturnCode.HASPSRMDB_OK;
                            break;
                        }
                        else
                        {
                            fdbRc = GetExVendorCode(v);
                            if (fdbRc == FdbReturnCode.HASPSRMDB_OK)
                            {
                                if (v.ExVendorCode != string.Empty)
                                {
                                    outVendorCode = v.ExVendorCode;
                                }
                            } 
                            break;
                        }
                    }
                }
            }

            return fdbRc;
        }

        #endregion Vendor


        #region User
        /// <summary>
        /// Loads users for vendor 0 without hiding locked accounts.
        /// </summary>
        public FdbReturnCode HaspGetAllUsers(out List<IUser> outUsers)
        {
            return HaspGetAllUsers(0, false, out outUsers);
        }

        /// <summary>
        /// The user cache is cleared before loading, so a failed load cannot mix old and new
        /// entries. On failure, the current user is loaded back into the cache. The code from that
        /// load is returned, and outUsers is the _users reference in either case.
        /// </summary>
        public FdbReturnCode HaspGetAllUsers(int vendorID, bool hideLocked,out List<IUser> outUsers)
        {

            _users = new List<IUser>();
          
            FdbReturnCode fdbRc = LoadUsers(vendorID, hideLocked);

            outUsers = new List<IUser>();

            if (fdbRc != FdbReturnCode.HASPSRMDB_OK)
                fdbRc = LoadCurrentUser();

            outUsers = _users;

            return fdbRc;
        }

        /// <summary>
        /// Returns the cached roles list itself; an empty list gives FDB_NO_ROLES.
        /// </summary>
        public FdbReturnCode HaspGetUserRoles(out List<IRole> outRoles)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_NO_ROLES;

            outRoles = _roles;

            if (outRoles.Count > 0)
            {
                fdbRc = FdbReturnCode.HASPSRMDB_OK;
            }


            return fdbRc;
        }
        /// <summary>
        /// The ref value is only written when the role cache is not empty. Otherwise it keeps the
        /// caller's value and the code is FDB_GENERAL_ERROR.
        /// </summary>
        public FdbReturnCode HaspGetCurrentUserAuthorizations(ref int refCurrentUserAuthorizations)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_GENERAL_ERROR;

            if (_roles.Count > 0)
            {
                fdbRc = FdbReturnCode.HASPSRMDB_OK;   
                refCurrentUserAuthorizations = GetRoleByID();
            }                

            return fdbRc;
        }
        /// <summary>
        /// The vendor is only checked for being a concrete Vendor. The value written is the same
        /// GetRoleByID result the user method gives, so it does not depend on which vendor is
        /// passed.
        /// </summary>
        public FdbReturnCode HaspGetCurrentVendorAuthorizations(IVendor inIVendor, ref int refCurrentVendorAuthorizations)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            Vendor vendor = null;
            if (inIVendor != null)
            {
                vendor = inIVendor as Vendor;
                if (vendor != null)
                {
                    fdbRc = FdbReturnCode.HASPSRMDB_OK;
                    refCurrentVendorAuthorizations = GetRoleByID();
                }
            }

            return fdbRc;
        }


        /// <summary>
        /// Only admins get the full role list. Others get FDB_SERVER_INSUFFICIENT_PRIVILEGES and a
        /// null out value, so callers must check the code before using the list.
        /// </summary>
        public FdbReturnCode HaspGetAllRoles(out List<IRole> outRoles)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_SERVER_INSUFFICIENT_PRIVILEGES;
            outRoles = null;

            if (_isAdmin)
            {
                fdbRc = FdbReturnCode.FDB_NO_ROLES;
            
                outRoles = _allRoles;
                if (outRoles.Count > 0)
                {
                    fdbRc = FdbReturnCode.HASPSRMDB_OK;
                }
            }

            return fdbRc;
        }
        
        /// <summary>
        /// Returns FDB_NO_USERS only while _currentUser is null. After HaspLogout, this returns OK
        /// with the empty User that replaced the logged-in one.
        /// </summary>
        public FdbReturnCode HaspGetCurrentUser(out IUser outIUser)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_NO_USERS;
            outIUser = null;
            if (_currentUser != null)
            {
                outIUser = _currentUser;
                fdbRc = FdbReturnCode.HASPSRMDB_OK;
            }

            return fdbRc;
        }

        #endregion User
    }

}
