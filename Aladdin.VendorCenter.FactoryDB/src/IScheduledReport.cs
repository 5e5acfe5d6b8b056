/*
 * Pairs an IReport with its scheduling: a schedule string, a SchedulingType, a time zone id, a
 * suspension flag and a read-only last execution. It also holds internal and external recipients
 * and an export format.
 */
using System.Collections.Generic;

namespace Aladdin.VendorCenter.FactoryDB
{
    public interface IScheduledReport
    {
        IReport Report { get; set; }
        string LastExecution{ get; }
        bool Suspended { get; set; }
	    string Schedule { get; set; }
        SchedulingType SchedulingType { get; set; }
        int TimeZoneId { get; set; }
        int ID { get; set; }
	    List<IUser> Recipients { get;set; }
        ReportFormatType ExportFileType { get; set; }
        List<UserMailData> ExternalRecipients { get; set; }
    }
}
