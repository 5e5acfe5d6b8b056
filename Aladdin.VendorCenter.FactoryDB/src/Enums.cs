using System;

namespace Aladdin.VendorCenter.FactoryDB
{
	public enum CustomerDataColunms	
	{
		NAME,
		VALUE,
		ACTION,
	};
    
    public enum CustomerStatusType
    {
        NONE,
        NORMAL,
        OBSOLETE
    }

    public enum DistributionChannelColumns
    {
        DISTRIBUTION_CHANNEL_ID,
        ACTION,
    };


    /// <summary>
    /// Flags: roles combine by bitwise OR, for example ADMIN | ORDER gives 5.
    /// </summary>
    [Flags]
    public enum Authorization
    {
        NONE = 0,
        ADMIN = 1,
        PM = 2,
        ORDER = 4,
        PRODUCTION = 8,
        SUPPORT = 0x10,
        RND = 0x20,
        REPORT = 0x40,
    };

    /// <summary>
    /// Feature version IDs, as the server's FeatureVersionDS numbers them.
    /// </summary>
    public enum FeatureVersions
    {
        HASP_SRM = 1
    }

    /// <summary>
    /// Vendor file types, sent to the server as their number.
    /// </summary>
    public enum FileTypes
    {
        FullHVC = 1
    }

    /// <summary>
    /// Server role IDs, as GetRoleAuthorization maps them.
    /// </summary>
    public enum Roles
    {
        ADMIN = 1,
        ORDER_MANAGER = 2,
        SALES = 3,
        PRODUCTION = 4,
        SUPPORT = 5,
        RND = 6
    }

    /// <summary>
    /// Rights bits, combined by bitwise OR in GetRoleByID.
    /// </summary>
    [Flags]
    public enum RolesMask
    {
        srmRightAdmin = 0x01,
        srmRightKeyAssembly = 0x02,
        srmRightVendorCenter = 0x04,
        srmRightProduction = 0x08,
        srmRightDistributor = 0x10,
        srmRightFactory = 0x20,
        srmRightCentralProd = 0x40
    }
}
