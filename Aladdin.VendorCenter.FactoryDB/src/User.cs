using System.Collections.Generic; 

namespace Aladdin.VendorCenter.FactoryDB
{
    public class User : BaseClass, IUser
    {
        #region Private variables

        private readonly List<ActionObject> _roleActions = new List<ActionObject>();
        private readonly List<IRole> _roles = new List<IRole>();
        private readonly List<ActionObject> _vendorActions = new List<ActionObject>();
        private readonly List<IVendor> _vendors = new List<IVendor>();
        /// <summary>
        /// -1 marks a user not yet tied to an account.
        /// </summary>
        private int _accountID = -1;
        private bool _editMode;
        private string _email;
        private string _fullName = string.Empty;
        private bool _locked;
        private string _password = string.Empty;
        /// <summary>
        /// Starts at the enum's default value, meaning no authorization until a role is added.
        /// </summary>
        private Authorization _rolesAuthorization;
        private int _distributionChannelID;
        private UserType _type;
        #endregion

        /// <summary>
        /// Gets or sets the value indicating if the user is in edit mode.
        /// </summary>
        /// <value>The edit mode.</value>
        public bool EditMode
        {
            get { return _editMode; }
            set { _editMode = value; }
        }

        /// <summary>
        /// Gets the vendor actions.
        /// </summary>
        /// <value>The vendor actions.</value>
        public List<ActionObject> VendorActions
        {
            get { return _vendorActions; }
        }

        /// <summary>
        /// Gets the role authorization.
        /// </summary>
        /// <value>The authorization.</value>
        public Authorization RolesAuthorization
        {
            get { return _rolesAuthorization; }
        }

        /// <summary>
        /// Gets the role actions.
        /// </summary>
        /// <value>The role actions.</value>
        public List<ActionObject> RoleActions
        {
            get { return _roleActions; }
        }

        #region Gettters and setters
        /// <summary>
        /// Account identifier.
        /// </summary>
        public int AccountID
        {
            get { return _accountID; }
            set { _accountID = value; }
        }

        /// <summary>
        /// Value to indicate weather the user was locked or not.
        /// </summary>
        public bool Locked
        {
            get { return _locked; }
            set { _locked = value; }
        }
        /// <summary>
        /// Sets and gets the user name.
        /// </summary>
        public string UserName
        {
            get { return Name; }
            set { Name = value; }
        }
        /// <summary>
        /// Sets and gets the full name.
        /// </summary>
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }
        /// <summary>
        /// Sets and gets the password.
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Gets the list of Vendors for this user.
        /// </summary>
        public List<IVendor> Vendors
        {
            get { return _vendors; }
        }
        /// <summary>
        /// Gets the list of Roles for this user.
        /// </summary>
        public List<IRole> Roles
        {
            get { return _roles; }
        }
        /// <summary>
        /// Sets and gets the EMail.
        /// </summary>
        public string EMail
        {
            get { return _email; }
            set { _email = value; }
        }

        public int DistributionChannelID
        {
            get { return _distributionChannelID; }
            set { _distributionChannelID = value; }
        }

        public UserType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        #endregion

        /// <summary>
        /// Clears all of the roles.
        /// </summary>
        public void ClearRoles()
        {
            _roles.Clear();
            _rolesAuthorization = Authorization.NONE;
        }

        /// <summary>
        /// Clears all of the vendors.
        /// </summary>
        public void ClearVendors()
        {
            _vendors.Clear();
        }

