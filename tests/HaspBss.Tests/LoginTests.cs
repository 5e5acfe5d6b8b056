/*
 * Checks the licensing service's sign-in and two read calls. Initialize is tried with wrong and
 * right credentials on a single instance. GetVersion and GetBatches then run on sessions from
 * Srm.LogIn, and each call's status is asserted before its out values are read.
 */
using System.Linq;
using Aladdin.HaspBss;
using Xunit;

namespace HaspBss.Tests
{
    public class LoginTests
    {
        [Fact]
        public void Initialize()
        {
            Aladdin.HaspBss.HaspBss service = new Aladdin.HaspBss.HaspBss();
            // A wrong password and an unknown user name return the same status, so a caller cannot
            // tell the two failures apart from the result.
            Assert.Equal(HaspBssStatus.HASP_BA_SERVER_WRONG_USERNAME_OR_PASSWORD, service.Initialize("sales", "wrong", Srm.Host, Srm.Port));
            Assert.Equal(HaspBssStatus.HASP_BA_SERVER_WRONG_USERNAME_OR_PASSWORD, service.Initialize("nobody", "sales-pass", Srm.Host, Srm.Port));
            // The instance that just failed twice still accepts the correct credentials on the
            // third call.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, service.Initialize("sales", "sales-pass", Srm.Host, Srm.Port));
        }

        [Fact]
        public void GetVersion()
        {
            int major, minor, build, revision;
            string server, database;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, Srm.LogIn().GetVersion(out major, out minor, out build, out revision, out server, out database));
            Assert.Equal(new[] { 5, 10, 0, 0 }, new[] { major, minor, build, revision });
            Assert.Equal("5.10.0.1", server);
            Assert.Equal("5.10.0.7", database);
        }

        [Fact]
        public void GetBatches()
        {
            Batch[] batches;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, Srm.LogIn().GetBatches(out batches));
            Assert.Equal(new[] { "1 Demo Vendor DEMOMA", "2 Acme Software ACMEAB" },
                batches.Select(b => b.ID + " " + b.Name + " " + b.BatchCode).ToArray());

            // An administrator sees every vendor, the seed's first.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, Srm.LogIn("admin").GetBatches(out batches));
            // Take(3) checks only that the list starts with IDs 1, 2 and 3, so any further batches
            // do not break the check.
            Assert.Equal(new[] { 1, 2, 3 }, batches.Select(b => b.ID).Take(3).ToArray());
        }
    }
}
