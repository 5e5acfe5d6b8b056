namespace Aladdin.VendorCenter.FactoryDB {
    #region using

    using System;
    using System.Collections.Generic;

    #endregion

    /// <summary>
    /// This class holds the definition of a report
    /// implements IReport interface
    /// </summary>
    internal class Report : BaseClass, IReport {
        #region Member variables

        private ReportCategory _category;
        private List<OutputName> _chartColumns;
        private ReportRepresentationType _chartType;
        private Dictionary<InputName, string> _inputs;
        private List<OutputName> _tableColumns;
        private ReportType _type;

        #endregion

        #region Constructor

        /// <summary>
        /// Parameterless constructor
        /// </summary>
        public Report() {
        }

        /// <summary>
        /// Generates empty report of specified type
        ///</summary>
        public Report(ReportType type) {
            // Only the type is set here; Inputs and both column lists stay null until assigned or
            // copied, so FillInput returns false until then.
            _type = type;
        }

        #endregion

        #region IReport Members

        /// <summary>
        /// Type of the report
        /// </summary>
        public ReportType Type {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Category of the report
        /// </summary>
        public ReportCategory Category {
            get { return _category; }
            set { _category = value; }
        }

        /// <summary>
        /// Inputs for the report
        /// Pair inputName - value
        /// </summary>
        public Dictionary<InputName, string> Inputs {
            get { return _inputs; }
            set { _inputs = value; }
        }

        /// <summary>
        /// Columns for report output in the table
        /// </summary>
        public List<OutputName> TableColumns {
            get { return _tableColumns; }
            set { _tableColumns = value; }
        }

        /// <summary>
        /// Columns for report output in the chart
        /// </summary>
        public List<OutputName> ChartColumns {
            get { return _chartColumns; }
            set { _chartColumns = value; }
        }

        /// <summary>
        /// Column name that should be separated value of whole report seria 
        /// into seria of several items
        /// </summary>
        public OutputName MultiplicableColumn {
            get { return _multiplicableColumn; }
            set { _multiplicableColumn = value; }
        }

        private OutputName _multiplicableColumn;

        /// <summary>
        /// Represents how to draw chart
        /// </summary>
        public ReportRepresentationType ChartType {
            get { return _chartType; }
            set { _chartType = value; }
        }

        /// <summary>
        /// Fills input value of the report
        /// </summary>
        /// <param name="key">input item name</param>
        /// <param name="value">input item value</param>
        /// <returns>true if fill operation was successfull. Otherwise returns false</returns>
        public bool FillInput(InputName key, string value) {
            // Only keys already present are updated; a key that is absent, or a null Inputs, gives
            // false and nothing is added. Returning right after the write matters, because
            // advancing the loop after changing the dictionary would throw.
            if (_inputs != null)
                foreach (KeyValuePair<InputName, string> pair in _inputs) {
                    if (pair.Key == key) {
                        _inputs[key] = value;
                        return true;
                    }
                }

            return false;
        }

        /// <summary>
        /// Copies properties from template to the current object
        /// </summary>
        /// <param name="template">report template</param>
        public void CopyProperties(IReport template) {
            // A null template changes nothing. Type and Category are never copied, so the report
            // keeps the type it was created with.
            if (template != null) {
                _chartType = template.ChartType;
                _multiplicableColumn = template.MultiplicableColumn;

                // When a template collection is null, the current one is kept as it is, not
                // cleared.
                if (template.Inputs != null) {
                    // The collections are rebuilt rather than shared, so later FillInput calls or
                    // column edits on this report leave the template's dictionary and lists
                    // untouched. The keys come from a dictionary, so Add never meets a duplicate.
                    _inputs = new Dictionary<InputName, string>();

                    foreach (KeyValuePair<InputName, string> pair in template.Inputs)
                        _inputs.Add(pair.Key, pair.Value);
                }

                if (template.TableColumns != null) {
                    _tableColumns = new List<OutputName>();

                    foreach (OutputName key in template.TableColumns)
                        _tableColumns.Add(key);
                }

                if (template.ChartColumns != null) {
                    _chartColumns = new List<OutputName>();

                    foreach (OutputName key in template.ChartColumns)
                        _chartColumns.Add(key);
                }
            }
        }

        #endregion

        /// <summary>
        /// Returns ReportType that corresponds to specified id
        /// </summary>
        public static ReportType GetReportTypeByID(int id) {
            // Ids are fixed from 1 to 17, and each must stay paired with the same ReportType.
            // Zero, negative or larger ids fall through to ReportType.None rather than throwing.
            switch (id) {
                case 1:
                    return ReportType.ActivationInfoByDate;

                case 2:
                    return ReportType.KeysWithExpiredLicenses;

                case 3:
                    return ReportType.KeysWithLicenseAboutToExpire;

                case 4:
                    return ReportType.AmountOfKeyTypesBurntByDate;

                case 5:
                    return ReportType.KeysBurntByDate;

                case 6:
                    return ReportType.KeyDistribPerCustomer;

                case 7:
                    return ReportType.OrdersPerProductByDate;

                case 8:
                    return ReportType.LicenseTypeDistribByDate;

                case 9:
                    return ReportType.OrderTypeDistribCustomer;

                case 10:
                    return ReportType.ProductTypeDistrib;

                case 11:
                    return ReportType.OrdersInfoHaspID;

                case 12:
                    return ReportType.LicenseInformationPerMasterKey;

                case 13:
                    return ReportType.OrdersActivitiesPerDate;

                case 14:
                    return ReportType.SeatsDistributionPerKey;

                case 15:
                    return ReportType.OrdersByChannel;

                case 16:
                    return ReportType.AssignedProductsPerChannel;

                case 17:
                    return ReportType.ProductDistribPerChannel;
            }

            return ReportType.None;
        }
    }
}
