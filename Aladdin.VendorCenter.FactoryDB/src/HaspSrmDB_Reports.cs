/*
 * Report operations for HaspSrmDB. Each public method packs its inputs into a Hash of named string
 * arguments, sends it through InvokeCommand to a HASPAdmin command, and copies the reply Hash back
 * into the caller's objects. Scheduled reports are suspended or reactivated by updating their
 * Active flag, and the server's answer is mirrored onto the local object. Running and exporting a
 * report both first look up the handler for the report's type, then either fill output
 * dictionaries or decode a Base64 file. Report templates, output names and export formats are read
 * from the _reportsProperties, _reportOutputTypes and _reportExportFormatTypes fields.
 */
using System;
using System.Collections.Generic;
using PRILEREN.CCF;

namespace Aladdin.VendorCenter.FactoryDB
{
    public partial class HaspSrmDB
    {
        public FdbReturnCode HASPSuspendScheduledReport
            (IScheduledReport inScheduledReport)
        {
            // The code starts as a general error, so a null report, or one whose ID is -1, returns
            // it without any call to the server.
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_GENERAL_ERROR;
            Hash Args = new Hash();

            if (inScheduledReport != null && inScheduledReport.ID != -1)
            {
                Args.Add("ScheduledReportID", inScheduledReport.ID.ToString());
                Args.Add("Active", "0");

                Hash ReturnArgs;
                FDRetCode = InvokeCommand("HASPAdmin",
                                          "HASPAdminUpdateScheduledReport", Args,
                                          out ReturnArgs);
                // The local Suspended flag changes only when the reply confirms Active is 0. An
                // IScheduledReport that is not a ScheduledReport is left untouched.
                if (ReturnArgs.GetValueInt("Active") == 0)
                {
                    ScheduledReport Report = inScheduledReport as ScheduledReport;
                    if (Report != null)
                        Report.Suspended = true;
                }
            }
            return FDRetCode;
        }

        public FdbReturnCode HASPReactivateScheduledReport
            (IScheduledReport inScheduledReport)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_GENERAL_ERROR;
            Hash Args = new Hash();

            // Only a report already marked Suspended is sent. A report that is already active
            // returns FDB_GENERAL_ERROR and makes no server call.
            if (inScheduledReport != null &&
                inScheduledReport.ID != -1 && inScheduledReport.Suspended)
            {
                Args.Add("ScheduledReportID", inScheduledReport.ID.ToString());
                Args.Add("Active", "1");

                Hash ReturnArgs;
                FDRetCode =
                    InvokeCommand("HASPAdmin", "HASPAdminUpdateScheduledReport",
                                  Args, out ReturnArgs);

                // This mirrors the suspend path: Suspended is cleared only when the reply reports
                // Active as 1.
                if (ReturnArgs.GetValueInt("Active") == 1)
                {
                    ScheduledReport Report = inScheduledReport as ScheduledReport;
                    if (Report != null)
                        Report.Suspended = false;
                }
            }
            return FDRetCode;
        }

        /// <summary>
        /// The schedule id is sent as TaskID to the scheduled-task runner. The reply arguments are
        /// dropped, and only the return code is passed back.
        /// </summary>
        public FdbReturnCode HASPRunScheduledReportNow(int inScheduleReportID)
        {
            Hash Args = new Hash();
            Args.Add("TaskID", inScheduleReportID.ToString());

            Hash ReturnArgs;
            return InvokeCommand("HASPAdmin", "HASPAdminRunScheduledTask", Args,
                                 out ReturnArgs);
        }

