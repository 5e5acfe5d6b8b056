using System;
using Aladdin.HaspBss;
using Aladdin.VendorCenter.FactoryDB;

namespace HaspBss.Tests
{
    /// <summary>
    /// The licensing-server stand-in that tools/test starts: its host and port come from SRM_HOST
    /// and SRM_PORT, and its users from stubs/srm-server/seed.json.
    /// </summary>
    internal static class Srm
    {
        public static string Host { get { return Environment.GetEnvironmentVariable("SRM_HOST") ?? "localhost"; } }

        public static string Port { get { return Environment.GetEnvironmentVariable("SRM_PORT") ?? "8765"; } }

        /// <summary>
        /// A service logged in as the seed's user "sales" (batches 1 and 2), or as "admin".
        /// </summary>
        public static Aladdin.HaspBss.HaspBss LogIn(string user = "sales")
        {
            Aladdin.HaspBss.HaspBss service = new Aladdin.HaspBss.HaspBss();
            HaspBssStatus status = service.Initialize(user, user + "-pass", Host, Port);
            if (status != HaspBssStatus.HASP_BA_OK)
            {
                throw new InvalidOperationException("Initialize as " + user + ": " + status);
            }
            return service;
        }

        /// <summary>
        /// The stand-in's URL as a library caller passes it to HaspInit.
        /// </summary>
        public static string Url { get { return "https://" + Host + ":" + Port + "/HASPLogin"; } }

        /// <summary>
        /// The library as a vendor-center program uses it: new HaspSrmDB() and HaspInit as the
        /// seed's user "admin", or as another user with its password.
        /// </summary>
        public static HaspSrmDB Db(string user = "admin", string password = null)
        {
            HaspSrmDB db = new HaspSrmDB();
            FdbReturnCode rc = db.HaspInit(Url, user, password ?? user + "-pass", "FactoryDbTests");
            if (rc != FdbReturnCode.HASPSRMDB_OK)
            {
                throw new InvalidOperationException("HaspInit as " + user + ": " + rc);
            }
            return db;
        }
    }
}
