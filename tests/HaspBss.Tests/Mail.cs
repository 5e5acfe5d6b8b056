using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;

namespace HaspBss.Tests
{
    /// <summary>
    /// The SMTP receiver that tools/test starts on SMTP_PORT: it keeps the mail it gets in the maildir
    /// SMTP_MAILDIR.
    /// </summary>
    internal static class Mail
    {
        public static string Server { get { return "localhost:" + (Environment.GetEnvironmentVariable("SMTP_PORT") ?? "8025"); } }

        /// <summary>
        /// Points the stand-in's SMTP setup at the receiver, without authentication.
        /// </summary>
        public static void UseReceiver(HaspSrmDB db)
        {
            string server = Server, user = string.Empty, password = string.Empty, sender = "licensing@example.com";
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HASPUpdateSMTPSetup(ref server, ref user, ref password, ref sender));
        }

        /// <summary>
        /// The messages received for the recipient, each as its text: headers, a blank line, the body.
        /// </summary>
        public static string[] To(string recipient)
        {
            return Directory.GetFiles(Path.Combine(Environment.GetEnvironmentVariable("SMTP_MAILDIR"), "new")).Select(File.ReadAllText)
                .Where(m => Header(m, "X-RcptTo").Split(',').Select(r => r.Trim()).Contains(recipient)).ToArray();
        }

        public static string Header(string message, string name)
        {
            return Regex.Match(message, "^" + name + ": (.*)$", RegexOptions.Multiline).Groups[1].Value;
        }
    }
}
