/*
 * Tests the reporting API of HaspSrmDB as the seed admin: listing the reports on offer, running
 * them with paging, exporting them, and managing scheduled reports. GlobexOrders is an xUnit class
 * fixture, built once for all ReportTests. It creates customers, orders, burnt keys and a
 * distribution channel for vendor 3 through the web service and the database. Report picks a
 * report by type, loads its properties and fills its inputs by position. Run executes it and
 * spreads its table, chart and summary into strings and fields that the asserts compare. Each
 * scheduled-report test inserts a fresh schedule through NewScheduledReport and reads it back with
 * Scheduled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;
using Bss = Aladdin.HaspBss;

namespace HaspBss.Tests
{
    /// <summary>
    /// Orders of Globex Tools (batch 3), for which only ReportTests order, made once for the class
    /// through the web service on the seed's product 301: Alpha's order burnt on key 0 (a HASP HL
    /// Pro) and key 1 (a HASP HL Net 10), and Beta's order burnt on key 0 as well; and a distribution
    /// channel that carries the product.
    /// </summary>
    public class GlobexOrders
    {
        /// <summary>
        /// Passed by ref to InsertCustomer, which fills in the IDs that the orders then take as
        /// CustomerID.
        /// </summary>
        public readonly Bss.Customer[] Customers = { new Bss.Customer { Name = "Alpha Metering" }, new Bss.Customer { Name = "Beta Metering" } };
        /// <summary>
        /// Filled in the constructor. Order i asks for 2 - i keys, so the first order wants two
        /// keys and the second one.
        /// </summary>
        public readonly Bss.Order[] Orders = new Bss.Order[2];
        /// <summary>
        /// Two fresh key IDs. Key 0 is burnt for both orders and key 1 for the first only, three
        /// burns in all.
        /// </summary>
        public readonly ulong[] KeyIDs = { Keys.NewID(), Keys.NewID() };
        public readonly DistributionChanel Channel;

        public GlobexOrders()
        {
            // Logs in with "admin", unlike the argumentless login used by the other test classes.
            Bss.HaspBss service = Srm.LogIn("admin");
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK, service.InsertCustomer(3, ref Customers[i]));
                // The "N" format gives a GUID without dashes, so each run's references are new and
                // lookups by reference find only these orders.
                Orders[i] = new Bss.Order { Description = "Meters", Reference = Guid.NewGuid().ToString("N"), Type = Bss.OrderType.HASP_HL,
                    NumberOfKeys = 2 - i, CustomerID = Customers[i].ID };
                Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK, service.InsertOrder(3, ref Orders[i]));
                // Product 301 goes in as a BASE product, and finalizing comes after it, before the
                // production calls below.
                Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK,
                    service.AddProductsToOrder(Orders[i].ID, 3, new[] { new Bss.Product { ID = 301, Type = Bss.ProductType.BASE } }));
                Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK, service.FinalizeOrder(Orders[i].ID));
            }
            string v2c;
            // All three C2Vs carry vendor 52311. Key 0 reports KeyType=2 and key 1 KeyType=3 for
            // the first order; key 0 is then sent again with no extra lines for the second order.
            Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK, service.ProduceOrderByC2V(Orders[0].ID, Keys.C2V(KeyIDs[0], "KeyType=2", "52311"), out v2c));
            Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK, service.ProduceOrderByC2V(Orders[0].ID, Keys.C2V(KeyIDs[1], "KeyType=3", "52311"), out v2c));
            Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK, service.ProduceOrderByC2V(Orders[1].ID, Keys.C2V(KeyIDs[0], "", "52311"), out v2c));

            HaspSrmDB db = Srm.Db();
            // The new channel object is filled in and then inserted; its ID is what the
            // OrdersByChannel run passes as input.
            Channel = (DistributionChanel)db.HaspGetNewDistributionChannel();
            Channel.VendorID = 3;
            Channel.Name = "Globex Resellers";
            // Each ActionObject pairs a product with an action word; here product 301 is added, so
            // the channel carries the fixture's orders. This Product is the FactoryDB type, not
            // Bss.Product.
            Channel.ProductsAction = new List<ActionObject> { new ActionObject(new Product { ID = 301 }, "Add") };
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, db.HaspInsertDistributionChannel(Channel));
        }
    }

    /// <summary>
    /// HaspSrmDB's reports, their export and scheduled reports, as the seed's admin, on GlobexOrders.
    /// </summary>
    public class ReportTests : IClassFixture<GlobexOrders>
    {
        /// <summary>
        /// Each test instance gets its own database object from Srm.Db, while the fixture's data is
        /// shared by all.
        /// </summary>
        private readonly HaspSrmDB _db = Srm.Db();
        private readonly GlobexOrders _globex;
        /// <summary>
        /// The yyyy-MM-dd form the date inputs take. The fixture's orders are made on the day of
        /// the run, so a range from _today to _today covers them.
        /// </summary>
        private readonly string _today = DateTime.Today.ToString("yyyy-MM-dd");

        public ReportTests(GlobexOrders globex)
        {
            _globex = globex;
        }

        /// <summary>
        /// A report on offer with its properties, its inputs filled in their order.
        /// </summary>
        private IReport Report(ReportType type, params string[] inputs)
        {
            List<IReport> reports;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPGetAvailableReportsList(out reports));
            // Single fails the test if the type is missing or listed twice.
            IReport report = reports.Single(r => r.Type == type);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPGetReportProperties(report));
            // Inputs are filled by position in the key order of the Inputs dictionary; for
            // AmountOfKeyTypesBurntByDate that order is StartDate, EndDate, VendorID.
            List<InputName> names = report.Inputs.Keys.ToList();
            for (int i = 0; i < inputs.Length; i++)
            {
                // A false return from FillInput fails the test here.
                Assert.True(report.FillInput(names[i], inputs[i]));
            }
            return report;
        }

        /// <summary>
        /// Turns a column dictionary into rows. The row count is taken from the first column, with
        /// a null first column counted as empty, and row i joins the i-th value of every column
        /// with spaces. For example, columns [A, B] and [2, 1] give "A 2" and "B 1".
        /// </summary>
        private static string[] Rows(Dictionary<OutputName, List<string>> columns)
        {
            List<string>[] values = columns.Values.ToArray();
            // FirstOrDefault gives 0 when there are no columns, so the result is then an empty
            // array.
            return Enumerable.Range(0, values.Select(v => v == null ? 0 : v.Count).FirstOrDefault())
                .Select(i => string.Join(" ", values.Select(v => v[i]))).ToArray();
        }

        /// <summary>
        /// Passed by ref on every run, so the server's TotalRows and CurrentPage can be read
        /// afterwards, and page settings carry into later runs until the field is reset.
        /// </summary>
        private PagingData _paging;
        /// <summary>
        /// Null when the report returns no chart, as for OrdersInfoHaspID.
        /// </summary>
        private string[] _chart;
        /// <summary>
        /// For example "NumberBurned 3": each summary name followed by its value.
        /// </summary>
        private string _summary;

        /// <summary>
        /// Runs the report with _paging: the rows of its table; its chart's columns and rows go to
        /// _chart, its summary to _summary.
        /// </summary>
        private string[] Run(IReport report, FdbReturnCode expected = FdbReturnCode.HASPSRMDB_OK)
        {
            Dictionary<OutputName, List<string>> chart, table;
            Dictionary<OutputName, int> summary;
            Assert.Equal(expected, _db.HASPRunReport(report, out chart, out table, out summary, ref _paging));
            // Column names come first, then rows, so for a chart with n columns the first row sits
            // at index n.
            _chart = chart == null ? null : chart.Keys.Select(k => k.ToString()).Concat(Rows(chart)).ToArray();
            // summary is used without a null check, so this relies on the call returning a
            // dictionary even on failure, as in the wrong-input run.
            _summary = string.Join(" ", summary.Select(s => s.Key + " " + s.Value));
            return table == null ? null : Rows(table);
        }

        [Fact]
        public void HASPGetAvailableReportsList()
        {
            List<IReport> reports;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPGetAvailableReportsList(out reports));
            // Type and category per report, compared in the order the list is returned.
            Assert.Equal("ActivationInfoByDate Activation, KeysWithExpiredLicenses License, KeysWithLicenseAboutToExpire License, "
                + "AmountOfKeyTypesBurntByDate Production, KeysBurntByDate Production, KeyDistribPerCustomer Customer, "
                + "OrdersPerProductByDate Orders, LicenseTypeDistribByDate License, OrderTypeDistribCustomer Customer, "
                + "ProductTypeDistrib Product, OrdersInfoHaspID LicenseKey, LicenseInformationPerMasterKey LicenseKey, "
                + "OrdersActivitiesPerDate History, SeatsDistributionPerKey Activation, OrdersByChannel DistributionChannel, "
                + "AssignedProductsPerChannel DistributionChannel, ProductDistribPerChannel DistributionChannel",
                string.Join(", ", reports.Select(r => r.Type + " " + r.Category)));

            IReport burnt = Report(ReportType.AmountOfKeyTypesBurntByDate);
            // These are the names that Report fills by position.
            Assert.Equal("StartDate EndDate VendorID", string.Join(" ", burnt.Inputs.Keys));
            Assert.Equal("CreationDate Hardware NumberBurned PercentOfBurntKeyTypesByDate", string.Join(" ", burnt.TableColumns));
            // A stacked bar chart whose columns are CreationDate followed by one column per key
            // type, 11 in all.
            Assert.Equal("BarStacked UsableKeyTypesDS: CreationDate HASP_HL_Pro HASP_HL_Max HASP_HL_Time HASP_HL_Net_10 HASP_HL_Net_50 "
                + "HASP_HL_Net_250P HASP_HL_NetTime_10 HASP_HL_NetTime_50 HASP_HL_NetTime_250P HASP_SL",
                burnt.ChartType + " " + burnt.MultiplicableColumn + ": " + string.Join(" ", burnt.ChartColumns));
            IReport perCustomer = Report(ReportType.KeyDistribPerCustomer);
            Assert.Equal("Pie None: CustomerName NumberOfKeys", perCustomer.ChartType + " " + perCustomer.MultiplicableColumn + ": "
                + string.Join(" ", perCustomer.ChartColumns));
            // A report with no chart has null chart columns.
            Assert.Null(Report(ReportType.OrdersInfoHaspID).ChartColumns);

            // The server name can differ from the enum name: HASP_HL_Net_10 maps to "HASP HL Net
            // 10", and OrderComment maps to an empty string, which leaves the trailing space.
            Assert.Equal("CustomerName HASP HL Net 10 ", _db.GetReportOutputServerName(OutputName.CustomerName) + " "
                + _db.GetReportOutputServerName(OutputName.HASP_HL_Net_10) + " " + _db.GetReportOutputServerName(OutputName.OrderComment));
            // IDs are not in list order. Index 3 is Csv with ID 4 and index 1 is Pdf, and the code
            // below picks formats by index.
            Assert.Equal("1 Doc, 3 Pdf, 5 Xls, 4 Csv", string.Join(", ", _db.GetReportExportFormatTypes().Select(f => f.ID + " " + f.Type)));
            // A null report yields a general error rather than an exception.
            Assert.Equal(FdbReturnCode.FDB_GENERAL_ERROR, _db.HASPGetReportProperties(null));
        }

        [Fact]
        public void HASPRunReport()
        {
            // A count per date and key type, its chart a column per key type.
            string[] table = Run(Report(ReportType.AmountOfKeyTypesBurntByDate, _today, _today, "3"));
            // The table shows dates in the current culture's full DateTime form, time of day
            // included.
            string date = DateTime.Today.ToString();
            // Three burns: two counted as HASP HL Pro and one as HASP HL Net 10, so the percent
            // column reads 67 and 33, that is 2/3 and 1/3 rounded.
            Assert.Equal(new[] { date + " HASP HL Net 10 1 33", date + " HASP HL Pro 2 67" }, table);
            // Indexes 0 to 10 hold the 11 chart column names, so index 11 is the first row. It
            // shows the date, then a count per key type: 2 for Pro, and 1 in the fourth key-type
            // column, Net 10.
            Assert.Equal(DateTime.Today.ToShortDateString() + " 2 0 0 1 0 0 0 0 0 0", _chart[11]);
            // NumberBurned sums the table's counts, 2 + 1 = 3.
            Assert.Equal("NumberBurned 3", _summary);
            // A distribution per customer.
            Assert.Equal(new[] { "Alpha Metering 2", "Beta Metering 1" }, Run(Report(ReportType.KeyDistribPerCustomer, "3")));
            // This chart has two columns, so its names take indexes 0 and 1 before the rows.
            Assert.Equal(new[] { "CustomerName", "NumberOfKeys", "Alpha Metering 2", "Beta Metering 1" }, _chart);
            // The orders burnt on a key, sorted by ID from the highest: its second page of one row.
            _paging.PageSize = 1;
            _paging.StartRow = 2;
            _paging.OrderBy = "OrderID";
            _paging.IsDescending = 1;
            Bss.Order alpha = _globex.Orders[0];
            Assert.Equal(new[] { alpha.ID + " " + alpha.Reference + " HASP HL Complete Alpha Metering " + date },
                Run(Report(ReportType.OrdersInfoHaspID, _globex.KeyIDs[0].ToString())));
            Assert.Null(_chart);
            // TotalRows is 2 for the key's two orders, and CurrentPage is 2 because the page size
            // is 1 and the start row is 2.
            Assert.Equal("2 2", _paging.TotalRows + " " + _paging.CurrentPage);
            // The orders of a distribution channel's products.
            _paging = new PagingData();
            // Expects one row per fixture order, in fixture order, each with its customer's name,
            // today's date and the product name as the server reports it.
            Assert.Equal(_globex.Orders.Select(o => o.ID + " " + o.Reference + " " + _globex.Customers.Single(c => c.ID == o.CustomerID).Name
                + " " + date + " Globex Meter"), Run(Report(ReportType.OrdersByChannel, _today, _today, _globex.Channel.ID.ToString())));

            // A range in 2000 has no keys and gives an empty table, not null.
            Assert.Empty(Run(Report(ReportType.KeysBurntByDate, "2000-01-01", "2000-12-31", "3")));
            // A start date after the end date is rejected, and the table comes back null.
            Assert.Null(Run(Report(ReportType.KeysBurntByDate, _today, "2000-12-31", "3"), FdbReturnCode.FDB_SERVER_WRONG_INPUT_PARAMETER));
        }

        [Fact]
        public void HASPExportReport()
        {
            List<ReportFormatType> formats = _db.GetReportExportFormatTypes();
            byte[] file;
            IReport report = Report(ReportType.KeyDistribPerCustomer, "3");
            // formats[3] is Csv, and the file's lines end in CRLF.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPExportReport(report, formats[3], out file));
            Assert.Equal("CustomerName,NumberOfKeys\r\nAlpha Metering,2\r\nBeta Metering,1\r\n", Encoding.UTF8.GetString(file));

            // formats[1] is Pdf, which this report does not support; on failure the out array is
            // empty.
            Assert.Equal(FdbReturnCode.FDB_SERVER_REPORT_NOT_SUPPORTED_FORMAT, _db.HASPExportReport(report, formats[1], out file));
            Assert.Empty(file);
        }

        /// <summary>
        /// A daily CSV of the keys per Globex customer, for the seed's user sales and Pat O'Brien.
        /// </summary>
        private IScheduledReport NewScheduledReport()
        {
            List<IVendor> vendors;
            List<IUser> users;
            // Neither result is checked. vendors[2] is taken by position, and Scheduled later
            // looks for the schedule among vendor 3's.
            _db.HaspGetVendors(out vendors);
            _db.HaspGetAllUsers(out users);
            IScheduledReport scheduled = _db.HASPGetNewScheduledReport(Report(ReportType.KeyDistribPerCustomer, "3"), vendors[2]);
            // Schedule is plain text; the weekly test sets "Monday 07:30".
            scheduled.Schedule = "08:00";
            scheduled.SchedulingType = SchedulingType.Daily;
            scheduled.TimeZoneId = 2;
            scheduled.ExportFileType = _db.GetReportExportFormatTypes()[3];
            // The seed user "sales" is the internal recipient, whose address the run-now test
            // reads mail for.
            scheduled.Recipients.Add(users.Single(u => u.UserName == "sales"));
            scheduled.ExternalRecipients.Add(new UserMailData("Pat O'Brien", "pat@example.com"));
            // Insertion fills in the ID that the tests read back, which must be positive.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPInsertScheduledReport(scheduled));
            return scheduled;
        }

        /// <summary>
        /// The scheduled report of Globex Tools with this ID as the list has it, with its data.
        /// </summary>
        private string Scheduled(int id)
        {
            List<IScheduledReport> list;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPGetScheduledReports(3, out list));
            IScheduledReport s = list.SingleOrDefault(r => r.ID == id);
            if (s == null)
            {
                return null;
            }
            // The list view gives type, schedule, scheduling type, time zone, suspended flag and
            // last execution. LastExecution is empty until the report runs, hence "False ;" in the
            // expected strings.
            string listed = string.Join(" ", s.Report.Type, s.Schedule, s.SchedulingType, s.TimeZoneId, s.Suspended, s.LastExecution);
            // Loads the rest into the same object: inputs, export type and recipients. The second
            // part then repeats schedule and suspended as the loaded data has them.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPGetScheduledReportData(s));
            return listed + "; " + string.Join(" ", s.Report.Inputs[InputName.VendorID], s.ExportFileType.Type, s.Schedule, s.Suspended) + "; "
                + string.Join(", ", s.Recipients.Select(u => u.UserName).Concat(s.ExternalRecipients.Select(u => u.UserName + " " + u.Mail)));
        }

        [Fact]
        public void HASPInsertScheduledReport()
        {
            IScheduledReport scheduled = NewScheduledReport();
            Assert.True(scheduled.ID > 0);
            // Expected parts: the list view; then vendor input 3, Csv, schedule and flag; then
            // recipient user names, with the external recipient followed by its mail.
            Assert.Equal("KeyDistribPerCustomer 08:00 Daily 2 False ; 3 Csv 08:00 False; sales, Pat O'Brien pat@example.com", Scheduled(scheduled.ID));
        }

        [Fact]
        public void HASPUpdateScheduledReport()
        {
            IScheduledReport scheduled = NewScheduledReport();
            // Changes the schedule to weekly and drops the external recipient; the read-back below
            // shows both persisted.
            scheduled.Schedule = "Monday 07:30";
            scheduled.SchedulingType = SchedulingType.Weekly;
            scheduled.ExternalRecipients.Clear();
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPUpdateScheduledReport(scheduled));
            Assert.Equal("KeyDistribPerCustomer Monday 07:30 Weekly 2 False ; 3 Csv Monday 07:30 False; sales", Scheduled(scheduled.ID));

            // Suspending and reactivating also set Suspended on the object passed in, which the
            // asserts check.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPSuspendScheduledReport(scheduled));
            Assert.True(scheduled.Suspended);
            Assert.EndsWith("Weekly 2 True ; 3 Csv Monday 07:30 True; sales", Scheduled(scheduled.ID));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPReactivateScheduledReport(scheduled));
            Assert.False(scheduled.Suspended);
            Assert.EndsWith("Weekly 2 False ; 3 Csv Monday 07:30 False; sales", Scheduled(scheduled.ID));

            // Only a suspended report is reactivated, and only a saved one is updated.
            Assert.Equal(FdbReturnCode.FDB_GENERAL_ERROR, _db.HASPReactivateScheduledReport(scheduled));
            // A new schedule with a null vendor that is never inserted.
            IScheduledReport unsaved = _db.HASPGetNewScheduledReport(Report(ReportType.KeyDistribPerCustomer, "3"), null);
            Assert.Equal(FdbReturnCode.FDB_GENERAL_ERROR, _db.HASPUpdateScheduledReport(unsaved));
        }

        [Fact]
        public void HASPDeleteScheduledReport()
        {
            IScheduledReport scheduled = NewScheduledReport();
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPDeleteScheduledReport(scheduled.ID));
            // Once deleted, the schedule is no longer listed, so Scheduled returns null.
            Assert.Null(Scheduled(scheduled.ID));
            // Deleting again, or loading the data of the deleted schedule, reports it as missing.
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, _db.HASPDeleteScheduledReport(scheduled.ID));
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, _db.HASPGetScheduledReportData(scheduled));
        }
    
        [Fact]
        public void HASPRunScheduledReportNow()
        {
            // Called before the run; the sent mail is then read back through Mail.To and
            // Mail.Header.
            Mail.UseReceiver(_db);
            IScheduledReport scheduled = NewScheduledReport();
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HASPRunScheduledReportNow(scheduled.ID));
            // Single fails the test unless exactly one mail to this user has the subject carrying
            // this schedule's ID and the report title.
            string mail = Mail.To("sales@example.com")
                .Single(m => Mail.Header(m, "Subject") == "Scheduled report " + scheduled.ID + ": Keys per customer");
            // Both the user and the external recipient appear in one To header.
            Assert.Equal("sales@example.com, pat@example.com", Mail.Header(mail, "To"));
            Assert.Contains("filename=\"Keys per customer.csv\"", mail);
            // Line ends are normalised first, since the export test showed the CSV with CRLF.
            Assert.Contains("CustomerName,NumberOfKeys\nAlpha Metering,2\nBeta Metering,1\n", mail.Replace("\r\n", "\n"));
            // After the run, LastExecution starts with today's date.
            Assert.StartsWith("KeyDistribPerCustomer 08:00 Daily 2 False " + _today + " ", Scheduled(scheduled.ID));

            // A negative ID is reported as not in the database.
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, _db.HASPRunScheduledReportNow(-5));
        }
    }
}
