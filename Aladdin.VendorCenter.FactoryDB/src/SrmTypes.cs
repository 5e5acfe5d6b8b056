/*
 * Shared constants: area prefixes that begin most request codes in Handlers (for example,
 * Handlers.GetRoles begins with SrmTypes.Admin), plus flag texts and numeric sentinels.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// This class contains constants that are used by SRM Provider
    /// and SRM Business Objects.
    /// </summary>
    public class SrmTypes 
    {
        public const string Admin = "HASPAdmin";
        public const string Client = "HASPClient";
        public const int CLONE_DETECTED = 2;
        public const string Counter = "Counter";
        public const string Define = "HASPDefine";
        public const string DPAdmin = "DPAdmin";
        public const int INIT_ID_VALUE = -1;
        public const string Login = "HASPLogin";
        public const string Net = "Net";
        /// <summary>
        /// A fixed carriage-return and line-feed pair, independent of Environment.NewLine on the
        /// host.
        /// </summary>
        public const string NEW_LINE = "\r\n";
        public const int NoPublisherData = -1;
        public const string ONE = "1";
        public const string Order = "HASPOrder";
        public const string Production = "HASPProduction";
        public const string RnD = "HASPRnD";
        public const int Scope2Point50 = 1;
        public const string Support = "HASPSupport";
        public const string Time = "Time";
        public const string User = "HASPUser";
        public const string ZERO = "0";
    }
}
