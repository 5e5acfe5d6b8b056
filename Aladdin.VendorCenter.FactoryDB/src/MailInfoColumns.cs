/*
 * Column names for a mail info row, implicitly numbered 0 to 6, with ACTION last.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum MailInfoColumns
    {
        MAILINFO_ID,
        RECIPIENT,
        SENDER,
        SMTP,
        USERNAME,
        PASSWORD,
        ACTION
    }
}
