/*
 * Describes a report: a read-only type and category, string inputs keyed by InputName, and
 * OutputName lists for table and chart columns. FillInput takes the same key and value types that
 * Inputs holds and returns a bool.
 */
using System.Collections.Generic;

namespace Aladdin.VendorCenter.FactoryDB
{
    public interface IReport
    {
        ReportType Type { get; }
        ReportCategory Category { get; }
        Dictionary<InputName, string> Inputs { get; set; }
        List<OutputName> TableColumns { get; set; }
        List<OutputName> ChartColumns { get; set; }
        OutputName MultiplicableColumn { get; set; }
        
        ReportRepresentationType ChartType { get; set; }


        bool FillInput(InputName key, string value);
        void CopyProperties(IReport template);

    }
}
