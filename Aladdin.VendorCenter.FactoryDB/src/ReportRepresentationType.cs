/*
 * How a report is drawn, numbered 0 to 4; IReport.ChartType holds it.
 */
using Aladdin.VendorCenter.FactoryDB;

namespace Aladdin.VendorCenter.FactoryDB
{
    public enum ReportRepresentationType
    {
        None=0, 
        Table=1, 
        Bar=2, 
        BarStacked=3, 
        Pie=4
    }
}
