/*
 * Export file formats; the value 2 is unassigned, and Pdf is 3.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public enum ReportExportFileTypes
    {
        None = 0,
        Doc = 1,
        Pdf = 3,
        Csv = 4,
        Xls = 5
    }
}