        /// <summary>
        /// Adds a vendor to the user object.
        /// </summary>
        /// <param name="inVendor">The in vendor.</param>
        /// <returns></returns>
        public FdbReturnCode AddVendor(Vendor inVendor)
        {
            // Assumes the vendor exists until the check below shows it is new.
            var retCode = FdbReturnCode.FDB_VENDOR_ALLREADY_EXIST;
            //Check if the vendor is already added
            bool found = _vendors.Contains(inVendor);
            // Duplicate detection uses List.Contains, which falls back to reference equality
            // unless the type overrides Equals; a separately loaded copy of the same vendor would
            // be added again.
            if (found == false)
            {
                _vendors.Add(inVendor);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }
        

        /// <summary>
        /// Adds a vendor action, or cancels a pending delete action for the same vendor.
        /// </summary>
        /// <param name="inActionObject">The in action object.</param>
        public void AddVendorAction(ActionObject inActionObject)
        {
            //Check if the vendor is already added for Delete action
            bool addToList = true;
            foreach (var tempVendor in _vendorActions)
            {
                // Matching is by VendorID, not by reference. Only a pending Delete for the same
                // vendor cancels out; an existing Add for it lets a second entry be queued.
                if (tempVendor.vendor.VendorID == inActionObject.vendor.VendorID)
                {
                    if (tempVendor.Action == "Delete")
                    {
                        // A Delete followed by an Add nets to no change, so the pending Delete is
                        // dropped and the new action is not queued. Removing while enumerating is
                        // only valid because the loop breaks right after.
                        addToList = false;
                        _vendorActions.Remove(tempVendor);
                        break;
                    }
                }
            }
            if (addToList)
            {
                _vendorActions.Add(inActionObject);
            }
        }
        
        /// <summary>
        /// Adds a Role to the user.
        /// </summary>
        /// <param name="inRole">Role to be added.</param>
        /// <returns></returns>
        public FdbReturnCode AddRole(Role inRole)
        {
            var retCode = FdbReturnCode.FDB_ROLE_ALLREADY_EXIST;
            //Check if the Role is already added
            bool found = _roles.Contains(inRole);
            // A duplicate returns the exists code and leaves both the list and the authorization
            // untouched.
            if (found == false)
            {
                _roles.Add(inRole);
                // Authorization accumulates by OR as roles are added; ClearRoles and
                // DeleteUserObjects reset it with the list.
                _rolesAuthorization = _rolesAuthorization | HaspSrmDB.GetRoleAuthorization(inRole);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }
        

        /// <summary>
        /// Adds a role action, or cancels a pending delete action for the same role.
        /// </summary>
        /// <param name="inActionObject">The action object.</param>
        public void AddRoleAction(ActionObject inActionObject)
        {
            //Check if the Role is already added for Delete action
            bool addToList = true;
            foreach (var tempRole in _roleActions)
            {
                // Same cancelling rule as for vendors, keyed on the role ID. An Add after a queued
                // Delete removes both, leaving the role's pending state unchanged.
                if (tempRole.role.ID == inActionObject.role.ID)
                {
                    if (tempRole.Action == "Delete")
                    {
                        addToList = false;
                        _roleActions.Remove(tempRole);
                        break;
                    }
                }
            }
            if (addToList)
            {
                _roleActions.Add(inActionObject);
            }
        }

        /// <summary>
        /// Deletes all of the user objects.
        /// </summary>
        public void DeleteUserObjects()
        {
            // Clears assignments and pending actions and leaves edit mode; scalar fields such as
            // ID, name and password are kept.
            _vendors.Clear();
            _vendorActions.Clear();
            _roles.Clear();
            _rolesAuthorization = Authorization.NONE;
            _roleActions.Clear();
            _editMode = false;
        }

        /// <summary>
        /// Drops only queued actions; assigned vendors, roles and edit mode stay as they are.
        /// </summary>
        public void DeleteUserActions()
        {
            _vendorActions.Clear();
            _roleActions.Clear();
        }

        /// <summary>
        /// Adds an delete action to each vendor and role single object.
        /// </summary>
        /// <returns></returns>
        public FdbReturnCode SetDeleteActions()
        {
            var retCode = FdbReturnCode.HASPSRMDB_OK;
            // The cast to Vendor throws InvalidCastException if the list holds any other IVendor
            // implementation.
            foreach (Vendor vendor in _vendors)
            {
                // Every assigned vendor gets a queued Delete, on top of whatever actions are
                // already pending; no cancelling is applied here.
                _vendorActions.Add(new ActionObject(vendor, "Delete"));
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            if (retCode != FdbReturnCode.FDB_GENERAL_ERROR)
            {
                // The cast to Role throws InvalidCastException if the list holds any other IRole
                // implementation.
                foreach (Role role in _roles)
                {
                    _roleActions.Add(new ActionObject(role, "Delete"));
                    retCode = FdbReturnCode.HASPSRMDB_OK;
                }
            }
            return retCode;
        } 
    }
}
