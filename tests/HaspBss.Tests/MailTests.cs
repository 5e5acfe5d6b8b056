/*
 * Checks the notification-mail calls of the factory database: a vendor's alert levels and
 * recipients, the stored SMTP setup, an SMTP test and an expiration notice. Tests that send mail
 * first call Mail.UseReceiver, so the database sends to the local receiver. They then find their
 * message through Mail.To by a fresh GUID address, which picks out one test's mail in the shared
 * maildir. SetRecipients writes the mail info and returns it. Describe turns it into one line, so
 * the written and read-back states can be compared as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;

namespace HaspBss.Tests
{
    public class MailTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own database
        /// handle.
        /// </summary>
        private readonly HaspSrmDB _db = Srm.Db();

        private static string Describe(IMailInfo info)
        {
            // Gives the vendor, the alert levels as activations/days/seats, the internal users,
            // then the outside addresses. For example, vendor 1 with levels 50, 30 and 5 starts "1
            // 50/30/5; ".
            return info.VendorId + " " + info.ActivationsAlert + "/" + info.DaysAlert + "/" + info.SeatsAlert + "; "
                + string.Join(", ", info.Recipients.Select(u => u.AccountID + " " + u.UserName + " " + u.FullName + " " + u.EMail)) + "; "
                + string.Join(", ", info.ExternalRecipients.Select(r => r.UserName + " <" + r.Mail + ">"));
        }

        private static string Unique()
        {
            // The "N" format gives 32 hex digits without dashes. Each call therefore makes a new
            // address whose first four characters are hex.
            return Guid.NewGuid().ToString("N") + "@example.com";
        }

        /// <summary>
        /// The vendor's notification recipients become the user "sales" and the given outside addresses.
        /// </summary>
        private IMailInfo SetRecipients(IVendor vendor, params string[] outside)
        {
            IMailInfo info;
            List<IUser> users;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetMailInfo(vendor.VendorID, out info));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetAllUsers(out users));
            // Assignment replaces the whole internal list, leaving only the users named "sales"
            // whatever was stored before.
            info.Recipients = users.Where(u => u.UserName == "sales").ToList();
            // Each outside address is named "Outside " plus its first four characters, so
            // addresses need at least four characters or Substring throws.
            info.ExternalRecipients = outside.Select(mail => new UserMailData("Outside " + mail.Substring(0, 4), mail)).ToList();
            // These levels come back as "40/12/3" in SetMailInfo and as the alert line of the
            // expiration notice.
            info.ActivationsAlert = 40;
            info.DaysAlert = 12;
            info.SeatsAlert = 3;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspSetMailInfo(info));
            return info;
        }

        [Fact]
        public void GetMailInfo()
        {
            IMailInfo info;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetMailInfo(1, out info));
            Assert.Equal("1 50/30/5; 1 admin Ada Admin admin@example.com, 2 sales Sam Sales sales@example.com; Demo Operations <ops@example.com>", Describe(info));

            // Vendor ID 0 is refused as input, while a positive ID with no row gives a different
            // code.
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HaspGetMailInfo(0, out info));
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, _db.HaspGetMailInfo(99999, out info));
        }

        [Fact]
        public void SetMailInfo()
        {
            IVendor vendor = VendorTests.Inserted(_db);
            string first = Unique(), second = Unique();
            IMailInfo info = SetRecipients(vendor, first, second);
            string expected = vendor.VendorID + " 40/12/3; 2 sales Sam Sales sales@example.com; Outside " + first.Substring(0, 4) + " <" + first
                + ">, Outside " + second.Substring(0, 4) + " <" + second + ">";
            Assert.Equal(expected, Describe(info));
            // Reading back after the write must give the same Describe text, so the recipients,
            // their order and the levels are all stored.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetMailInfo(vendor.VendorID, out info));
            Assert.Equal(expected, Describe(info));

            // Empty lists clear the recipients; a mail info that did not come from the server is not sent.
            info.Recipients = null;
            info.ExternalRecipients = null;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspSetMailInfo(info));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetMailInfo(vendor.VendorID, out info));
            Assert.Equal(vendor.VendorID + " 40/12/3; ; ", Describe(info));
            Assert.Equal(FdbReturnCode.FDB_INVOKER_GENERAL_ERROR, _db.HaspSetMailInfo(new MailInfo()));
        }

        [Fact]
        public void SMTPSetup()
        {
            string server = Mail.Server, user = "mailer", password = "secret", sender = "srm@example.com";
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPUpdateSMTPSetup(ref server, ref user, ref password, ref sender));
            // A second handle from Srm.Db() reads the setup, so the values come back from the
            // server and not from _db.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, Srm.Db().HASPGetSMTPSetup(out server, out user, out password, out sender));
            Assert.Equal(Mail.Server + " mailer secret srm@example.com", server + " " + user + " " + password + " " + sender);
            // The receiver offers no authentication, so mail with these credentials cannot be relayed.
            Assert.Equal(FdbReturnCode.FDB_SERVER_EMAIL_UNABLE_RELAY, _db.HASPTestSMTPServer(Unique()));

            // UseReceiver overwrites user and password with empty strings and sets its own sender.
            Mail.UseReceiver(_db);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPGetSMTPSetup(out server, out user, out password, out sender));
            // With both fields empty the joined line has three spaces between server and sender:
            // one after the server, and one after each empty field.
            Assert.Equal(Mail.Server + "   licensing@example.com", server + " " + user + " " + password + " " + sender);
            // A null server is refused as invalid input.
            server = null;
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HASPUpdateSMTPSetup(ref server, ref user, ref password, ref sender));
        }

        [Fact]
        public void TestSMTPServer()
        {
            Mail.UseReceiver(_db);
            string recipient = Unique();
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPTestSMTPServer(recipient));
            // Single() fails on zero or on several messages, so exactly one test mail must have
            // reached the fresh address.
            string mail = Mail.To(recipient).Single();
            Assert.Equal("SMTP server test from licensing@example.com", Mail.Header(mail, "Subject") + " from " + Mail.Header(mail, "From"));
            // An empty recipient is refused before any mail is sent.
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HASPTestSMTPServer(string.Empty));
        }

        [Fact]
        public void NotifyLicenseExpiration()
        {
            Mail.UseReceiver(_db);
            List<IVendor> vendors;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetVendors(out vendors));
            string recipient = Unique();
            // The second listed vendor gets the "sales" user plus the fresh address as recipients,
            // and the 40/12/3 levels.
            SetRecipients(vendors[1], recipient);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspNotifyLicenseExpiration(vendors[1]));
            string mail = Mail.To(recipient).Single();
            // The internal user's address comes before the outside one, in the same order
            // SetRecipients stored them.
            Assert.Equal("sales@example.com, " + recipient, Mail.Header(mail, "X-RcptTo"));
            Assert.Equal("License expiration notice: Acme Software", Mail.Header(mail, "Subject"));
            // The body gives what is left on the vendor's master key, then repeats the alert
            // levels that SetRecipients wrote.
            Assert.Contains("Master key 720000001: 25 days, 75 activations and 3 of 20 seats left.\nAlert levels: 12 days, 40 activations, 3 seats.", mail);

            // A freshly inserted vendor has no recipients, so no notice can be sent. A null vendor
            // is refused as invalid input.
            Assert.Equal(FdbReturnCode.FDB_SERVER_NO_RECEPIENTS_DEFINED, _db.HaspNotifyLicenseExpiration(VendorTests.Inserted(_db)));
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HaspNotifyLicenseExpiration(null));
        }
    }
}
