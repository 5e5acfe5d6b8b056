/*
 * Tests user administration through a HaspSrmDB logged in as admin. The constructor loads the role
 * and vendor lists for each test. NewUser picks from them by position, adding roles[2] and
 * roles[3] (IDs 3 and 4) and vendors[0] and vendors[1] (IDs 1 and 2) to a user with a GUID-based
 * name before inserting it. For a user that is already inserted, edits follow an order:
 * HaspBeginUpdateUser, then role and vendor additions, then HaspUpdateUser or HaspEndUpdateUser.
 * Logins through separate new instances check the effect of locking, deleting and password
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;

namespace HaspBss.Tests
{
    /// <summary>
    /// HaspSrmDB's user administration, as the seed's admin. Tests that change users change users
    /// of their own.
    /// </summary>
    public class UserTests
    {
        /// <summary>
        /// Logged in as admin. Each test gets its own instance and session.
        /// </summary>
        private readonly HaspSrmDB _db = Srm.Db();
        private readonly List<IRole> _roles;
        private readonly List<IVendor> _vendors;

        public UserTests()
        {
            // Neither return code is checked. The index-based picks below rely on roles listed by
            // ID from 1 to 6 and vendors starting 1, 2.
            _db.HaspGetAllRoles(out _roles);
            _db.HaspGetVendors(out _vendors);
        }

        private static string Describe(IUser user)
        {
            // Only the first four characters of the user name are kept, so every NewUser name
            // shows as "user" and "sales" shows as "sale". Roles 3,4 and vendors 1,2 give "user",
            // the full name, "3,4" and "1,2".
            return user.UserName.Substring(0, 4) + " " + user.FullName + " " + string.Join(",", user.Roles.Select(r => r.ID)) + " "
                + string.Join(",", user.Vendors.Select(v => v.VendorID));
        }

        /// <summary>
        /// A new user with password "new-pass", Sales and Production roles and vendors 1 and 2.
        /// </summary>
        private IUser NewUser()
        {
            IUser user = _db.HaspGetNewUser();
            // The GUID in N format makes each name unique, which matters because HaspInsertUser
            // rejects a name already taken.
            user.UserName = "user" + Guid.NewGuid().ToString("N");
            user.Password = "new-pass";
            user.FullName = "Nora New";
            user.EMail = "nora@example.com";
            // A user that is not yet inserted accepts role and vendor additions without an edit.
            // Positions 2 and 3 hold role IDs 3 and 4.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspAddRoleToUser(_roles[2], ref user));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspAddRoleToUser(_roles[3], ref user));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspAddVendorToUser(_vendors[0], ref user));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspAddVendorToUser(_vendors[1], ref user));
            // ref lets the insert hand back the AccountID, which HaspInsertUser checks to be above
            // the three seed accounts.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspInsertUser(ref user));
            return user;
        }

        private static FdbReturnCode LogIn(IUser user, string password)
        {
            // Uses a fresh instance for each attempt, so the login does not touch the admin's
            // session; only the return code is kept.
            return new HaspSrmDB().HaspInit(Srm.Url, user.UserName, password, "UserTests");
        }

        [Fact]
        public void HaspGetAllUsers()
        {
            List<IUser> users;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetAllUsers(out users));
            Assert.Equal(new[] { "1 admin Ada Admin admin@example.com False", "2 sales Sam Sales sales@example.com False",
                "3 locked Lou Locked locked@example.com True" },
                users.Take(3).Select(u => u.AccountID + " " + u.UserName + " " + u.FullName + " " + u.EMail + " " + u.Locked).ToArray());

            // Each overload call gives a different set of seed users: (1, true) gives admin and
            // sales, (2, false) only sales. Keeping AccountID <= 3 ignores users that other tests
            // add.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetAllUsers(1, true, out users));
            Assert.Equal(new[] { "admin", "sales" }, users.Where(u => u.AccountID <= 3).Select(u => u.UserName).ToArray());
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetAllUsers(2, false, out users));
            Assert.Equal(new[] { "sales" }, users.Where(u => u.AccountID <= 3).Select(u => u.UserName).ToArray());

            // The server refuses the list to others: they get only themselves.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, Srm.Db("sales").HaspGetAllUsers(out users));
            Assert.Equal(new[] { "sales" }, users.Select(u => u.UserName).ToArray());
        }

        [Fact]
        public void HaspGetUserData()
        {
            List<IUser> users;
            _db.HaspGetAllUsers(out users);
            // users[1] is the sales account. HaspGetUserData fills in its roles, vendors and type
            // through the ref parameter.
            IUser sales = users[1];
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetUserData(ref sales));
            Assert.Equal("sale Sam Sales 2,3,4,5 1,2", Describe(sales));
            Assert.Equal(UserType.System, sales.Type);

            IUser unknown = _db.HaspGetNewUser();
            // A user that was never inserted is not found.
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, _db.HaspGetUserData(ref unknown));
        }

        [Fact]
        public void HaspInsertUser()
        {
            IUser user = NewUser();
            Assert.True(user.AccountID > 3);
            Assert.Equal("user Nora New 3,4 1,2", Describe(user));

            HaspSrmDB db = new HaspSrmDB();
            IUser current;
            // Logging in as the new user and reading the current user shows that the stored roles
            // and vendors match what NewUser added.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspInit(Srm.Url, user.UserName, "new-pass", "UserTests"));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspGetCurrentUser(out current));
            Assert.Equal(user.AccountID, current.AccountID);
            Assert.Equal("user Nora New 3,4 1,2", Describe(current));

            IUser twin = _db.HaspGetNewUser();
            twin.UserName = user.UserName;
            twin.Password = "twin-pass";
            // A second user with the same name is refused as not unique.
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_IS_NOT_UNIQUE, _db.HaspInsertUser(ref twin));
        }

        [Fact]
        public void HaspUpdateUser()
        {
            IUser user = NewUser();
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspBeginUpdateUser(ref user));
            // In an edit every role and vendor the user has is dropped unless it is added again.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspAddRoleToUser(_roles[2], ref user));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspAddRoleToUser(_roles[4], ref user));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspAddVendorToUser(_vendors[1], ref user));
            user.FullName = "Nora Renamed";
            user.Locked = true;
            // After the update the roles are 3 and 5 (positions 2 and 4) and the only vendor is 2.
            // Role 4 and vendor 1 were dropped because they were not added again.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspUpdateUser(ref user));
            Assert.Equal("user Nora Renamed 3,5 2", Describe(user));
            // The rights are those of the roles now held, not of the ones dropped.
            Assert.Equal(HaspSrmDB.GetRoleAuthorization((Role)_roles[2]) | HaspSrmDB.GetRoleAuthorization((Role)_roles[4]),
                ((User)user).RolesAuthorization);

            // A blank user with only AccountID set is read back from the server, showing that the
            // change was stored and not just made on the local object.
            IUser stored = _db.HaspGetNewUser();
            ((User)stored).AccountID = user.AccountID;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetUserData(ref stored));
            Assert.Equal("3,5 2", string.Join(",", stored.Roles.Select(r => r.ID)) + " " + string.Join(",", stored.Vendors.Select(v => v.VendorID)));
            // Setting Locked in the same update makes the user's own login fail with the lock
            // code.
            Assert.Equal(FdbReturnCode.FDB_INVOKER_USER_IS_LOCKED, LogIn(user, "new-pass"));
        }

        [Fact]
        public void BeginAndEndUpdateUser()
        {
            IUser user = NewUser();
            // For an inserted user, both adding a role and ending an edit need an edit that has
            // been started.
            Assert.Equal(FdbReturnCode.FDB_USER_NOT_IN_EDIT_MODE, _db.HaspAddRoleToUser(_roles[0], ref user));
            Assert.Equal(FdbReturnCode.FDB_USER_NOT_IN_EDIT_MODE, _db.HaspEndUpdateUser(ref user));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspBeginUpdateUser(ref user));
            // A second begin on the same user is refused while the edit is open.
            Assert.Equal(FdbReturnCode.FDB_USER_LOCKED_IN_EDIT, _db.HaspBeginUpdateUser(ref user));

            // Ending the edit drops what it queued.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspAddRoleToUser(_roles[0], ref user));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspEndUpdateUser(ref user));
            // The update succeeds with no open edit and changes nothing: the role queued during
            // the edit was discarded, so the user keeps roles 3,4 and vendors 1,2.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspUpdateUser(ref user));
            Assert.Equal("user Nora New 3,4 1,2", Describe(user));
        }

        [Fact]
        public void HaspDeleteUser()
        {
            IUser user = NewUser();
            List<IUser> users;
            // Delete takes the user by value, not by ref.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspDeleteUser(user));
            _db.HaspGetAllUsers(out users);
            Assert.DoesNotContain(user.UserName, users.Select(u => u.UserName));
            // A deleted user can no longer log in, and deleting it again reports it as missing.
            Assert.Equal(FdbReturnCode.FDB_INVOKER_LOGIN_FAILED, LogIn(user, "new-pass"));
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, _db.HaspDeleteUser(user));
        }

        [Fact]
        public void HaspChangeUserPassword()
        {
            IUser user = NewUser();
            // A change needs the current password. The wrong one is refused, and the old password
            // keeps working until the right one is given.
            Assert.Equal(FdbReturnCode.FDB_WRONG_CURRENT_PASSWORD, _db.HaspChangeUserPassword(user.AccountID, "wrong", "changed-pass"));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspChangeUserPassword(user.AccountID, "new-pass", "changed-pass"));
            Assert.Equal(FdbReturnCode.FDB_INVOKER_LOGIN_FAILED, LogIn(user, "new-pass"));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, LogIn(user, "changed-pass"));
        }

        [Fact]
        public void HaspResetUserPassword()
        {
            IUser user = NewUser();
            // A reset needs no current password, but the sales user is refused with insufficient
            // privileges while the admin succeeds.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspResetUserPassword(user.AccountID, "reset-pass"));
            Assert.Equal(FdbReturnCode.FDB_INVOKER_LOGIN_FAILED, LogIn(user, "new-pass"));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, LogIn(user, "reset-pass"));
            Assert.Equal(FdbReturnCode.FDB_SERVER_INSUFFICIENT_PRIVILEGES, Srm.Db("sales").HaspResetUserPassword(user.AccountID, "sales-choice"));
        }
    }
}
