/*
 * Checks the R&D activity log and RUS update generation of HaspSrmDB, each test on its own
 * instance logged in through Srm.Db as account 1. InsertActivity reads vendor 3's activity list,
 * inserts two activities and reads the list again. It treats everything past the earlier count as
 * the new rows, so it relies on the list coming back in insertion order. GenerateRUSUpdate parses
 * the returned XML and decodes its base64 payload so it can compare it as one line. RnDMistakes
 * checks the return codes and empty outputs that bad IDs and an uninserted vendor produce.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;

namespace HaspBss.Tests
{
    /// <summary>
    /// R&amp;D activities and RUS updates through HaspSrmDB as the seed's "admin" (account 1).
    /// </summary>
    public class RnDTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each Fact, so each test gets its own login. Srm.Db
        /// throws if HaspInit fails, so the test fails before any assertion runs.
        /// </summary>
        private readonly HaspSrmDB _db = Srm.Db();

        [Fact]
        public void InsertActivity()
        {
            List<IRnDActivity> before, after;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPGetActivityList(3, out before));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspInsertActivity(3, 2));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspInsertActivity(3, 1));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPGetActivityList(3, out after));
            // Rows past the old count are the new ones only while nothing else adds activities for
            // vendor 3 between the two reads. For example, 5 rows before and 7 after leaves rows 6
            // and 7.
            IRnDActivity[] added = after.Skip(before.Count).ToArray();
            // Each string is type ID, description, vendor ID and account ID. Type 2 comes first
            // because it was inserted first, and both rows are for vendor 3 under account 1, the
            // logged-in admin.
            Assert.Equal(new[] { "2 A key was checked in 3 1", "1 A key was produced 3 1" },
                added.Select(a => a.ActivityTypeID + " " + a.Description + " " + a.VendorID + " " + a.AccountID).ToArray());
            // IDs are positive and grow with each insert, so the second row has the larger ID.
            Assert.True(added[0].ID > 0 && added[1].ID > added[0].ID);
            Assert.NotEmpty(added[0].CreationDate);
            string name;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetActivityTypeDisplayNameById(added[0].ActivityTypeID, out name));
            Assert.Equal("Check-in", name);
        }

        [Fact]
        public void GenerateRUSUpdate()
        {
            List<IVendor> vendors;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetVendors(out vendors));
            string v2c;
            // The vendor comes from the loaded list by VendorID. A vendor straight from
            // HaspGetNewVendor is rejected in RnDMistakes.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGenerateRUSUpdate(vendors.Single(v => v.VendorID == 2), out v2c));
            XmlDocument document = new XmlDocument();
            document.LoadXml(v2c);
            // 41020 is vendor 2's VendorIdentifier, as listed in VendorTests, not its VendorID.
            // The v2c element's base64 text decodes to newline-separated key=value lines, which
            // Replace joins into one line with "; ".
            Assert.Equal("41020: RUS=1; BatchCode=ACMEAB; VendorCode=VC-ACME",
                document.SelectSingleNode("/hasp_info/haspscope/vendor/@id").Value + ": "
                + Encoding.UTF8.GetString(Convert.FromBase64String(document.SelectSingleNode("/hasp_info/v2c").InnerText)).Replace("\n", "; "));
        }

        [Fact]
        public void RnDMistakes()
        {
            List<IRnDActivity> activities;
            string v2c;
            // Activity type 99 and vendor 99 both fail as missing from the database, while vendor
            // 0 gives invalid input instead.
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, _db.HaspInsertActivity(3, 99));
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, _db.HaspInsertActivity(99, 1));
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HaspInsertActivity(0, 1));
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HASPGetActivityList(0, out activities));
            // Even when input is invalid, the out list is assigned an empty list, not null.
            Assert.Empty(activities);
            // A vendor from HaspGetNewVendor was never inserted. The refused call leaves v2c empty
            // rather than null.
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HaspGenerateRUSUpdate(_db.HaspGetNewVendor(), out v2c));
            Assert.Equal("", v2c);
        }
    }
}
