/*
 * Tests vendor listing, insertion, update, file download and vendor-code lookup through a
 * HaspSrmDB logged in as admin. Inserted gives each test its own vendor built from an
 * eight-character GUID tag, so names, batch codes and vendor codes do not clash with the seed or
 * with other tests. Describe flattens the compared fields into one string. Inserts and updates are
 * read back through a second Srm.Db instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;

namespace HaspBss.Tests
{
    public class VendorTests
    {
        private readonly HaspSrmDB _db = Srm.Db();

        /// <summary>
        /// Shared by all tests. System.Random is not thread-safe, so Inserted locks it while
        /// drawing.
        /// </summary>
        private static readonly Random Random = new Random();

        /// <summary>
        /// A vendor with a unique name, batch code, vendor code and vendor identifier, inserted as the admin.
        /// </summary>
        internal static IVendor Inserted(HaspSrmDB db)
        {
            // The tag is eight upper-case hex characters, and its first six become the batch code.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
            IVendor vendor = db.HaspGetNewVendor();
            vendor.Name = "Vendor " + tag;
            vendor.Description = "Made by a test";
            vendor.BatchCode = tag.Substring(0, 6);
            vendor.VendorCode = "VC-" + tag;
            lock (Random)
            {
                // Next's upper bound is exclusive, so identifiers run from 100000 to 999998.
                // Unlike the tag, they can repeat.
                vendor.VendorIdentifier = Random.Next(100000, 999999);
            }
            vendor.MaxReactivation = 4;
            vendor.FPThreshold = 2;
            // ref lets the insert assign the VendorID that InsertVendor checks to be positive.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspInsertVendor(ref vendor));
            return vendor;
        }

        private static string Describe(IVendor v)
        {
            // VendorCode is not part of the string, so comparisons through Describe ignore it.
            return v.VendorID + " " + v.Name + " " + v.Description + " " + v.BatchCode + " " + v.VendorIdentifier + " " + v.MaxReactivation + " " + v.FPThreshold;
        }

        [Fact]
        public void GetVendors()
        {
            List<IVendor> vendors;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetVendors(out vendors));
            // Each seed vendor reads as ID, name, description, batch code, identifier, max
            // reactivation and FP threshold. Take(3) leaves out vendors that other tests insert.
            Assert.Equal(new[] { "1 Demo Vendor The demo batch DEMOMA 37515 3 2", "2 Acme Software Acme's batch ACMEAB 41020 5 3",
                "3 Globex Tools Globex's batch GLOBEX 52311 1 1" }, vendors.Take(3).Select(Describe).ToArray());
        }

        [Fact]
        public void InsertVendor()
        {
            IVendor vendor = Inserted(_db);
            Assert.True(vendor.VendorID > 0);
            List<IVendor> vendors;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, Srm.Db().HaspGetVendors(out vendors));
            Assert.Equal(Describe(vendor), Describe(vendors.Single(v => v.VendorID == vendor.VendorID)));

            IVendor twin = _db.HaspGetNewVendor();
            twin.Name = vendor.Name;
            // A vendor holding only a name that is already taken is refused as not unique.
            Assert.Equal(FdbReturnCode.FDB_VENDOR_NAME_IS_NOT_UNIQUE, _db.HaspInsertVendor(ref twin));
            IVendor none = null;
            // A null vendor gives invalid input.
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HaspInsertVendor(ref none));
            IVendor other = Srm.Db("sales").HaspGetNewVendor();
            other.Name = vendor.Name + " by sales";
            // Only the admin may insert vendors; a sales session is refused.
            Assert.Equal(FdbReturnCode.FDB_SERVER_INSUFFICIENT_PRIVILEGES, Srm.Db("sales").HaspInsertVendor(ref other));
        }

        [Fact]
        public void UpdateVendor()
        {
            IVendor vendor = Inserted(_db);
            vendor.Name += " renamed";
            vendor.Description = "Changed";
            vendor.MaxReactivation = 9;
            vendor.FPThreshold = 7;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspUpdateVendor(ref vendor));
            List<IVendor> vendors;
            // A reload on a new admin session returns the changed name, description and both
            // limits.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, Srm.Db().HaspReloadVendors(out vendors));
            Assert.Equal(Describe(vendor), Describe(vendors.Single(v => v.VendorID == vendor.VendorID)));

            vendor.Name = "Demo Vendor";
            // Renaming to a seed vendor's name is refused with the same code as inserting a
            // duplicate.
            Assert.Equal(FdbReturnCode.FDB_VENDOR_NAME_IS_NOT_UNIQUE, _db.HaspUpdateVendor(ref vendor));
        }

        [Fact]
        public void GetVendorFile()
        {
            IVendor vendor = Inserted(_db);
            byte[] file;
            string name;
            // Every FileTypes value yields the same file name, the batch code plus .hvc, and a
            // body whose ASCII text is the vendor code.
            foreach (FileTypes type in Enum.GetValues(typeof(FileTypes)))
            {
                Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetVendorFile(vendor, type, out file, out name));
                Assert.Equal(vendor.BatchCode + ".hvc " + ((Vendor)vendor).VendorCode, name + " " + Encoding.ASCII.GetString(file));
            }
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HaspGetVendorFile(null, FileTypes.FullHVC, out file, out name));
            // A vendor that was never inserted is reported as missing from the database, while
            // null gives invalid input.
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, _db.HaspGetVendorFile(_db.HaspGetNewVendor(), FileTypes.FullHVC, out file, out name));
        }

        [Fact]
        public void GetVendorCode()
        {
            string code;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetVendorCode(2, out code));
            Assert.Equal("VC-ACME", code);
            // An unknown vendor ID gives its own code, and code is set to an empty string.
            Assert.Equal(FdbReturnCode.FDB_VENDOR_DOES_NOT_EXIST, _db.HaspGetVendorCode(99999, out code));
            Assert.Equal(string.Empty, code);
        }
    }
}
