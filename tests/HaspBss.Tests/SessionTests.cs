/*
 * Exercises the ways a HaspSrmDB gets a session and what each way loads. HaspInit logs in with a
 * user name and password and loads the current user, its roles, the vendors and the domain lists.
 * HaspSessionLogin and HaspSrmLogin attach to an existing session identifier, and the tests show
 * that these leave part of that state unloaded. Join links the two paths by attaching a new
 * instance to the session of one made by Srm.Db. The other tests read the loaded roles,
 * authorization masks, display names and key, format and device types, and check the codes
 * returned for unknown IDs or missing rights.
 */
using System.Collections.Generic;
using System.Linq;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;

namespace HaspBss.Tests
{
    /// <summary>
    /// HaspSrmDB's sessions, current user, roles and the domain lists loaded at login.
    /// </summary>
    public class SessionTests
    {
        /// <summary>
        /// Formats roles as "ID Name" pairs joined by commas in list order. For example, roles 2
        /// and 3 give "2 OrderManager,3 Sales", so the asserts check the order as well as the
        /// content.
        /// </summary>
        private static string Names(IEnumerable<IRole> roles)
        {
            return string.Join(",", roles.Select(r => r.ID + " " + r.Name));
        }

        /// <summary>
        /// Attaches a new instance to db's session by passing its identifier instead of
        /// credentials. Because both instances share one server session, a logout through db ends
        /// it for the joined instance too, as HaspValidateSessionAndLogout checks.
        /// </summary>
        private static HaspSrmDB Join(HaspSrmDB db)
        {
            HaspSrmDB joined = new HaspSrmDB();
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, joined.HaspSrmLogin(db.SessionIdentifier, Srm.Url, "SessionTests"));
            return joined;
        }

