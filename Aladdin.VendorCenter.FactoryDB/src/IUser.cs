/*
 * User account with credentials, lock state, vendors and roles. Vendors and Roles have no setter,
 * so through this interface those lists can be changed in place but not replaced.
 */
using System.Collections.Generic;
using System;
namespace Aladdin.VendorCenter.FactoryDB
{
    public interface IUser
    {
        int AccountID { get; set; }
        bool Locked { get; set; }
        string UserName { get; set; }
        string FullName { get; set; }
        string Password { get; set; }
        string Description { get; set; }
        List<IVendor> Vendors{ get;}
        List<IRole> Roles { get;}
        string EMail { get; set; }

        int DistributionChannelID { get;  set;}
        /// <summary>
        /// UserType has only System and DistributionChannel, and it sits beside
        /// DistributionChannelID.
        /// </summary>
        UserType Type { get; set; }

    }
}