        /// <summary>
        /// Copies the cached template of the same ReportType into the caller's report through
        /// CopyProperties. The result is OK only when such a template exists; a null report or an
        /// unknown type gives FDB_GENERAL_ERROR.
        /// </summary>
        public FdbReturnCode HASPGetReportProperties
            (IReport report)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_GENERAL_ERROR;
            if (report != null)
            {
                IReport properties = GetReportByReportType(report.Type);
                if (properties != null)
                {
                    report.CopyProperties(properties);
                    FDRetCode = FdbReturnCode.HASPSRMDB_OK;
                }
            }
            return FDRetCode;
        }

        private IReport GetReportByReportType(ReportType reportType)
        {
            // This is a linear scan in which the first entry with a matching Type wins; it returns
            // null when none matches.
            foreach (var current in _reportsProperties)
            {
                if (current.Type == reportType)
                    return current;
            }
            return null;
        }

        #region Nested type: IntComparer

        /// <summary>
        /// Orders ints ascending through int.CompareTo.
        /// </summary>
        private class IntComparer : IComparer<int>
        {
            public int Compare(int a, int b)
            {
                return a.CompareTo(b);
            }
        }

        #endregion

        /// <summary>
        /// Runs a report through the handler for its type. tableData is filled on any OK reply.
        /// chartData is filled only for Bar, BarStacked or Pie and stays null otherwise.
        /// reportSummary is always a fresh dictionary, empty unless the reply carries a summary.
        /// Paging values are sent and read back only when PageSize is above zero.
        /// </summary>
        public FdbReturnCode HASPRunReport
            (IReport report,
             out Dictionary<OutputName, List<string>> chartData,
             out Dictionary<OutputName, List<string>> tableData,
             out Dictionary<OutputName, int> reportSummary,
             ref PagingData pagingData)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_GENERAL_ERROR;
            chartData = null;
            tableData = null;
            reportSummary = new Dictionary<OutputName, int>();
            // A report type with no handler keeps the result at FDB_GENERAL_ERROR and leaves both
            // data outputs null.
            string reportHandler = Handlers.GetReportHandler(report.Type);
            if (reportHandler != null)
            {
                var sendingArguments = new Hash();
                AddReportInput(sendingArguments, report);
                // A PageSize of zero or less asks for the whole result in one reply, and
                // pagingData is then left unchanged.
                if (pagingData.PageSize > 0)
                {
                    AddReportPagingData(sendingArguments, pagingData);
                }

                Hash receivingArguments;
                FDRetCode =
                    InvokeCommand("HASPAdmin", reportHandler, sendingArguments,
                                  out receivingArguments);
                if (FDRetCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    tableData = new Dictionary<OutputName, List<string>>();
                    GetReportData(report.TableColumns, tableData,
                                  receivingArguments.GetValueDataSet("ReportOutputDS"),
                                  ReportRepresentationType.Table);
                    if (pagingData.PageSize > 0)
                    {
                        GetReportPagingData(receivingArguments, ref pagingData);
                    }
                    if (HasChart(report.ChartType))
                    {
                        chartData = new Dictionary<OutputName, List<string>>();
                        GetReportData(report.ChartColumns, chartData,
                                      receivingArguments.GetValueDataSet("ReportOutputChartDS"),
                                      ReportRepresentationType.None);
                    }
                    // Summary entries in the reply's "Summery" hash are keyed by the numeric value
                    // of an OutputName written as text. Keys that do not parse as an int are
                    // skipped, and the first value seen for a name is kept. For example, key "3"
                    // with value 12 becomes reportSummary[(OutputName)3] = 12.
                    var summary = receivingArguments.GetValueHash("Summery");
                    if (summary != null && summary.Count() > 0)
                    {
                        int outputNumber;
                        for (uint i = 0; i < summary.Count(); i++)
                        {
                            if (Int32.TryParse(summary.GetKey(i), out outputNumber))
                            {
                                var outputName = (OutputName) outputNumber;
                                var outValue = summary.GetValueInt(outputNumber.ToString());
                                if (reportSummary.ContainsKey(outputName) == false)
                                    reportSummary.Add(outputName, outValue);
                            }
                        }
                    }
                }
            }
            return FDRetCode;
        }

        public string GetReportOutputServerName(OutputName inOutPutName)
        {
            // Every entry is scanned and the last one whose OutputName matches is kept, so a later
            // duplicate overrides an earlier one. An empty string comes back when none matches.
            string Name = String.Empty;
            foreach (var type in _reportOutputTypes)
            {
                if (type.OutputName == inOutPutName)
                    Name = type.Name;
            }
            return Name;
        }

        private static bool HasChart(ReportRepresentationType type)
        {
            // Only Bar, BarStacked and Pie count as charts; Table, None and every other type
            // return false.
            if (type == ReportRepresentationType.Bar
                || type == ReportRepresentationType.BarStacked
                || type == ReportRepresentationType.Pie)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exports the report in the given format. The format's ID is sent as FileFormat, and the
        /// reply's File string is decoded from Base64. file starts as an empty array and stays
        /// empty when the reply has no file. A malformed Base64 string turns an OK reply into
        /// FDB_GENERAL_ERROR.
        /// </summary>
        public FdbReturnCode HASPExportReport(IReport report, ReportFormatType fileType,
                                              out byte[] file)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_GENERAL_ERROR;
            file = new byte[0];
            string reportHandler = Handlers.GetReportHandler(report.Type);
            if (reportHandler != null)
            {
                var sendingArguments = new Hash();
                AddReportInput(sendingArguments, report);
                sendingArguments.Add("FileFormat", fileType.ID.ToString());
                Hash receivingArguments;
                FDRetCode =
                    InvokeCommand("HASPAdmin", reportHandler, sendingArguments,
                                  out receivingArguments);

                if (FDRetCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    string fileInString = PrilerenGetValueString("File", receivingArguments);
                    if (!string.IsNullOrEmpty(fileInString))
                    {
                        try
                        {
                            file = Convert.FromBase64String(fileInString);
                        }
                        catch (System.FormatException)
                        {
                            FDRetCode = FdbReturnCode.FDB_GENERAL_ERROR;
                        }
                    }
                }
            }
            return FDRetCode;
        }

        public List<ReportFormatType> GetReportExportFormatTypes()
        {
            // Returns the field's own list, not a copy, so a caller that changes it changes what
            // every later caller sees.
            return _reportExportFormatTypes;
        }
    }
}
