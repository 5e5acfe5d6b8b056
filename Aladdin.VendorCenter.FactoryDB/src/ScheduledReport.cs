/*
 * Holds the settings for running one report on a schedule: the report, the schedule text and its
 * type, a time zone ID, an export format, a suspension flag and the last execution time. It also
 * keeps two recipient lists, one of IUser and one of UserMailData. The constructor takes the
 * report and starts both lists empty. Every other value is set through properties without checks.
 */
using System.Collections.Generic;

namespace Aladdin.VendorCenter.FactoryDB
{
	#region class ScheduledReport implementation

	public class ScheduledReport : BaseClass, IScheduledReport
	{
		#region Private members:

		private IReport _report;
		private SchedulingType _scheduleType;
		/// <summary>
		/// Both this and _schedule are kept as text that starts empty, and nothing in this class
		/// parses them.
		/// </summary>
		private string _lastExecution = string.Empty;
		private int _timeZoneId;
		private bool _suspended;
		private ReportFormatType _exportFileType;
		private string _schedule = string.Empty;
		private List<IUser> _recipients;
		/// <summary>
		/// Unlike the other fields, this one has no access modifier, so it is private by default.
		/// </summary>
		List<UserMailData> _externalRecipients;
		#endregion

		#region Public properties:
		public IReport Report { get { return _report; } set { _report = value; } }
		public SchedulingType SchedulingType { get { return _scheduleType; } set { _scheduleType = value; } }
		public string LastExecution { get { return _lastExecution; } set { _lastExecution = value; } }
		public int TimeZoneId { get { return _timeZoneId; } set { _timeZoneId = value; } }
		public bool Suspended { get { return _suspended; } set { _suspended = value; } }
		public ReportFormatType ExportFileType { get { return _exportFileType; } set { _exportFileType = value; } }
		public string Schedule { get { return _schedule; } set { _schedule = value; } }
		public List<IUser> Recipients { get { return _recipients; } set { _recipients = value; } }
		public List<UserMailData> ExternalRecipients { get { return _externalRecipients; } set { _externalRecipients = value; } }
		#endregion

		#region Constructors:

		/// <summary>
		/// Recipient lists start empty so callers can add without null checks, though the setters
		/// can still assign null.
		/// </summary>
		public ScheduledReport(IReport inReport)
		{
			_recipients = new List<IUser>();
			_externalRecipients = new List<UserMailData>();
			_report = inReport;
		}
		#endregion
	}

	#endregion
}
