/*
 * Wraps an SRM server connection in a PRILEREN.CCF.MsgInvoker and turns server replies into cached
 * lists of users, vendors, roles, customers and lookup types held in this partial class.
 * InitInvoker creates the invoker with timeouts and an optional session ID, and InitTree allocates
 * every cached list; both must run before any Load method, because the loaders call _invoker and
 * Add to those lists without null checks. Each loader builds a request Hash, sends it through
 * InvokeCommand and, on HASPSRMDB_OK, reads one named DataSet from the response. A FromDS helper
 * then walks that DataSet with Eof and MoveNext and copies its columns into new objects.
 * InvokeCommand turns transport codes and, for server-side errors, the response's Status string
 * into an FdbReturnCode.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;

using PRILEREN.CCF;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// This class provides high-level API designated for Vendor Center and its purpose is to
    /// interface between SRM server and Vendor Center client.
    /// </summary>
    public partial class HaspSrmDB
    {
        //------------------------------------------------
        //
        // ======> PROPERTIES OF THE CLASS <=============
        //
        //------------------------------------------------

        /// <summary>
        /// Server version (current version for the server...)
        /// </summary>
        public string ServerVersion
        {
            // Read-only; returns whatever was last stored in _serverVersion, and nothing in this
            // class body assigns it.
            get { return _serverVersion; }
        }

        /// <summary>
        /// DB version (version of the Database...)
        /// </summary>
        public string ServerVersionDB
        {
            // Read-only view of _serverDBVersion, which is separate from ServerVersion.
            get { return _serverDBVersion; }
        }

        /// <summary>
        /// Property, indicating current SRM DB session ID
        /// </summary>
        public string SessionIdentifier
        {
            // Returns the stored session ID, which is not the same as the inSessionIdentifier
            // passed to InitInvoker.
            get { return _SessionIdentifier; }
        }

        public bool Is2Point50Upgrade
        {
            get { return _is2point50Upgrade; }
        }


        #region Methods

        //
        // internal utility methods
        //
        private static string PrilerenGetValueString(string inKey, PRILEREN.CCF.Hash inHash)
        {
            // Reads the value for inKey from the Hash; a null result (for example, an absent key)
            // comes back as string.Empty, so callers can assign it and compare it with == without
            // null checks.
            string ret = inHash.GetValueString(inKey);
            if (ret == null) ret = string.Empty;

            return ret;
        }

        /// <summary>
        /// Same null-to-empty rule as the Hash overload, but reads the named column of the
        /// DataSet's current row, so the caller must place the cursor first.
        /// </summary>
        private static string PrilerenGetValueString(string inColumn, PRILEREN.CCF.DataSet inDataSet)
        {
            string ret = inDataSet.GetValueString(inColumn);
            if (ret == null) ret = string.Empty;

            return ret;
        }
        /// <summary>
        /// Maps any value outside 0 to int.MaxValue - 1 to -1. For example, 5 stays 5, while -3 and
        /// 2147483647 both become -1, so callers can treat a negative result as "no valid number".
        /// </summary>
        private int PrilerenGetValuePositiveInt(string inColumn, PRILEREN.CCF.DataSet inDataSet)
        {
            int ret = -1;
            int val = inDataSet.GetValueInt(inColumn);
            if (val >= 0 && val < int.MaxValue) ret = val;

            return ret;
        }

        /// <summary>
        /// Initializes connection to SRM server (that is all "boring" stuff ONLY and just once)
        /// </summary>
        /// <param name="inServerURL">HTTPS URL of the server to connect</param>
        /// <param name="inSessionIdentifier">Session ID (if already known)</param>
        /// <returns> OK or error code </returns>
        private FdbReturnCode InitInvoker(string inServerURL, string inSessionIdentifier)
        {
            // Returned as is when the URL is null or empty; the invoker is then left as it was.
            FdbReturnCode ret = FdbReturnCode.FDB_INVOKER_INET_ERROR_INVALID_URL;
            PRILEREN.CCF.Hash msgHash = new Hash();

            // ... the following parameters should be set in order to be taken into account
            // once we'll call MsgInvoker.CallServiceMethod() and will set up the connection
            // to the server (first parameter is timeout in milliseconds waiting for
            // connection to be established, second - timeout for operation to be completed
            // and third - session ID (if any)
            if (inServerURL != null && inServerURL != string.Empty)
            {
                // The three timeouts are strings in milliseconds: 20000 is 20 s, 100000 is 100 s,
                // and 1000000 is about 16.7 minutes for receiving a reply.
                msgHash.Add("ConnectTimeout", "20000");
                msgHash.Add("SendTimeout", "100000");
                msgHash.Add("ReceiveTimeout", "1000000");
                // An empty session ID leaves the key out of the hash, so the invoker starts
                // without an existing session.
                if (inSessionIdentifier != string.Empty)
                {
                    msgHash.Add("SessionIdentifier", inSessionIdentifier);
                }

                // From here on, a failed construction reports FDB_INIT_INVOKER_FAILED instead of
                // the URL error.
                ret = FdbReturnCode.FDB_INIT_INVOKER_FAILED;
                // The service name "SRM" is fixed. Each call replaces any earlier invoker, so
                // later InvokeCommand calls go to the newest URL.
                _invoker = new PRILEREN.CCF.MsgInvoker(inServerURL, "SRM", msgHash);
                if (_invoker != null)
                {
                    //
                    // URL of the server we have just connected - will set when we'll every time
                    // we change the URL
                    //
                    _serverURL = inServerURL;

                    // Success is reported only after _serverURL has been updated to match the new
                    // invoker.
                    ret = FdbReturnCode.HASPSRMDB_OK;
                }
            }

            return ret;
        }

        private void InitTree()
        {
            // Allocates new, empty caches and drops any earlier contents. The loaders only Clear
            // and Add on these lists, so calling them before this throws NullReferenceException.
            _vendors = new List<IVendor>();
            _users = new List<IUser>();
            _roles = new List<IRole>();
            // _currentUser starts as a blank User. LoadCurrentUser fills this same instance, while
            // LoadUsers may replace it.
            _currentUser = new User();
            _customers = new List<ICustomer>();
            _allRoles = new List<IRole>();
            _lockTypes = new List<DomainObject>();
            _featureVersions = new List<DomainObject>();
            _statusTypes = new List<DomainObject>();
            _memoryTypes = new List<DomainObject>();
            _orderStatuses = new List<DomainObject>();
            _orderTypes = new List<DomainObject>();
            _activityTypes = new List<DomainObject>();
            _keyTypes = new List<KeyType>();
            _deviceTypes = new List<DeviceType>();
            _formatTypes = new List<FormatType>();
        }

        /// <summary>
        /// Returns "1" only when every bit of inFilterType is also set in inFilter, and "0"
        /// otherwise. With numeric values, filter 6 (0b0110) against type 4 (0b0100) gives "1", but
        /// against type 12 (0b1100) gives "0". A type of zero always gives "1".
        /// </summary>
        private string GetStringFilter(ObjectFilter inFilter, ObjectFilter inFilterType)
        {
            string f = "0";
            if ((inFilter & inFilterType) == inFilterType)
            {
                f = "1";
            }
            return f;
        }

        /// <summary>
        /// Joins the numeric enum values with commas and no trailing comma. Statuses with values 2
        /// and 5 give "2,5", a single status gives just its number, and an empty list gives "". A
        /// null list throws in foreach.
        /// </summary>
        private string OrderStatusFilterToString(List<OrderStatusType> inStatusList)
        {
            StringBuilder sbOut = new StringBuilder();

            foreach(OrderStatusType st in inStatusList)
            {
                // A comma is added only when something has already been written, so the first item
                // needs no special case.
                if (sbOut.Length > 0) sbOut.Append(",");
                sbOut.Append(((int)st).ToString());
            }
            return sbOut.ToString();
        }

        /// <summary>
        /// Same encoding as OrderStatusFilterToString, but it is static and accepts any
        /// IEnumerable, so arrays and query results can be passed without building a List.
        /// </summary>
        private static string StatusFilterToString(IEnumerable<StatusType> inStatusList)
        {
            StringBuilder sbOut = new StringBuilder();

            foreach (StatusType st in inStatusList)
            {
                if (sbOut.Length > 0) sbOut.Append(",");
                sbOut.Append(((int)st).ToString());
            }
            return sbOut.ToString();
        }

        /// <summary>
        /// Sends one message to a named service and reduces the result to a single FdbReturnCode. A
        /// null request returns FDB_INVALID_INPUT without contacting the server. outHashResponse is
        /// always a new, non-null Hash, even on failure, so callers never receive null from it.
        /// </summary>
        private FdbReturnCode InvokeCommand(string inService, string inMessage, PRILEREN.CCF.Hash inHashRequest, out PRILEREN.CCF.Hash outHashResponse)
        {
            //
            // These are HASP SRM and AKSCCF server return codes
            //
            PRILEREN.CCF.MsgInvoker.ReturnCode retSrv = PRILEREN.CCF.MsgInvoker.ReturnCode.SRM_INVOKER_GENERAL_ERROR;
            FdbReturnCode ret = FdbReturnCode.FDB_INVALID_INPUT;

            string stSrv = string.Empty;

            // Created before the call because CallServiceMethod fills the Hash it is given, and
            // not one it creates itself.
            outHashResponse = new PRILEREN.CCF.Hash();

            if (inHashRequest != null)
            {
                // Needs a successful InitInvoker first; with _invoker still null, this line
                // throws.
                retSrv = _invoker.CallServiceMethod(inService, inMessage, inHashRequest, outHashResponse);
                ret = ErrorTranslator.TranslateInvokerError(retSrv);
                // The response is read only for server-side errors. Its Status string then
                // replaces the generic FDB_INVOKER_SERVER_ERROR with a more specific code, while
                // transport-level errors are returned as first translated.
                if (ret == FdbReturnCode.FDB_INVOKER_SERVER_ERROR)
                {
                    // A missing Status key becomes string.Empty before translation, through the
                    // null-to-empty helper.
                    stSrv = PrilerenGetValueString("Status", outHashResponse);
                    ret = ErrorTranslator.TranslateServerError(stSrv);
                }
            }
            return ret;
        }

        private static bool TranslateIntToBool(int inInt)
        {
            // Only exactly 1 counts as true; 0, 2 and -1 all give false.
            return inInt == 1;
        }

        private static int TranslateBoolToInt(bool inBool)
        {
            // Inverse of TranslateIntToBool: true becomes 1 and false becomes 0. Callers send the
            // result to the server as the text "1" or "0".
            if (inBool == true) return 1; else return 0;
        }

        /// <summary>
        /// Returns FDB_NO_DOMAIN_OBJECTS for a null or empty list. For a non-empty list it returns
        /// HASPSRMDB_OK even when no ID matches, and outDisplayName then stays string.Empty, so
        /// callers must check the name as well as the code. With duplicate IDs, the first match
        /// wins.
        /// </summary>
        private FdbReturnCode GetDisplayNameByID(int inId, List<DomainObject> inDomain, out string outDisplayName)
        {
            FdbReturnCode ret = FdbReturnCode.FDB_NO_DOMAIN_OBJECTS;
            outDisplayName = string.Empty;

            if (inDomain != null && inDomain.Count > 0)
            {
                ret = FdbReturnCode.HASPSRMDB_OK;
                foreach (DomainObject obj in inDomain)
                {
                    if (inId == obj.ID)
                    {
                        outDisplayName = obj.DisplayName;
                        break;
                    }
                }
            }
            return ret;
        }

        private int GetRoleByID()
        {
            // Builds a bit mask from the current user's _roles by OR-ing one RolesMask flag per
            // known role ID. For example, roles with IDs 1 and 3 give srmRightAdmin |
            // srmRightVendorCenter. IDs not listed, such as 7, add nothing, duplicates change
            // nothing, and an empty _roles gives 0.
            int role = 0;
            foreach (IRole r in _roles)
            {
                switch (r.ID)
                {
                    case 1:
                        role |= (int)RolesMask.srmRightAdmin;
                        break;
                    case 2:
                        role |= (int)RolesMask.srmRightKeyAssembly;
                        break;
                    case 3:
                        role |= (int)RolesMask.srmRightVendorCenter;
                        break;
                    case 4:
                        role |= (int)RolesMask.srmRightProduction;
                        break;
                    case 5:
                        role |= (int)RolesMask.srmRightDistributor;
                        break;
                    case 6:
                        role |= (int)RolesMask.srmRightFactory;
                        break;
                    case 8:
                        role |= (int)RolesMask.srmRightCentralProd;
                        break;
                }
            }
            return role;
        }

        #endregion

        /// <summary>
        /// Fetches the signed-in user's own record and refreshes _currentUser, _roles and _vendors
        /// from it. _roles then drives GetRoleByID, and _currentUser is matched by name in
        /// LoadUsers.
        /// </summary>
        private FdbReturnCode LoadCurrentUser()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;
            Role role = null;
            Vendor vendor = null;

            // "1" asks the server to include the RolesDS and VendorsDS sub-datasets, which the
            // rest of this method reads.
            requestHash.Add("ReturnSubData", "1");
            ret = InvokeCommand("HASPAdmin","HASPAdminGetCurrentUserData", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                // The user is taken out of _users and added back at the end, so repeated calls
                // don't leave the same object in the list twice.
                _users.Remove(_currentUser);

                // Unlike the string fields, the integers are read directly, without a default for
                // a missing key.
                _currentUser.AccountID = responseHash.GetValueInt("AccountID");
                _currentUser.UserName = PrilerenGetValueString("UserName", responseHash);
                _currentUser.FullName = PrilerenGetValueString("FullName", responseHash);
                _currentUser.Description = PrilerenGetValueString("Description", responseHash);
                _currentUser.Locked = TranslateIntToBool(responseHash.GetValueInt("Locked"));

                // If RolesDS is missing, the previous roles stay cached and ret stays OK.
                PRILEREN.CCF.DataSet rolesDS = responseHash.GetValueDataSet("RolesDS");
                if (rolesDS != null)
                {
                    uint rows = rolesDS.Rows();
                    // Roles are cleared only when at least one row arrived. With zero rows, the
                    // old roles stay and ret becomes FDB_NO_ROLES. The method still goes on to
                    // vendors, and a vendor success does not reset ret, so FDB_NO_ROLES is what
                    // the caller gets.
                    if (rows > 0)
                    {
                        _roles.Clear();
                        _currentUser.ClearRoles();

                        // The loop stops at the reported row count or at end-of-data, whichever
                        // comes first, so a short DataSet does not read past its end.
                        for (int i = 0; i < rows && rolesDS.Eof() == 0; i++)
                        {
                            role = new Role();
                            role.ID = rolesDS.GetValueInt("RoleID");
                            role.Name = PrilerenGetValueString("RoleName", rolesDS);
                            role.Description = PrilerenGetValueString("RoleDescription", rolesDS);

                            // The Admin check runs on every row, including roles that are then
                            // filtered out. Admin itself is kept in the lists.
                            if (role.Name == "Admin") _isAdmin = true;
                            // Rows named "DPAdmin" are read but kept out of both _roles and the
                            // user's roles, so GetRoleByID never sees them.
                            if (role.Name != "DPAdmin")
                            {
                                _roles.Add(role);
                                _currentUser.AddRole(role);
                            }

                            rolesDS.MoveNext();
                        }
                    }
                    else
                    {
                        ret = FdbReturnCode.FDB_NO_ROLES;
                    }
                }

                // Vendors follow the same rules as roles: a missing DataSet keeps the old list,
                // and zero rows keep it too but set ret.
                PRILEREN.CCF.DataSet vendorsDS = responseHash.GetValueDataSet("VendorsDS");
                if (vendorsDS != null)
                {
                    uint rows = vendorsDS.Rows();
                    if (rows > 0)
                    {
                        _vendors.Clear();
                        _currentUser.ClearVendors();

                        for (int i = 0; i < rows && vendorsDS.Eof() == 0; i++)
                        {
                            vendor = new Vendor();
                            vendor.VendorID = vendorsDS.GetValueInt("VendorID");
                            vendor.Name = PrilerenGetValueString("Name", vendorsDS);
                            vendor.Description = PrilerenGetValueString("Description", vendorsDS);
                            vendor.BatchCode = PrilerenGetValueString("BatchCode", vendorsDS);
                            vendor.VendorCode = PrilerenGetValueString("VendorCode", vendorsDS);
                            // These vendor rows carry no MaxReactivation or FPThreshold; only
                            // LoadVendors reads those columns.
                            vendor.VendorIdentifier = vendorsDS.GetValueInt("VendorIdentifier");

                            _vendors.Add(vendor);
                            _currentUser.AddVendor(vendor);

                            vendorsDS.MoveNext();
                        }
                    }
                    else
                    {
                        // This overwrites any FDB_NO_ROLES set above, so when both lists are empty
                        // the caller sees only FDB_NO_VENDORS.
                        ret = FdbReturnCode.FDB_NO_VENDORS;
                    }
                }

                // Re-added whether or not roles and vendors changed, which restores the entry
                // removed at the start.
                _users.Add(_currentUser);
            }

            return ret;
        }

        /// <summary>
        /// Replaces _vendors with the full vendor list from HASPAdminGetVendorsList. This reads
        /// more columns per vendor than LoadCurrentUser, but does not touch _currentUser's vendors.
        /// </summary>
        private FdbReturnCode LoadVendors()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            Vendor vendor = null;

            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPAdmin","HASPAdminGetVendorsList", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                PRILEREN.CCF.DataSet vendorsDS = responseHash.GetValueDataSet("VendorsDS");
                if (vendorsDS != null)
                {
                    uint rows = vendorsDS.Rows();
                    // Zero rows keep the previous _vendors and return FDB_NO_VENDORS. A missing
                    // VendorsDS returns HASPSRMDB_OK with the list untouched.
                    if (rows > 0)
                    {
                        _vendors.Clear();

                        for (int i = 0; i < rows && vendorsDS.Eof() == 0; i++)
                        {
                            vendor = new Vendor();

                            vendor.VendorID = vendorsDS.GetValueInt("VendorID");
                            vendor.VendorIdentifier = vendorsDS.GetValueInt("VendorIdentifier");
                            vendor.MaxReactivation = vendorsDS.GetValueInt("MaxReactivation");
                            vendor.FPThreshold = vendorsDS.GetValueInt("FPThreshold");
                            vendor.Name = PrilerenGetValueString("Name", vendorsDS);
                            vendor.BatchCode = PrilerenGetValueString("BatchCode", vendorsDS);
                            vendor.Description = PrilerenGetValueString("Description", vendorsDS);
                            vendor.VendorCode = PrilerenGetValueString("VendorCode", vendorsDS);

                            _vendors.Add(vendor);

                            vendorsDS.MoveNext();
                        }
                    }
                    else
                    {
                        ret = FdbReturnCode.FDB_NO_VENDORS;
                    }
                }
            }
            return ret;
        }

        private FdbReturnCode LoadUsers()
        {
            // Default filter: VendorID 0 leaves out the vendor key, and false keeps locked users
            // in the result.
            return LoadUsers(0, false);
        }

        /// <summary>
        /// Reloads _users and, when the signed-in user appears in the list, refreshes _currentUser
        /// with server data from GetUserData.
        /// </summary>
        private FdbReturnCode LoadUsers(int vendorId, bool hideLocked)
        {
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash;
            User user;

            int hideLockedInt = TranslateBoolToInt(hideLocked);
            // Always sent, as "1" or "0", so the server never has to supply a default for it.
            requestHash.Add("HideLocked", hideLockedInt.ToString());

            // Zero or negative IDs leave out the VendorID key entirely instead of sending "0".
            if (vendorId > 0)
            {
                requestHash.Add("VendorID", vendorId.ToString());
            }

            FdbReturnCode ret = InvokeCommand("HASPAdmin", "HASPAdminGetUsersList", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                PRILEREN.CCF.DataSet usersDS = responseHash.GetValueDataSet("UsersDS");
                if (usersDS != null)
                {
                    // Cleared as soon as UsersDS exists, so zero rows return HASPSRMDB_OK with an
                    // empty _users.
                    _users.Clear();

                    uint i = usersDS.Rows();

                    if (i > 0)
                    {
                        // Warning!!! We *MUST* set it to NO_USERS due to compatibility with previous server version!
                        ret = FdbReturnCode.FDB_NO_USERS;

                        // ret ends up holding the result for the last row only. For 3 rows where
                        // row 2 fails extraction and row 3 succeeds, the call returns OK with
                        // users 1 and 3 cached. If the last row fails, its error is returned even
                        // though earlier users were added.
                        for (int j = 0; j < i && usersDS.Eof() == 0; j++)
                        {
                            ret = ExtractUserFromDS(out user, ref usersDS);
                            if (ret == FdbReturnCode.HASPSRMDB_OK)
                            {
                                // The current user is recognised by UserName alone, so the freshly
                                // built object from this row becomes _currentUser.
                                if (user.UserName == _currentUser.UserName)
                                {
                                    _currentUser = user;

                                    // GetUserData receives the field by ref, so whatever it leaves
                                    // there is what later code sees. Its return code is kept only
                                    // if this is the last row; the next row's extraction
                                    // overwrites it.
                                    ret = GetUserData(ref _currentUser);
                                }

                                // A failed extraction skips the Add, but the cursor still advances
                                // below, so one bad row does not stop the loop.
                                _users.Add(user);
                            }

                            usersDS.MoveNext();
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Loads one page of customers for a vendor and writes the server's paging results back
        /// into refPagingData. As in LoadUsers, the returned code reflects only the last row
        /// processed.
        /// </summary>
        private FdbReturnCode LoadCustomers(ref PagingData refPagingData, int inVendorId, bool inHideObsolete)
        {
            FdbReturnCode ret = FdbReturnCode.FDB_INVALID_INPUT;

            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            uint i = 0;
            Customer customer = null;

            // The paging keys go in first; the customer-specific keys are added after them.
            AddPagingDataParametersToHash(refPagingData, ref requestHash);

            requestHash.Add("CustomerID", refPagingData.ContainId.ToString());
            // VendorID is always sent, even when it is 0, unlike LoadUsers, which leaves it out.
            requestHash.Add("VendorID", inVendorId.ToString());

            if (inHideObsolete == true)
            {
                // 1.ToString() yields "1"; Status is sent only when obsolete customers should be
                // hidden.
                requestHash.Add("Status", 1.ToString());
            }

            ret = InvokeCommand("HASPOrder","HASPOrderGetCustomersList", requestHash, out responseHash);
            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                // Paging data is updated from the response before the DataSet is checked, so it
                // changes even when CustomersDS is missing.
                ExtractPagingDataFromHash(responseHash, ref refPagingData);

                PRILEREN.CCF.DataSet customersDS = responseHash.GetValueDataSet("CustomersDS");
                if (customersDS != null)
                {
                    _customers.Clear();

                    i = customersDS.Rows();
                    if (i > 0)
                    {
                        _customers.Clear();
                        // Stays in place only if no row is processed; each extraction below
                        // overwrites it.
                        ret = FdbReturnCode.FDB_NO_CUSTOMERS;

                        for (int j = 0; j < i && customersDS.Eof() == 0; j++)
                        {
                            ret = ExtractCustomerFromDS(out customer, ref customersDS);
                            if (ret == FdbReturnCode.HASPSRMDB_OK)
                            {
                                _customers.Add(customer);
                            }
                            customersDS.MoveNext();
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Fetches every defined role, with no user filter, and passes the DataSet to
        /// LoadRolesFromDS.
        /// </summary>
        private FdbReturnCode LoadRoles()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPAdmin","HASPAdminGetRoles", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                PRILEREN.CCF.DataSet rolesDS = responseHash.GetValueDataSet("RolesDS");
                ret = LoadRolesFromDS(rolesDS);
            }

            return ret;
        }

        /// <summary>
        /// Appends to _allRoles without clearing it first, so each call adds its rows to what the
        /// list already holds. A missing DataSet returns OK and zero rows return FDB_NO_ROLES. Role
        /// names come from the "Name" column here, not "RoleName" as in the current-user data.
        /// </summary>
        private FdbReturnCode LoadRolesFromDS(PRILEREN.CCF.DataSet rolesDS)
        {
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;
            Role role = null;

            if (rolesDS != null)
            {
                uint rows = rolesDS.Rows();
                if (rows > 0)
                {
                    for (int i = 0; i < rows && rolesDS.Eof() == 0; i++)
                    {
                        role = new Role();
                        role.ID = rolesDS.GetValueInt("RoleID");
                        role.Name = PrilerenGetValueString("Name", rolesDS);
                        role.Description = PrilerenGetValueString("Description", rolesDS);
                        role.DisplayName = PrilerenGetValueString("DisplayName", rolesDS);

                        // DPAdmin is filtered out here too, so neither role list ever contains it.
                        if (role.Name != "DPAdmin")
                        {
                            _allRoles.Add(role);
                        }

                        rolesDS.MoveNext();
                    }
                }
                else
                {
                    ret = FdbReturnCode.FDB_NO_ROLES;
                }
            }

            return ret;
        }

        /// <summary>
        /// Same shape as the other lookup loaders: one call to the HASPDefine service, then parsing
        /// of the LockTypesDS DataSet.
        /// </summary>
        private FdbReturnCode LoadProductLockType()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPDefine","HASPDefineGetLockTypes", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                PRILEREN.CCF.DataSet lockTypesDS = responseHash.GetValueDataSet("LockTypesDS");
                ret = LoadProductLockTypeFromDS(lockTypesDS);
            }

            return ret;
        }

        /// <summary>
        /// Appends lock types to _lockTypes, taking the ID from the "LockType" column. A missing
        /// DataSet returns OK and zero rows return FDB_NO_DOMAIN_OBJECTS, the code
        /// GetDisplayNameByID also uses for an empty lookup.
        /// </summary>
        private FdbReturnCode LoadProductLockTypeFromDS(PRILEREN.CCF.DataSet LockTypesDS)
        {
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;
            DomainObject lockType = null;

            if (LockTypesDS != null)
            {
                uint rows = LockTypesDS.Rows();
                if (rows > 0)
                {
                    for (int i = 0; i < rows && LockTypesDS.Eof() == 0; i++)
                    {
                        lockType = new DomainObject();
                        lockType.ID = LockTypesDS.GetValueInt("LockType");
                        lockType.Name = PrilerenGetValueString("Name", LockTypesDS);
                        lockType.Description = PrilerenGetValueString("Description", LockTypesDS);
                        lockType.DisplayName = PrilerenGetValueString("DisplayName", LockTypesDS);

                        _lockTypes.Add(lockType);

                        LockTypesDS.MoveNext();
                    }
                }
                else
                {
                    ret = FdbReturnCode.FDB_NO_DOMAIN_OBJECTS;
                }
            }

            return ret;
        }

        /// <summary>
        /// Loads the feature version lookup list from HASPDefine's FeatureVersionDS.
        /// </summary>
        private FdbReturnCode LoadFeatureVersions()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPDefine","HASPDefineGetFeatureVersion", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                PRILEREN.CCF.DataSet featureVersionDS = responseHash.GetValueDataSet("FeatureVersionDS");
                ret = LoadFeatureVersionsFromDS(featureVersionDS);
            }

            return ret;
        }

        /// <summary>
        /// Appends to _featureVersions with the ID from "FeatureVersionID". It follows the same
        /// missing-versus-empty return rules as the lock types.
        /// </summary>
        private FdbReturnCode LoadFeatureVersionsFromDS(PRILEREN.CCF.DataSet FeatureVersionDS)
        {
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;
            DomainObject featureVersion = null;

            if (FeatureVersionDS != null)
            {
                uint rows = FeatureVersionDS.Rows();
                if (rows > 0)
                {
                    for (int i = 0; i < rows && FeatureVersionDS.Eof() == 0; i++)
                    {
                        featureVersion = new DomainObject();
                        featureVersion.ID = FeatureVersionDS.GetValueInt("FeatureVersionID");
                        featureVersion.Name = PrilerenGetValueString("Name", FeatureVersionDS);
                        featureVersion.Description = PrilerenGetValueString("Description", FeatureVersionDS);
                        featureVersion.DisplayName = PrilerenGetValueString("DisplayName", FeatureVersionDS);

                        _featureVersions.Add(featureVersion);

                        FeatureVersionDS.MoveNext();
                    }
                }
                else
                {
                    ret = FdbReturnCode.FDB_NO_DOMAIN_OBJECTS;
                }
            }

            return ret;
        }

        /// <summary>
        /// Loads the order status lookup list. The DataSet key is "OrderStatusesDS", plural, unlike
        /// the method name.
        /// </summary>
        private FdbReturnCode LoadOrderStatuses()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPOrder","HASPOrderGetOrderStatuses", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                PRILEREN.CCF.DataSet orderStatusDS = responseHash.GetValueDataSet("OrderStatusesDS");
                ret = LoadOrderStatusesFromDS(orderStatusDS);
            }

            return ret;
        }

        /// <summary>
        /// Appends to _orderStatuses with the ID from the "StatusID" column. Zero rows return
        /// FDB_NO_DOMAIN_OBJECTS.
        /// </summary>
        private FdbReturnCode LoadOrderStatusesFromDS(PRILEREN.CCF.DataSet OrderStatusDS)
        {
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;
            DomainObject orderStatus;

            if (OrderStatusDS != null)
            {
                uint rows = OrderStatusDS.Rows();
                if (rows > 0)
                {
                    for (int i = 0; i < rows && OrderStatusDS.Eof() == 0; i++)
                    {
                        orderStatus = new DomainObject();
                        orderStatus.ID = OrderStatusDS.GetValueInt("StatusID");
                        orderStatus.Name = PrilerenGetValueString("Name", OrderStatusDS);
                        orderStatus.Description = PrilerenGetValueString("Description", OrderStatusDS);
                        orderStatus.DisplayName = PrilerenGetValueString("DisplayName", OrderStatusDS);

                        _orderStatuses.Add(orderStatus);

                        OrderStatusDS.MoveNext();
                    }
                }
                else
                {
                    ret = FdbReturnCode.FDB_NO_DOMAIN_OBJECTS;
                }
            }

            return ret;
        }

        private FdbReturnCode LoadOrderTypes()
        {
            // The initial OK is always replaced by InvokeCommand's result on the next call.
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPOrder","HASPOrderGetOrderTypes", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                PRILEREN.CCF.DataSet orderTypesDS = responseHash.GetValueDataSet("OrderTypesDS");
                ret = LoadOrderTypesFromDS(orderTypesDS);
            }

            return ret;
        }

        /// <summary>
        /// Appends to _orderTypes with the ID from the "OrderType" column. It uses the same return
        /// codes as the other domain loaders.
        /// </summary>
        private FdbReturnCode LoadOrderTypesFromDS(PRILEREN.CCF.DataSet OrderTypeDS)
        {
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;
            DomainObject orderType;

            if (OrderTypeDS != null)
            {
                uint rows = OrderTypeDS.Rows();
                if (rows > 0)
                {
                    for (int i = 0; i < rows && OrderTypeDS.Eof() == 0; i++)
                    {
                        orderType = new DomainObject();
                        orderType.ID = OrderTypeDS.GetValueInt("OrderType");
                        orderType.Name = PrilerenGetValueString("Name", OrderTypeDS);
                        orderType.Description = PrilerenGetValueString("Description", OrderTypeDS);
                        orderType.DisplayName = PrilerenGetValueString("DisplayName", OrderTypeDS);

                        _orderTypes.Add(orderType);

                        OrderTypeDS.MoveNext();
                    }
                }
                else
                {
                    ret = FdbReturnCode.FDB_NO_DOMAIN_OBJECTS;
                }
            }

            return ret;
        }


        /// <summary>
        /// Loads status types from HASPDefine; these DomainObjects are separate from the order
        /// statuses.
        /// </summary>
        private FdbReturnCode LoadStatusTypes()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPDefine","HASPDefineGetStatusTypes", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                PRILEREN.CCF.DataSet statusTypesDS = responseHash.GetValueDataSet("StatusTypesDS");
                ret = LoadStatusTypesFromDS(statusTypesDS);
            }

            return ret;
        }

        /// <summary>
        /// Appends to _statusTypes with the ID from "StatusTypeID". A missing DataSet returns OK
        /// and zero rows return FDB_NO_DOMAIN_OBJECTS.
        /// </summary>
        private FdbReturnCode LoadStatusTypesFromDS(PRILEREN.CCF.DataSet statusTypesDS)
        {
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;
            DomainObject statusType = null;

            if (statusTypesDS != null)
            {
                uint rows = statusTypesDS.Rows();
                if (rows > 0)
                {
                    for (int i = 0; i < rows && statusTypesDS.Eof() == 0; i++)
                    {
                        statusType = new DomainObject();
                        statusType.ID = statusTypesDS.GetValueInt("StatusTypeID");
                        statusType.Name = PrilerenGetValueString("Name", statusTypesDS);
                        statusType.Description = PrilerenGetValueString("Description", statusTypesDS);
                        statusType.DisplayName = PrilerenGetValueString("DisplayName", statusTypesDS);

                        _statusTypes.Add(statusType);

                        statusTypesDS.MoveNext();
                    }
                }
                else
                {
                    ret = FdbReturnCode.FDB_NO_DOMAIN_OBJECTS;
                }
            }

            return ret;
        }

        /// <summary>
        /// Loads memory types from HASPDefine's MemoryTypesDS.
        /// </summary>
        private FdbReturnCode LoadMemoryTypes()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPDefine","HASPDefineGetMemoryTypes", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                PRILEREN.CCF.DataSet MemoryTypesDS = responseHash.GetValueDataSet("MemoryTypesDS");
                ret = LoadMemoryTypesFromDS(MemoryTypesDS);
            }

            return ret;
        }

        /// <summary>
        /// Appends to _memoryTypes with the ID from "PMemoryTypeID". No Name is read, so each
        /// object keeps DomainObject's default Name and only Description and DisplayName are
        /// filled.
        /// </summary>
        private FdbReturnCode LoadMemoryTypesFromDS(PRILEREN.CCF.DataSet MemoryTypesDS)
        {
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;
            DomainObject memoryType = null;

            if (MemoryTypesDS != null)
            {
                uint rows = MemoryTypesDS.Rows();
                if (rows > 0)
                {
                    for (int i = 0; i < rows && MemoryTypesDS.Eof() == 0; i++)
                    {
                        memoryType = new DomainObject();
                        memoryType.ID = MemoryTypesDS.GetValueInt("PMemoryTypeID");
                        memoryType.Description = PrilerenGetValueString("Description", MemoryTypesDS);
                        memoryType.DisplayName = PrilerenGetValueString("DisplayName", MemoryTypesDS);

                        _memoryTypes.Add(memoryType);

                        MemoryTypesDS.MoveNext();
                    }
                }
                else
                {
                    ret = FdbReturnCode.FDB_NO_DOMAIN_OBJECTS;
                }
            }

            return ret;
        }

        /// <summary>
        /// Activity types come from the HASPRnD service, unlike the other lookups, which use
        /// HASPDefine or HASPOrder.
        /// </summary>
        private FdbReturnCode LoadActivityTypes()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPRnD","HASPRnDGetActivityTypes", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK)
            {
                PRILEREN.CCF.DataSet ActivityTypesDS = responseHash.GetValueDataSet("ActivityTypesDS");
                ret = LoadActivityTypesFromDS(ActivityTypesDS);
            }

            return ret;
        }

        /// <summary>
        /// Appends to _activityTypes with the ID from "ActivityTypeID". It follows the shared
        /// missing-versus-empty return rules.
        /// </summary>
        private FdbReturnCode LoadActivityTypesFromDS(PRILEREN.CCF.DataSet ActivityTypeDS)
        {
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;
            DomainObject activityType;

            if (ActivityTypeDS != null)
            {
                uint rows = ActivityTypeDS.Rows();
                if (rows > 0)
                {
                    for (int i = 0; i < rows && ActivityTypeDS.Eof() == 0; i++)
                    {
                        activityType = new DomainObject();
                        activityType.ID = ActivityTypeDS.GetValueInt("ActivityTypeID");
                        activityType.Name = PrilerenGetValueString("Name", ActivityTypeDS);
                        activityType.Description = PrilerenGetValueString("Description", ActivityTypeDS);
                        activityType.DisplayName = PrilerenGetValueString("DisplayName", ActivityTypeDS);

                        _activityTypes.Add(activityType);

                        ActivityTypeDS.MoveNext();
                    }
                }
                else
                {
                    ret = FdbReturnCode.FDB_NO_DOMAIN_OBJECTS;
                }
            }

            return ret;
        }

        /// <summary>
        /// Key types come from HASPSupport; the DataSet key has a "Get" prefix, "GetKeyTypesDS".
        /// </summary>
        private FdbReturnCode LoadKeyTypes()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPSupport","HASPSupportGetKeyTypes", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK && responseHash != null)
            {
                PRILEREN.CCF.DataSet keyTypesDS = null;
                keyTypesDS = responseHash.GetValueDataSet("GetKeyTypesDS");
                ret = LoadKeyTypesFromDS(keyTypesDS);
            }

            return ret;
        }

        /// <summary>
        /// Format types come from the HASPOrder service, under "FormatTypesDS".
        /// </summary>
        private FdbReturnCode LoadFormatTypes()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPOrder","HASPOrderGetFormatTypes", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK && responseHash != null)
            {
                PRILEREN.CCF.DataSet formatTypesDS = null;
                formatTypesDS = responseHash.GetValueDataSet("FormatTypesDS");
                ret = LoadFormatTypesFromDS(formatTypesDS);
            }

            return ret;
        }

        /// <summary>
        /// Device types come from HASPSupport, under the "GetDeviceTypesDS" key.
        /// </summary>
        private FdbReturnCode LoadDeviceTypes()
        {
            FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash requestHash = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash responseHash = null;

            ret = InvokeCommand("HASPSupport","HASPSupportGetDeviceTypes", requestHash, out responseHash);

            if (ret == FdbReturnCode.HASPSRMDB_OK && responseHash != null)
            {
                PRILEREN.CCF.DataSet deviceTypesDS = null;
                deviceTypesDS = responseHash.GetValueDataSet("GetDeviceTypesDS");
                ret = LoadDeviceTypesFromDS(deviceTypesDS);
            }

            return ret;
        }


        /// <summary>
        /// Unlike the DomainObject loaders, a missing DataSet and zero rows both return
        /// HASPSRMDB_OK here, so an empty _keyTypes gives no error code. Rows are appended without
        /// clearing the list.
        /// </summary>
        private FdbReturnCode LoadKeyTypesFromDS(PRILEREN.CCF.DataSet keyTypesDS)
        {
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;

            if (keyTypesDS != null)
            {
                uint rows = keyTypesDS.Rows();
                if (rows > 0)
                {
                    for (int i = 0; i < rows && keyTypesDS.Eof() == 0; i++)
                    {
                        int keyTypeID = keyTypesDS.GetValueInt("KeyTypeID");
                        string hardware = PrilerenGetValueString("Hardware", keyTypesDS);
                        int keyHardwareTypeID = keyTypesDS.GetValueInt("KeyHardwareTypeID");
                        int maxDirEntries = keyTypesDS.GetValueInt("MaxDirEntries");
                        // Only the value 1 means the key type has network support; any other value
                        // gives false.
                        bool hasNet = (keyTypesDS.GetValueInt("HasNet") == 1) ? true : false;
                        int netCount = keyTypesDS.GetValueInt("NetCount");

                        // The constructor arguments follow the column order read above: ID,
                        // hardware name, hardware type ID, maximum directory entries, network flag
                        // and network count.
                        KeyType keyType = new KeyType(keyTypeID, hardware, keyHardwareTypeID, maxDirEntries, hasNet, netCount);
                        _keyTypes.Add(keyType);

                        keyTypesDS.MoveNext();
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Appends format types built from ID, name, description and display name. An empty or
        /// missing DataSet still returns HASPSRMDB_OK.
        /// </summary>
        private FdbReturnCode LoadFormatTypesFromDS(PRILEREN.CCF.DataSet formatTypesDS)
        {
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;

            if (formatTypesDS != null)
            {
                uint rows = formatTypesDS.Rows();
                if (rows > 0)
                {
                    for (int i = 0; i < rows && formatTypesDS.Eof() == 0; i++)
                    {
                        int id = formatTypesDS.GetValueInt("FormatTypeID");
                        string name = PrilerenGetValueString("Name", formatTypesDS);
                        string description = PrilerenGetValueString("Description", formatTypesDS);
                        string displayname = PrilerenGetValueString("DisplayName", formatTypesDS);

                        // Creating new format type...
                        FormatType formatType = new FormatType(id, name, description, displayname);

                        // ... and adding it to the corresponding format types stock
                        _formatTypes.Add(formatType);

                        formatTypesDS.MoveNext();
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Appends device types, which carry no description. Like the other typed loaders, it never
        /// returns an empty-list code.
        /// </summary>
        private FdbReturnCode LoadDeviceTypesFromDS(PRILEREN.CCF.DataSet deviceTypesDS)
        {
            FdbReturnCode ret = FdbReturnCode.HASPSRMDB_OK;

            if (deviceTypesDS != null)
            {
                uint rows = deviceTypesDS.Rows();
                if (rows > 0)
                {
                    for (int i = 0; i < rows && deviceTypesDS.Eof() == 0; i++)
                    {
                        int id = deviceTypesDS.GetValueInt("DeviceTypeID");
                        string name = PrilerenGetValueString("Name", deviceTypesDS);
                        string displayname = PrilerenGetValueString("DisplayName", deviceTypesDS);

                        // Creating new device type...
                        DeviceType deviceType = new DeviceType(id, name, displayname);

                        // ... and adding it to the corresponding device types stock
                        _deviceTypes.Add(deviceType);

                        deviceTypesDS.MoveNext();
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Convert list of ActionObjects into dataset
        /// </summary>
        private FdbReturnCode GetActionDataSet(List<ActionObject> inActionObjects, string inTypeID, out PRILEREN.CCF.DataSet outDS)
        {
            // Returned with outDS left null when the list is null. An empty list gives
            // HASPSRMDB_OK and a DataSet built from no values.
            FdbReturnCode ret = FdbReturnCode.FDB_INVALID_INPUT;

            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash hash = new PRILEREN.CCF.Hash();

            outDS = null;

            if (inActionObjects != null)
            {

                // The hash pairs each column name with a uint index: the caller-supplied type ID
                // column gets 0 and "Action" gets 1.
                hash.Add(inTypeID, (uint)0);
                hash.Add("Action", (uint)1);

                // The flat data list gets two values per ActionObject in column order, so two
                // objects give [id1, action1, id2, action2].
                foreach (ActionObject act in inActionObjects)
                {
                    // The feature ID is added as a string, while Action is added unconverted. A
                    // null feature on any ActionObject throws here.
                    data.Add(act.feature.ID.ToString());
                    data.Add(act.Action);
                }

                outDS = new PRILEREN.CCF.DataSet(hash, data);

                ret = FdbReturnCode.HASPSRMDB_OK;
            }

            return ret;
        }

        #region Private Members

        private List<DomainObject> _activityTypes;
        /// <summary>
        /// Every role the server defines except DPAdmin, filled by LoadRolesFromDS. This is unlike
        /// _roles, which holds only the signed-in user's roles.
        /// </summary>
        private List<IRole> _allRoles;
        /// <summary>
        /// The signed-in user. It is filled by LoadCurrentUser, may be replaced by LoadUsers, and
        /// is also kept inside _users.
        /// </summary>
        private User        _currentUser;
        private List<ICustomer> _customers;
        private List<DeviceType> _deviceTypes;
        private List<DomainObject> _featureVersions;
        private List<FormatType> _formatTypes;
        /// <summary>
        /// Created by InitInvoker and used by every InvokeCommand call; it is null until the first
        /// successful InitInvoker.
        /// </summary>
        private PRILEREN.CCF.MsgInvoker _invoker;
        private bool        _is2point50Upgrade;
        /// <summary>
        /// Set to true by LoadCurrentUser when the user has a role named "Admin".
        /// </summary>
        private bool        _isAdmin;
        private List<KeyType>    _keyTypes;
        /// <summary>
        /// These DomainObject lists match the list type GetDisplayNameByID searches when turning an
        /// ID into a display name.
        /// </summary>
        private List<DomainObject> _lockTypes;
        private List<DomainObject> _memoryTypes;
        private List<DomainObject> _orderStatuses;
        private List<DomainObject> _orderTypes;
        /// <summary>
        /// Roles of the current user only, without DPAdmin. GetRoleByID turns them into a RolesMask
        /// bit set.
        /// </summary>
        private List<IRole>         _roles;
        private List<DomainObject> _statusTypes;
        /// <summary>
        /// Cleared and refilled by LoadUsers. LoadCurrentUser only removes and re-adds _currentUser
        /// in it.
        /// </summary>
        private List<IUser>         _users;
        /// <summary>
        /// Shared by LoadCurrentUser (the user's vendors) and LoadVendors (all vendors), so it
        /// holds whichever of the two ran last with rows.
        /// </summary>
        private List<IVendor>       _vendors;

        #endregion

    } // end class HaspSrmDB
} // end namespace
