/*
 * Checks the factory database's master-key calls: listing a vendor's masters, reading a master's
 * C2V and applying a V2C update. C2V parses the returned XML and decodes its base64 payload of
 * name=value lines into one "; "-joined string. V2C builds the input XML around a base64 payload,
 * so both directions are compared as plain text. ApplyMasterV2C reads the current counter through
 * C2V first, so its update is one past what the master reports.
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
    public class MasterTests
    {
        private readonly HaspSrmDB _db = Srm.Db();

        /// <summary>
        /// Returns the vendors in the order HaspGetVendors gives them. Index 0 is the first seeded
        /// vendor and index 2 the third.
        /// </summary>
        private IVendor Vendor(int index)
        {
            List<IVendor> vendors;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetVendors(out vendors));
            return vendors[index];
        }

        private string[] Masters(IVendor vendor)
        {
            List<IMasterLicense> masters;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetMastersLicensingData(out masters, vendor));
            // A "+" after days, reports or provisional marks the matching unlimited flag. For
            // example, "days 0+" means DaysLeft 0 with DaysUnlimited set.
            return masters.Select(m => m.HaspID + " " + m.Ip + " " + m.VendorId + " " + m.VendorIdentifier + " " + m.BatchCode + " " + m.VendorDesctiption
                + " " + m.ProductionDate + ": activations " + m.ActivationDays + "/" + m.ActivationsLeft + ", days " + m.DaysLeft + (m.DaysUnlimited ? "+" : "")
                + ", seats " + m.SeatsDays + "/" + m.SeatsLeft + "/" + m.SeatsLimit + ", reports " + m.ReportsDays + (m.ReportsUnlimited ? "+" : "")
                + ", provisional " + m.ProvisionalDays + (m.ProvisionalUnlimited ? "+" : "")).ToArray();
        }

        /// <summary>
        /// The decoded lines of a master's C2V, after its key and vendor.
        /// </summary>
        private string C2V(string haspID)
        {
            string c2v;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetMasterC2V(haspID, out c2v));
            XmlDocument document = new XmlDocument();
            document.LoadXml(c2v);
            // The payload's newline-separated lines are joined with "; ". For example,
            // "UpdateCounter=1\nActivationDays=0" becomes "UpdateCounter=1; ActivationDays=0", so
            // the first item is always the counter.
            return document.SelectSingleNode("/hasp_info/haspscope/hasp/@id").Value + " " + document.SelectSingleNode("/hasp_info/haspscope/hasp/vendor/@id").Value + ": "
                + Encoding.UTF8.GetString(Convert.FromBase64String(document.SelectSingleNode("/hasp_info/c2v").InnerText)).Replace("\n", "; ");
        }

        private static string V2C(string haspID, string vendor, string payload)
        {
            // In this input, vendor wraps hasp and the payload sits in a v2c element. The C2V read
            // above nests vendor inside hasp and uses c2v.
            return "<hasp_info><haspscope><vendor id=\"" + vendor + "\"><hasp id=\"" + haspID + "\"/></vendor></haspscope><v2c>"
                + Convert.ToBase64String(Encoding.UTF8.GetBytes(payload)) + "</v2c></hasp_info>";
        }

        [Fact]
        public void GetMastersLicensingData()
        {
            Assert.Equal(new[] {
                "710000001 localhost 1 37515 DEMOMA The demo batch 2024-01-15 09:00:00: activations 30/480, days 200, seats 30/40/50, reports 0+, provisional 90",
                "710000002 localhost 1 37515 DEMOMA The demo batch 2024-06-01 12:30:00: activations 0/20, days 0+, seats 0/10/10, reports 60, provisional 0+" },
                Masters(Vendor(0)));
            // A vendor with no masters still returns OK, with an empty list.
            Assert.Empty(Masters(VendorTests.Inserted(_db)));
        }

        [Fact]
        public void GetMasterC2V()
        {
            Assert.Equal("710000002 37515: UpdateCounter=1; ActivationDays=0; ActivationsLeft=20; DaysLeft=0; DaysUnlimited=Perpetual; SeatsDays=0; "
                + "SeatsLeft=10; SeatsLimit=10; ReportDays=60; ReportPerpeutal=; ProvisionalDays=0; ProvisionalPerpeutal=Perpetual", C2V("710000002"));
            string c2v;
            // An unknown ID fails, and the out value is an empty string rather than null.
            Assert.Equal(FdbReturnCode.FDB_SERVER_CANNOT_GET_C2V_REMOTE_MASTER, _db.HaspGetMasterC2V("123", out c2v));
            Assert.Equal(string.Empty, c2v);
        }

        [Fact]
        public void ApplyMasterV2C()
        {
            // The update that follows the one the Globex master reports.
            int counter = int.Parse(C2V("730000001").Split(';')[0].Split('=')[1]) + 1;
            // The payload sets only days, activations left and the perpetual report flag. The
            // listing shows the other fields unchanged and reports marked unlimited.
            string v2c = V2C("730000001", "52311", "UpdateCounter=" + counter + "\nDaysLeft=365\nActivationsLeft=1000\nReportPerpeutal=Perpetual");
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspApplyMasterV2C(v2c));
            Assert.Equal("730000001 localhost 3 52311 GLOBEX Globex's batch 2024-05-20 16:45:00: activations 7/1000, days 365, seats 7/1/5, reports 9+, provisional 9",
                Masters(Vendor(2)).Single());
            Assert.StartsWith("730000001 52311: UpdateCounter=" + counter + ";", C2V("730000001"));

            // Applying the same V2C again is refused, because its counter is no longer ahead of
            // the master's.
            Assert.Equal(FdbReturnCode.FDB_SERVER_MASTER_UPDATE_ALREADY_INSTALLED, _db.HaspApplyMasterV2C(v2c));
            // With another ID in the XML, the update is refused as aimed at a key that is not a
            // master.
            Assert.Equal(FdbReturnCode.FDB_SERVER_CANNOT_APPLY_A_NON_MASTER_V2C, _db.HaspApplyMasterV2C(v2c.Replace("730000001", "123")));
            Assert.Equal(FdbReturnCode.FDB_SERVER_WRONG_DATA_FORMAT, _db.HaspApplyMasterV2C("not a V2C"));
        }
    }
}
