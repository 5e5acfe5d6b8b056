/*
 * Takes the server URL, user and password from the command line, in that order, and passes
 * "FactoryDbExample" as the fourth argument to HaspInit. Any result other than HASPSRMDB_OK is
 * printed and the program exits with 1. Otherwise it prints the vendors, the first vendor's
 * products unfiltered, and all users, then logs out and returns 0.
 */
using System;
using System.Collections.Generic;
using Aladdin.VendorCenter.FactoryDB;

namespace FactoryDbExample
{
    /// <summary>
    /// Logs in to the licensing server through HaspSrmDB and prints the vendors, the first vendor's
    /// products and the users. Usage: FactoryDbExample.exe URL USER PASSWORD
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            HaspSrmDB db = new HaspSrmDB();
            // With fewer than three arguments, indexing args throws before HaspInit runs.
            FdbReturnCode rc = db.HaspInit(args[0], args[1], args[2], "FactoryDbExample");
            if (rc != FdbReturnCode.HASPSRMDB_OK)
            {
                Console.WriteLine("HaspInit: " + rc);
                return 1;
            }

            List<IVendor> vendors;
            db.HaspGetVendors(out vendors);
            foreach (IVendor vendor in vendors)
            {
                Console.WriteLine("Vendor {0} {1} ({2})", vendor.VendorID, vendor.Name, vendor.BatchCode);
            }

            List<IProduct> products;
            // Only the first vendor in the returned list is queried for products.
            db.HaspGetProductsByFilter(vendors[0].VendorID, ObjectFilter.NO_FILTER, out products, true);
            foreach (IProduct product in products)
            {
                Console.WriteLine("Product {0} {1}", product.ID, product.Name);
            }

            List<IUser> users;
            db.HaspGetAllUsers(out users);
            foreach (IUser user in users)
            {
                // Locked users get " locked" after their full name, and other users get nothing.
                Console.WriteLine("User {0} {1} ({2}){3}", user.AccountID, user.UserName, user.FullName, user.Locked ? " locked" : "");
            }

            db.HaspLogout();
            return 0;
        }
    }
}