        [Fact]
        public void HaspInit()
        {
            HaspSrmDB db = Srm.Db("sales");
            // Srm.Db throws unless HaspInit succeeded, so these asserts only check what a
            // successful login fills in: the two server version strings and a 32-character session
            // identifier.
            Assert.Equal("5.10.0.1", db.ServerVersion);
            Assert.Equal("5.10.0.7", db.ServerVersionDB);
            Assert.Equal(32, db.SessionIdentifier.Length);

            // Each failure uses a new instance. A wrong password gives a login failure and the
            // locked seed user gives the lock code. An empty password gives invalid input rather
            // than a login failure.
            Assert.Equal(FdbReturnCode.FDB_INVOKER_LOGIN_FAILED, new HaspSrmDB().HaspInit(Srm.Url, "sales", "wrong", "SessionTests"));
            Assert.Equal(FdbReturnCode.FDB_INVOKER_USER_IS_LOCKED, new HaspSrmDB().HaspInit(Srm.Url, "locked", "locked-pass", "SessionTests"));
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, new HaspSrmDB().HaspInit(Srm.Url, "sales", "", "SessionTests"));
        }

        [Fact]
        public void HaspSessionLogin()
        {
            HaspSrmDB db = Srm.Db("sales"), joined = new HaspSrmDB(), fresh = new HaspSrmDB();
            // Passing db's identifier joins that session and keeps it. An empty identifier, as for
            // fresh below, opens a new session with a different identifier.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, joined.HaspSessionLogin(Srm.Url, db.SessionIdentifier, "sales", "sales-pass", "SessionTests"));
            Assert.Equal(db.SessionIdentifier, joined.SessionIdentifier);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, fresh.HaspSessionLogin(Srm.Url, "", "sales", "sales-pass", "SessionTests"));
            Assert.NotEqual(db.SessionIdentifier, fresh.SessionIdentifier);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, fresh.HaspValidateSession());

            // An identifier the server does not know fails as a login failure even with the right
            // password.
            Assert.Equal(FdbReturnCode.FDB_INVOKER_LOGIN_FAILED, new HaspSrmDB().HaspSessionLogin(Srm.Url, "unknown", "sales", "sales-pass", "SessionTests"));
            // Only the session is joined: the current user and its roles are not loaded.
            int authorizations = 0;
            List<IRole> roles;
            // The two calls fail with different codes: a general error for the authorization mask
            // and FDB_NO_ROLES for the role list.
            Assert.Equal(FdbReturnCode.FDB_GENERAL_ERROR, fresh.HaspGetCurrentUserAuthorizations(ref authorizations));
            Assert.Equal(FdbReturnCode.FDB_NO_ROLES, fresh.HaspGetUserRoles(out roles));
        }

        [Fact]
        public void HaspSrmLogin()
        {
            // Joining the admin's session through HaspSrmLogin loads the current user, the vendors
            // and the key, format and device types without any password.
            HaspSrmDB db = Join(Srm.Db());
            IUser user;
            List<IVendor> vendors;
            KeyType keyType;
            FormatType formatType;
            DeviceType deviceType;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetCurrentUser(out user));
            Assert.Equal("1 admin Ada Admin", user.AccountID + " " + user.UserName + " " + user.FullName);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetVendors(out vendors));
            // Only the first three IDs are checked because VendorTests inserts more vendors into
            // the same server.
            Assert.Equal(new[] { 1, 2, 3 }, vendors.Select(v => v.VendorID).Take(3).ToArray());
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetKeyTypeByID(3, out keyType));
            Assert.Equal("HASP HL Net 10", keyType.Name);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetFormatTypeByID(3, out formatType));
            // Format type 3 maps to the CLEAN_ORDER key format.
            Assert.Equal(KeyFormatType.CLEAN_ORDER, formatType.KeyFormatType);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetDeviceTypeByID(2, out deviceType));
            Assert.Equal("Hard disk", deviceType.DisplayName);

            // A user that is not an administrator gets the vendors of its own.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, Join(Srm.Db("sales")).HaspGetVendors(out vendors));
            // There is no Take here: the non-admin list must be exactly vendors 1 and 2.
            Assert.Equal(new[] { 1, 2 }, vendors.Select(v => v.VendorID).ToArray());

            // An unknown session identifier gives a login failure, while an empty one gives
            // invalid input.
            Assert.Equal(FdbReturnCode.FDB_INVOKER_LOGIN_FAILED, new HaspSrmDB().HaspSrmLogin("unknown", Srm.Url, "SessionTests"));
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, new HaspSrmDB().HaspSrmLogin("", Srm.Url, "SessionTests"));
        }

        [Fact]
        public void HaspValidateSessionAndLogout()
        {
            // joined shares db's session, so the logout below ends it for both instances.
            HaspSrmDB db = Srm.Db("sales"), joined = Join(db);
            IUser user;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, joined.HaspValidateSession());
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspLogout());
            // After logout, asking for the current user still returns OK, but the user's UserName
            // is empty.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetCurrentUser(out user));
            Assert.Equal("", user.UserName);
            Assert.Equal(FdbReturnCode.FDB_INVOKER_NOT_LOGGEDIN, db.HaspValidateSession());
            Assert.Equal(FdbReturnCode.FDB_INVOKER_NOT_LOGGEDIN, joined.HaspValidateSession());
        }

        [Fact]
        public void HaspReloadVendors()
        {
            List<IVendor> vendors;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, Srm.Db().HaspReloadVendors(out vendors));
            Assert.Equal(new[] { "1 Demo Vendor", "2 Acme Software", "3 Globex Tools" },
                vendors.Take(3).Select(v => v.VendorID + " " + v.Name).ToArray());

            // The server refuses the whole list to others: their own vendors are loaded instead.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, Srm.Db("sales").HaspReloadVendors(out vendors));
            Assert.Equal(new[] { 1, 2 }, vendors.Select(v => v.VendorID).ToArray());
        }

        [Fact]
        public void HaspGetCurrentUser()
        {
            IUser user;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, Srm.Db().HaspGetCurrentUser(out user));
            Assert.Equal("1 admin Ada Admin", user.AccountID + " " + user.UserName + " " + user.FullName);
            // Roles come in ID order, and the admin lacks role 3, so the list skips from 2 to 4.
            // The admin's own vendor list holds only vendor 1, unlike the full list HaspGetVendors
            // returns for it.
            Assert.Equal("1 Admin,2 OrderManager,4 Production,5 Support,6 RnD", Names(user.Roles));
            Assert.Equal(new[] { 1 }, user.Vendors.Select(v => v.VendorID).ToArray());

            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, Srm.Db("sales").HaspGetCurrentUser(out user));
            // Description is included only in this check, so the expected text ends with the sales
            // user's description.
            Assert.Equal("2 sales Sam Sales Order desk", user.AccountID + " " + user.UserName + " " + user.FullName + " " + user.Description);
            Assert.Equal("2 OrderManager,3 Sales,4 Production,5 Support", Names(user.Roles));
            Assert.Equal(new[] { 1, 2 }, user.Vendors.Select(v => v.VendorID).ToArray());
        }

        [Fact]
        public void Authorizations()
        {
            HaspSrmDB admin = Srm.Db(), sales = Srm.Db("sales");
            List<IVendor> vendors;
            // The admin's list is loaded here, and vendors[1], which is vendor 2, is then passed
            // to the sales instance. A vendor object from one instance is therefore used by
            // another.
            admin.HaspGetVendors(out vendors);
            int authorizations = 0;
            // The admin's mask is the OR of five RolesMask flags, compared as an int.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, admin.HaspGetCurrentUserAuthorizations(ref authorizations));
            Assert.Equal((int)(RolesMask.srmRightAdmin | RolesMask.srmRightKeyAssembly | RolesMask.srmRightProduction
                | RolesMask.srmRightDistributor | RolesMask.srmRightFactory), authorizations);
            // Sales' rights on vendor 2 form a different mask: it has the vendor-center flag but
            // not the admin or factory flags.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, sales.HaspGetCurrentVendorAuthorizations(vendors[1], ref authorizations));
            Assert.Equal((int)(RolesMask.srmRightKeyAssembly | RolesMask.srmRightVendorCenter | RolesMask.srmRightProduction
                | RolesMask.srmRightDistributor), authorizations);
            // A null vendor gives invalid input.
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, sales.HaspGetCurrentVendorAuthorizations(null, ref authorizations));

            List<IRole> roles;
            admin.HaspGetAllRoles(out roles);
            // Each of the six roles maps to one Authorization value in list order. For example,
            // role 2 OrderManager maps to PM and role 3 Sales to ORDER. The cast to Role throws
            // unless HaspGetAllRoles returns Role objects.
            Assert.Equal(new[] { Authorization.ADMIN, Authorization.PM, Authorization.ORDER, Authorization.PRODUCTION,
                Authorization.SUPPORT, Authorization.RND }, roles.Select(r => HaspSrmDB.GetRoleAuthorization((Role)r)).ToArray());
            // GetRoleAuthorization is static and takes only the role, so it needs no session. ID 7
            // gives NONE.
            Assert.Equal(Authorization.NONE, HaspSrmDB.GetRoleAuthorization(new Role { ID = 7 }));
        }

        [Fact]
        public void Roles()
        {
            HaspSrmDB admin = Srm.Db(), sales = Srm.Db("sales");
            List<IRole> roles;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, admin.HaspGetAllRoles(out roles));
            Assert.Equal("1 Admin,2 OrderManager,3 Sales,4 Production,5 Support,6 RnD", Names(roles));
            // DisplayName differs from Name: OrderManager is shown as two words with a lower-case
            // m.
            Assert.Equal("Order manager", roles[1].DisplayName);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, sales.HaspGetUserRoles(out roles));
            Assert.Equal("2 OrderManager,3 Sales,4 Production,5 Support", Names(roles));

            // Listing every role needs admin rights. When refused, roles is set to null, unlike
            // the empty list RnDTests gets for a refused activity list.
            Assert.Equal(FdbReturnCode.FDB_SERVER_INSUFFICIENT_PRIVILEGES, sales.HaspGetAllRoles(out roles));
            Assert.Null(roles);
        }

        [Fact]
        public void DisplayNames()
        {
            HaspSrmDB db = Srm.Db("sales");
            // Each lookup gets its own slot so that one assert can compare all eight names in
            // order. The last slot holds the result for an unknown ID.
            string[] names = new string[8];
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetMemoryTypeDisplayNameById(2, out names[0]));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetStatusTypeDisplayNameById(3, out names[1]));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetFeatureVersionDisplayNameById(1, out names[2]));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetProductLockTypeDisplayNameById(3, out names[3]));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetOrderStatusDisplayNameById(6, out names[4]));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetOrderTypeDisplayNameById(2, out names[5]));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetActivityTypeDisplayNameById(2, out names[6]));
            // An ID that is not in the list gives no name.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetOrderStatusDisplayNameById(99, out names[7]));
            // The unknown status ID 99 yields an empty string, not null, and the call still
            // returns HASPSRMDB_OK.
            Assert.Equal(new[] { "RO", "Obsolete", "HASP SRM", "HASP HL or SL", "Forced complete", "Product keys", "Check-in", "" }, names);
        }

        [Fact]
        public void KeyFormatAndDeviceTypes()
        {
            HaspSrmDB db = Srm.Db("sales");
            KeyType keyType;
            FormatType formatType;
            DeviceType deviceType;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetKeyTypeByName("HASP HL Pro", out keyType));
            // The fields are ID, MaxDirEntries and HasNet, and the bool formats as False.
            Assert.Equal("2 112 False", keyType.ID + " " + keyType.MaxDirEntries + " " + keyType.HasNet);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetKeyTypeByID(3, out keyType));
            // The name itself ends in 10, so the text reads the name, then NetCount 10, then
            // HasNet True.
            Assert.Equal("HASP HL Net 10 10 True", keyType.Name + " " + keyType.NetCount + " " + keyType.HasNet);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetFormatTypeByID(4, out formatType));
            Assert.Equal("ForceIntroduce Introduced by force FORCE_INTRODUCE",
                formatType.Name + " " + formatType.Description + " " + formatType.KeyFormatType);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetDeviceTypeByID(3, out deviceType));
            Assert.Equal("Ethernet Network card", deviceType.Name + " " + deviceType.DisplayName);

            // Unknown key, format and device types each have their own error code, whether looked
            // up by name or by ID.
            Assert.Equal(FdbReturnCode.FDB_NO_KEY_TYPES, db.HaspGetKeyTypeByName("HASP HL Max", out keyType));
            Assert.Equal(FdbReturnCode.FDB_NO_KEY_TYPES, db.HaspGetKeyTypeByID(99, out keyType));
            Assert.Equal(FdbReturnCode.FDB_NO_FORMAT_TYPES, db.HaspGetFormatTypeByID(99, out formatType));
            Assert.Equal(FdbReturnCode.FDB_NO_DEVICE_TYPES, db.HaspGetDeviceTypeByID(99, out deviceType));
            // int.MaxValue stands for no format type.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetFormatTypeByID(int.MaxValue, out formatType));
            // For int.MaxValue the call succeeds and leaves formatType null, so callers must check
            // for null as well as the return code.
            Assert.Null(formatType);
        }

        [Fact]
        public void MemoryTypes()
        {
            List<DomainObject> types;
            // HaspInit loads the memory types: ID 1 is read/write and ID 2 is read-only.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, Srm.Db("sales").HASPGetAllMemoryTypes(out types));
            Assert.Equal(new[] { "1 RW Read/write memory", "2 RO Read-only memory" },
                types.Select(t => t.ID + " " + t.DisplayName + " " + t.Description).ToArray());

            // Joining a session loads only the key, format and device types.
            HaspSrmDB joined = Join(Srm.Db("sales"));
            string name;
            // After a join, memory types and order-type names are both unavailable, but each gives
            // a different code.
            Assert.Equal(FdbReturnCode.FDB_NO_MEMORY_DOMAIN_OBJECTS, joined.HASPGetAllMemoryTypes(out types));
            Assert.Equal(FdbReturnCode.FDB_NO_DOMAIN_OBJECTS, joined.HaspGetOrderTypeDisplayNameById(1, out name));
        }

        [Fact]
        public void KeyTypeNames()
        {
            HaspSrmDB db = Srm.Db("sales");
            List<int> ids;
            bool found;
            // A HASP HL name stands for its v2 model as well; a name not in the list gives an empty key type's ID.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspConvertKeyTypeNamesToKeyTypeIDs(new[] { "HASP HL Pro", "HASP SL" }, out ids));
            // Two names give three IDs, 2, -1 and 4, so the output list can be longer than the
            // input.
            Assert.Equal(new[] { 2, -1, 4 }, ids.ToArray());
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspFindKeyTypeIDInArrayOfKeyTypeNames(new[] { "HASP HL Pro", "HASP SL" }, 4, out found));
            Assert.True(found);
            // The search puts its answer in found: ID 4 is found and ID 3 is not, while the return
            // code is OK both times.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspFindKeyTypeIDInArrayOfKeyTypeNames(new[] { "HASP HL Pro", "HASP SL" }, 3, out found));
            Assert.False(found);
        }
    }
}
