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
}
