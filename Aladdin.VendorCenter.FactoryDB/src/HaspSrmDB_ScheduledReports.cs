/*
 * Loads report metadata from FactoryDB responses into the shared lists _reportsProperties,
 * _reportInputTypes, _reportOutputTypes and _reportExportFormatTypes. It then uses those lists to
 * translate between enum names and server parameter names. The public methods list available
 * reports and insert, update, delete, read and list scheduled reports through InvokeCommand on the
 * "HASPAdmin" component. On the way out they pack inputs, export format and recipients into
 * DataSets, and on the way back they unpack them. SaveInputParameters and SaveOutputParameters
 * only update reports already in _reportsProperties, so LoadReportTypes has to run before them.
 * The name lookups return null until LoadReportParametersTypesFromDS has filled the type lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PRILEREN.CCF;

namespace Aladdin.VendorCenter.FactoryDB
{
	/// <summary>
	/// This class includes implementations of HASP SRM specific Factory DB API methods.
	/// </summary>
	public partial class HaspSrmDB
	{

		#region Report metadata
		/// <summary>
		/// For each report type in outputs, finds the first report of that type in
		/// _reportsProperties and stores its outputs in sort-key order, as table or chart columns
		/// depending on reportRepresentationType. A type with no matching report is skipped
		/// silently. For Bar, multipliableColumns must hold at least two entries, because
		/// MultiplyAxisY reads index 0 (key types) and index 1 (activities) unconditionally.
		/// </summary>
		private void SaveOutputParameters(Dictionary<ReportType, SortedDictionary<int, OutputName>> outputs,
											ReportRepresentationType reportRepresentationType,
											params List<ReportOutputType>[] multipliableColumns)
		{
			foreach (KeyValuePair<ReportType, SortedDictionary<int, OutputName>> kvp in outputs)
			{
				ReportType type = kvp.Key;
				SortedDictionary<int, OutputName> reportOutputs = kvp.Value;
				foreach (IReport report in _reportsProperties)
				{
					if (report.Type != type)
						continue;

					// Any other representation type leaves the report unchanged, but the break
					// below still ends the search for that type.
					switch (reportRepresentationType)
					{
						case ReportRepresentationType.Table:
							report.TableColumns = AssembleReportOutputs(reportOutputs);
							break;

						case ReportRepresentationType.Bar:
							report.ChartColumns = AssembleReportOutputs(reportOutputs);
							// Example: chart columns [A, UsableKeyTypesDS] with three key types
							// become [A, k1, k2, k3], UsableKeyTypesDS comes back, and the chart
							// turns BarStacked. With no expansion, None comes back and the chart
							// stays a plain Bar.
							OutputName multiplicableOutputName =
								MultiplyAxisY(report.ChartColumns, multipliableColumns);
							report.ChartType = multiplicableOutputName == OutputName.None
												? ReportRepresentationType.Bar
												: ReportRepresentationType.BarStacked;
							report.MultiplicableColumn = multiplicableOutputName;
							break;

						case ReportRepresentationType.Pie:
							report.ChartColumns = AssembleReportOutputs(reportOutputs);
							report.ChartType = ReportRepresentationType.Pie;
							break;
					}
					// Only the first report of the matching type is updated; any later report with
					// the same type keeps its old columns.
					break;
				}
			}
		}

		/// <summary>
		/// Returns which placeholder column was expanded, or None. If both calls report an
		/// expansion, UsableKeyTypesDS is returned.
		/// </summary>
		private static OutputName MultiplyAxisY(IList<OutputName> chartColumns,
													params List<ReportOutputType>[] multipliableColumns)
		{
			// Both calls always run, so the activities check sees the list as already changed by
			// the key types call.
			bool isKeyTypesMultiplied = MultiplyAxisY(chartColumns,
												OutputName.UsableKeyTypesDS,
												multipliableColumns[0]);
			bool isActivitiesMultiplied = MultiplyAxisY(chartColumns,
												OutputName.ActivitiesDS,
												multipliableColumns[1]);

			if (isKeyTypesMultiplied)
				return OutputName.UsableKeyTypesDS;
			if (isActivitiesMultiplied)
				return OutputName.ActivitiesDS;
			return OutputName.None;
		}

		/// <summary>
		/// Expands the list in place only when it has exactly two columns, the second is the
		/// placeholder multipliableOutputName, and the replacement list is non-empty. The
		/// placeholder is removed and each entry's OutputName is appended in list order, so the
		/// first column stays first. Example: [A, ActivitiesDS] with activities [a1, a2] becomes
		/// [A, a1, a2] and the method returns true. In every other case, including null arguments,
		/// nothing changes.
		/// </summary>
		private static bool MultiplyAxisY(IList<OutputName> chartColumns,
												OutputName multipliableOutputName,
												IList<ReportOutputType> multipliableColumns)
		{
			if (chartColumns != null && chartColumns.Count == 2 &&
				chartColumns[1] == multipliableOutputName &&
				multipliableColumns != null && multipliableColumns.Count > 0)
			{
				chartColumns.RemoveAt(1);
				for (int i = 0; i < multipliableColumns.Count; i++)
				{
					chartColumns.Add(multipliableColumns[i].OutputName);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Copies the values in the order the sorted dictionary's comparer gives its order keys, so
		/// the result follows the order numbers rather than the order the rows arrived in.
		/// </summary>
		private static List<OutputName> AssembleReportOutputs(SortedDictionary<int, OutputName> reportOutputs)
		{
			List<OutputName> outputNames = new List<OutputName>();
			foreach (KeyValuePair<int, OutputName> kvp in reportOutputs)
			{
				outputNames.Add(kvp.Value);
			}
			return outputNames;
		}

		/// <summary>
		/// Reads one row per report type, input parameter and position, groups the rows by report
		/// type, and passes them to SaveInputParameters. A missing or empty DataSet leaves every
		/// report unchanged.
		/// </summary>
		private void LoadReportInputs(Hash response)
		{
			DataSet reportInsDS = response.GetValueDataSet("ReportParameterInputTypesDS");
			if (reportInsDS == null)
				return;

			uint reportInsRows = reportInsDS.Rows();
			if (reportInsRows == 0)
				return;

			Dictionary<ReportType, SortedDictionary<int, InputName>> inputs = new Dictionary<ReportType, SortedDictionary<int, InputName>>(_reportsProperties.Count);
			// Stops at the row count or at the end of data, whichever comes first.
			for (int i = 0; i < reportInsRows && reportInsDS.Eof() == 0; i++)
			{
				ReportType reportType = Report.GetReportTypeByID(PrilerenGetValuePositiveInt("ReportTypeID", reportInsDS));
				InputName inputName = ReportInputType.GetInputNameByID(PrilerenGetValuePositiveInt("ReportParameterID", reportInsDS));
				int order = PrilerenGetValuePositiveInt("ReportInParameterOrder", reportInsDS);
				// Repeated input names and clashing positions are filtered out inside
				// AddInputParameter.
				AddInputParameter(inputs, reportType, inputName, order);
				reportInsDS.MoveNext();
			}
			SaveInputParameters(inputs);
		}

		/// <summary>
		/// Appends one Report per row of ReportTypesDS to _reportsProperties. Existing entries are
		/// not removed first, so every call adds the rows again.
		/// </summary>
		private void LoadReportTypes(Hash response)
		{
			DataSet reportTypesDS = response.GetValueDataSet("ReportTypesDS");
			if (reportTypesDS == null)
				return;

			uint reportTypesRows = reportTypesDS.Rows();
			if (reportTypesRows == 0)
				return;

			for (int i = 0; i < reportTypesRows && reportTypesDS.Eof() == 0; i++)
			{
				// ReportTypeID is read twice: once mapped through GetReportTypeByID for the
				// constructor and once stored as the raw numeric ID.
				Report report = new Report(Report.GetReportTypeByID(PrilerenGetValuePositiveInt("ReportTypeID", reportTypesDS)));
				report.ID = PrilerenGetValuePositiveInt("ReportTypeID", reportTypesDS);
				report.Name = PrilerenGetValueString("Name", reportTypesDS);
				_reportsProperties.Add(report);
				reportTypesDS.MoveNext();
			}
		}

		/// <summary>
		/// Same matching rule as SaveOutputParameters: only the first report of each type gets the
		/// inputs, and types with no report are ignored.
		/// </summary>
		private void SaveInputParameters(Dictionary<ReportType, SortedDictionary<int, InputName>> inputs)
		{
			foreach (KeyValuePair<ReportType, SortedDictionary<int, InputName>> kvp in inputs)
			{
				ReportType type = kvp.Key;
				SortedDictionary<int, InputName> reportInputs = kvp.Value;
				foreach (IReport report in _reportsProperties)
				{
					if (report.Type != type)
						continue;

					report.Inputs = AssembleReportInputs(reportInputs);
					break;
				}
			}
		}

		/// <summary>
		/// Keys follow the order of the sorted input, and every value starts as null until a caller
		/// fills it, for example ExtractScheduledReportParametersFromDS. Dictionary.Add does not
		/// meet duplicate names here, because AddInputParameter keeps each name unique per report
		/// type.
		/// </summary>
		private static Dictionary<InputName, string> AssembleReportInputs(SortedDictionary<int, InputName> reportInputs)
		{
			Dictionary<InputName, string> inputNames = new Dictionary<InputName, string>();
			foreach (KeyValuePair<int, InputName> kvp in reportInputs)
			{
				inputNames.Add(kvp.Value, null);
			}
			return inputNames;
		}

		/// <summary>
		/// Adds inputName at position order to the report type's sorted dictionary, creating that
		/// dictionary on first use. A name already present for the type is ignored. A new name at a
		/// position already taken is dropped, because SortedDictionary.Add throws ArgumentException
		/// for a key the comparer sees as equal, and that exception is caught. Example: (Report A,
		/// StartDate, 1) followed by (Report A, EndDate, 1) keeps only StartDate.
		/// </summary>
		private static void AddInputParameter(
					IDictionary<ReportType, SortedDictionary<int, InputName>> inputs,
					ReportType reportType, InputName inputName, int order)
		{
			if (inputs.ContainsKey(reportType))
			{
				SortedDictionary<int, InputName> reportInputs = inputs[reportType];
				if (!reportInputs.ContainsValue(inputName))
				{
					try
					{
						reportInputs.Add(order, inputName);
					}
					catch (ArgumentException)
					{
						return;
					}
				}
			}
			else
			{
				SortedDictionary<int, InputName> reportInputs = new SortedDictionary<int, InputName>(
				new IntComparer());
				reportInputs.Add(order, inputName);
				inputs.Add(reportType, reportInputs);
			}
		}

		/// <summary>
		/// Follows the same rules as AddInputParameter, applied to output names: a repeated name is
		/// ignored and a clashing position is dropped.
		/// </summary>
		private static void AddOutputParameter(IDictionary<ReportType, SortedDictionary<int, OutputName>> outputs,
			ReportType reportType, OutputName outputName, int order)
		{
			if (outputs.ContainsKey(reportType))
			{
				SortedDictionary<int, OutputName> reportOutputs = outputs[reportType];
				if (!reportOutputs.ContainsValue(outputName))
				{
					try
					{
						reportOutputs.Add(order, outputName);
					}
					catch (ArgumentException)
					{
						return;
					}
				}
			}
			else
			{
				SortedDictionary<int, OutputName> reportOutputs = new SortedDictionary<int, OutputName>(
				new IntComparer());
				reportOutputs.Add(order, outputName);
				outputs.Add(reportType, reportOutputs);
			}
		}

		/// <summary>
		/// Comparison delegate for List.Sort that orders output types by ascending ID.
		/// </summary>
		private static int CompareReportOutputType(ReportOutputType x, ReportOutputType y)
		{
			return x.ID.CompareTo(y.ID);
		}

		/// <summary>
		/// Builds one output type per entry of the column hash. The entry's key becomes Name, and
		/// its integer value is the key type ID. The stored ID is shifted by 1000 and the list is
		/// sorted by it; for example, key type 7 is stored as 1007. Returns null, not an empty
		/// list, when the DataSet is null or has no columns.
		/// </summary>
		private static List<ReportOutputType> LoadUsableKeyTypesFromDS(DataSet keyTypesDS)
		{
			List<ReportOutputType> reportOutputs = null;
			if (keyTypesDS != null)
			{
				Hash keyTypesCols = keyTypesDS.FetchCols();
				uint keyTypesCount = keyTypesDS.Cols();
				if (keyTypesCount > 0)
				{
					reportOutputs = new List<ReportOutputType>((int)keyTypesCount);
					for (int i = 0; i < keyTypesCount; i++)
					{
						string keyName = keyTypesCols.GetKey((uint)i);
						int keyID = keyTypesCols.GetValueInt(keyName);
						ReportOutputType reportOutput = new ReportOutputType();
						reportOutput.Name = keyName;
						// Only the stored ID carries the offset; GetKeyTypeColumnNameByID is given
						// the unshifted keyID.
						reportOutput.ID = keyID + 1000;
						reportOutput.OutputName = ReportOutputType.GetKeyTypeColumnNameByID(keyID);
						reportOutputs.Add(reportOutput);
					}
					reportOutputs.Sort(CompareReportOutputType);
				}
			}
			return reportOutputs;
		}

		/// <summary>
		/// Works like LoadUsableKeyTypesFromDS, but shifts by 2000 and maps names through
		/// GetActivitiesColumnNameByID. For example, activity 3 is stored as 2003. Returns null
		/// when there is nothing to read.
		/// </summary>
		private static List<ReportOutputType> LoadActivitiesFromDS(DataSet activitiesDS)
		{
			List<ReportOutputType> reportOutputs = null;
			if (activitiesDS != null)
			{
				Hash activityCols = activitiesDS.FetchCols();
				uint activityCount = activitiesDS.Cols();
				if (activityCount > 0)
				{
					reportOutputs = new List<ReportOutputType>((int)activityCount);
					for (int i = 0; i < activityCount; i++)
					{
						string activityName = activityCols.GetKey((uint)i);
						int activityID = activityCols.GetValueInt(activityName);
						ReportOutputType reportOutput = new ReportOutputType();
						reportOutput.Name = activityName;
						reportOutput.ID = activityID + 2000;
						reportOutput.OutputName = ReportOutputType.GetActivitiesColumnNameByID(activityID);
						reportOutputs.Add(reportOutput);
					}
					reportOutputs.Sort(CompareReportOutputType);
				}
			}
			return reportOutputs;
		}

		/// <summary>
		/// Classifies each row by its ReportParameterID. An ID that maps to an InputName goes into
		/// _reportInputTypes, and one that maps to an OutputName goes into _reportOutputTypes. A
		/// row can land in both lists or in neither. After the rows, each list in additionalColumns
		/// is appended to _reportOutputTypes so GetReportOutputTypeByOutputName can resolve those
		/// columns too. Nothing is appended when the DataSet is null or has no rows, and that
		/// includes the additional columns.
		/// </summary>
		private void LoadReportParametersTypesFromDS(DataSet reportParameterTypesDS,
														params List<ReportOutputType>[] additionalColumns)
		{
			if (reportParameterTypesDS != null)
			{
				uint reportParameterTypesCount = reportParameterTypesDS.Rows();
				if (reportParameterTypesCount > 0)
				{
					for (int i = 0; i < reportParameterTypesCount && reportParameterTypesDS.Eof() == 0; i++)
					{
						int reportParameterId = reportParameterTypesDS.GetValueInt("ReportParameterID");
						string reportParameterName = PrilerenGetValueString("ReportParameterName", reportParameterTypesDS);
						bool isInputType = ReportInputType.GetInputNameByID(reportParameterId) != InputName.None;
						bool isOutputType = ReportOutputType.GetColumnNameByID(reportParameterId) != OutputName.None;
						if (isInputType)
						{
							ReportInputType reportInput = new ReportInputType();
							reportInput.ID = reportParameterId;
							reportInput.Name = reportParameterName;
							reportInput.InputName = ReportInputType.GetInputNameByID(reportParameterId);
							_reportInputTypes.Add(reportInput);
						}
						if (isOutputType)
						{
							ReportOutputType reportOutput = new ReportOutputType();
							reportOutput.ID = reportParameterId;
							reportOutput.Name = reportParameterName;
							reportOutput.OutputName = ReportOutputType.GetColumnNameByID(reportParameterId);
							_reportOutputTypes.Add(reportOutput);
						}
						reportParameterTypesDS.MoveNext();
					}
					// Runs only after at least one row was present, and appends the entries again
					// on every call.
					foreach (List<ReportOutputType> list in additionalColumns)
					{
						_reportOutputTypes.AddRange(list.ToArray());
					}
				}
			}
		}

		/// <summary>
		/// Linear search where the first match wins. Returns the server-side parameter name for an
		/// output, or null when nothing matches or the list is null.
		/// </summary>
		private string GetReportOutputTypeByOutputName(OutputName columnName)
		{
			if (_reportOutputTypes != null)
			{
				foreach (ReportOutputType columnType in _reportOutputTypes)
				{
					if (columnType.OutputName == columnName)
					{
						return columnType.Name;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Linear search over _reportInputTypes where the first match wins. Returns null when
		/// nothing matches or the list is null.
		/// </summary>
		private string GetReportInputTypeByColumnName(InputName inputName)
		{
			if (_reportInputTypes != null)
			{
				foreach (ReportInputType inputType in _reportInputTypes)
				{
					if (inputType.InputName == inputName)
					{
						return inputType.Name;
					}
				}
			}
			return null;
		}
		#endregion Report metadata

		#region Reports
		/// <summary>
		/// Builds a two-column Name/Value DataSet from the report inputs. StartDate and EndDate are
		/// always left out, as are inputs whose value is null or empty. Two fixed rows follow:
		/// Caller with "2", and FileFormat with the export format's ID. When inReportInputs is
		/// null, the out value stays null and no parameters are built at all.
		/// </summary>
		private void CreateScheduledReportParametersDS(
						Dictionary<InputName,string> inReportInputs,
						BaseClass exportFileType,
						out DataSet outReportParams)
		{
			// values alternates Name then Value, matching the two column indexes 0 and 1 added to
			// cols.
			ArrayList values = new ArrayList();
			Hash cols = new Hash();
			outReportParams = null;
			//Add input parameters
			if (inReportInputs != null)
			{
				cols.Add("Name", 0u);
				cols.Add("Value", 1u);
				foreach (InputName inputName in inReportInputs.Keys)
				{
					string inputValue;
					if (inputName != InputName.StartDate && inputName != InputName.EndDate &&
						inReportInputs.TryGetValue(inputName, out inputValue) && !String.IsNullOrEmpty(inputValue))
					{
						values.Add(GetReportInputTypeByColumnName(inputName));
						values.Add(inputValue);
					}
				}
				values.Add("Caller");
				values.Add("2");
				values.Add("FileFormat");
				// This numeric ID is the one GetReportExportFormatTypeById matches when the
				// parameters are read back.
				values.Add(exportFileType.ID.ToString());

				outReportParams = new DataSet(cols, values);
			}
		}

		/// <summary>
		/// Builds a single-column AccountID DataSet with one row per user. Null input gives a null
		/// result. An empty sequence gives a DataSet with zero rows, which the insert and update
		/// methods check through Rows().
		/// </summary>
		private static void CreateScheduledReportRecipientDS(IEnumerable<IUser> inRecipients, out DataSet outReportRecipients)
		{
			ArrayList values = new ArrayList();
			Hash cols = new Hash();
			outReportRecipients = null;
			//Add input parameters
			if (inRecipients != null)
			{
				cols.Add("AccountID", 0u);
				foreach (IUser user in inRecipients)
				{
					values.Add(user.AccountID.ToString());
				}
				outReportRecipients = new DataSet(cols, values);
			}
		}

		/// <summary>
		/// Builds a Name/Email DataSet with one row per external recipient. Null input gives a null
		/// result.
		/// </summary>
		private static void CreateScheduledReportExternalRecipientDS(IEnumerable<UserMailData> inExternalRecipients, out DataSet outReportExternalRecipients)
		{
			ArrayList values = new ArrayList();
			Hash cols = new Hash();
			outReportExternalRecipients = null;
			//Add external recipients
			if (inExternalRecipients != null)
			{
				cols.Add("Name", 0u);
				cols.Add("Email", 1u);
				string username;
				foreach (UserMailData outsideUser in inExternalRecipients)
				{
					username = outsideUser.UserName;
					// Apostrophes in external recipient names are stored as the text "&quot;".
					// ExtractScheduledReportExternalRecipientFromDS reverses this, so both places
					// must use the same pair of strings.
					username = username.Replace("'", "&quot;");
					values.Add(username);
					values.Add(outsideUser.Mail);
				}
				outReportExternalRecipients = new DataSet(cols, values);
			}
		}

		/// <summary>
		/// Always produces a list, which is empty when the DataSet is null or has no rows. Each
		/// AccountID is resolved against _users through GetUserByUserID. An ID with no loaded user
		/// adds a null entry, so the list keeps exactly one entry per row.
		/// </summary>
		private void ExtractScheduledReportRecipientFromDS(DataSet inReportRecipientsDS, out List<IUser> recipients)
		{
			recipients = new List<IUser>();
			if (inReportRecipientsDS != null)
			{
				uint recipientsCount = inReportRecipientsDS.Rows();
				if (recipientsCount > 0)
				{
					for (int i = 0; i < recipientsCount; i++)
					{
						int userID = inReportRecipientsDS.GetValueInt("AccountID");
						IUser recipient = GetUserByUserID(userID);
						recipients.Add(recipient);
						inReportRecipientsDS.MoveNext();
					}
				}
			}
		}

		/// <summary>
		/// Always produces a list, which is empty when the DataSet is null or has no rows. Each row
		/// becomes one UserMailData holding the decoded name and the address.
		/// </summary>
		private static void ExtractScheduledReportExternalRecipientFromDS(DataSet inReportExternalRecipientsDS, out List<UserMailData> externalRecipients)
		{
			externalRecipients = new List<UserMailData>();
			if (inReportExternalRecipientsDS != null)
			{
				uint exRecipientsCount = inReportExternalRecipientsDS.Rows();
				if (exRecipientsCount > 0)
				{
					for (int i = 0; i < exRecipientsCount; i++)
					{
						string name = inReportExternalRecipientsDS.GetValueString("Name");
						// This undoes the apostrophe replacement made when the recipients were
						// written. A name whose text really contains "&quot;" also comes back with
						// an apostrophe.
						name = name.Replace("&quot;", "'");
						string mail = inReportExternalRecipientsDS.GetValueString("Email");
						UserMailData externalRecipient = new UserMailData(name, mail);
						externalRecipients.Add(externalRecipient);
						inReportExternalRecipientsDS.MoveNext();
					}
				}
			}
		}

		/// <summary>
		/// Linear search of _users that skips null entries. Returns the first user with the given
		/// AccountID, or null.
		/// </summary>
		private IUser GetUserByUserID(int id)
		{
			if (_users != null)
			{
				foreach (IUser user in _users)
				{
					if (user != null && user.AccountID == id)
					{
						return user;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Reads ID/Value rows and maps each ID through _reportInputTypes to an InputName. Ordinary
		/// inputs are written into reportInputs, overwriting or adding keys. A FileFormat row
		/// becomes a ReportFormatType, and Caller rows are dropped. An ID that matches no input
		/// type maps to InputName.None and is stored under that key. exportFileType stays null when
		/// no FileFormat row is present or its value is unknown.
		/// </summary>
		private void ExtractScheduledReportParametersFromDS(DataSet inReportParamsDS,
			IDictionary<InputName, string> reportInputs, out ReportFormatType exportFileType)
		{
			exportFileType = null;
			if (inReportParamsDS != null)
			{
				uint reportInputParamsRows = inReportParamsDS.Rows();
				if (reportInputParamsRows > 0)
				{
					for (uint i = 0; i < reportInputParamsRows; i++)
					{
						string parameterID = inReportParamsDS.GetValueString("ID");
						InputName inputName = GetReportInParameter(parameterID);
						string parameterValue = inReportParamsDS.GetValueString("Value");
						if (inputName != InputName.Caller && inputName != InputName.FileFormat)
						{
							reportInputs[inputName] = parameterValue;
						}
						else if (inputName == InputName.FileFormat)
						{
							exportFileType = GetReportExportFormatTypeById(parameterValue);
						}
						inReportParamsDS.MoveNext();
					}
				}
			}
		}

		/// <summary>
		/// Parses the text as an int and returns the registered format with that ID. For example,
		/// "3" returns the Pdf entry from LoadReportExportFormatTypes. Returns null for non-numeric
		/// text, an unknown ID, or an unloaded list.
		/// </summary>
		private ReportFormatType GetReportExportFormatTypeById(string value)
		{
			int id;
			if( int.TryParse(value, out id) && _reportExportFormatTypes != null)
			{
				foreach (ReportFormatType type in _reportExportFormatTypes)
				{
					if (type.ID == id)
					{
						return type;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns InputName.None for non-numeric text, an ID that matches no input type, or a null
		/// _reportInputTypes.
		/// </summary>
		private InputName GetReportInParameter(string parameterIDStr)
		{
			int parameterID;
			bool isValidID = int.TryParse(parameterIDStr, out parameterID);
			if (_reportInputTypes != null)
			{
				if (isValidID)
				{
					foreach (ReportInputType inputType in _reportInputTypes)
					{
						if (inputType.ID == parameterID)
						{
							return inputType.InputName;
						}
					}
				}
			}
			return InputName.None;
		}

		/// <summary>
		/// Fills data with one list per requested column, each holding that column's value for
		/// every row of table, in row order. The first row creates the lists with data.Add, so data
		/// must not already contain any requested column and columns must not repeat, or
		/// ArgumentException is thrown. A column whose server name cannot be resolved still gets a
		/// list, but the list stays empty. With zero rows, a Table maps each column to null, while
		/// other representations add no entries.
		/// </summary>
		private void GetReportData(
			IEnumerable<OutputName> columns, IDictionary<OutputName, List<string>> data,
			DataSet table, ReportRepresentationType reportRepresentationType)
		{
			if (columns != null && data != null && table != null)
			{
				uint rowCount = table.Rows();
				if (rowCount > 0)
				{
					foreach (OutputName o in columns)
					{
						// Create list of values for current table column
						List<string> outputList = new List<string>();
						string outputName = GetReportOutputTypeByOutputName(o);
						if (!string.IsNullOrEmpty(outputName))
						{
							// Reads from the table's current row; the method expects the cursor to
							// start on the first row.
							string dataValueString = table.GetValueString(outputName);
							if (o == OutputName.CreationDate || o == OutputName.ActivationDate ||
								o == OutputName.ActivityDate)
							{
								// Tables get the full date and time, charts only the short date.
								// Text that does not parse keeps its original value, because
								// ReformatCreationDate returns an empty string on failure.
								string reformattedDateString = ReformatCreationDate(dataValueString,
									reportRepresentationType == ReportRepresentationType.Table);
								if (reformattedDateString != string.Empty)
								{
									dataValueString = reformattedDateString;
								}
							}
							outputList.Add(dataValueString);
						}
						data.Add(o, outputList);
					}
					// Steps past the first row here, which is why the loop below starts at 1 and
					// stops at the row count or end of data.
					table.MoveNext();
					for (int i = 1; i < rowCount && table.Eof() == 0; i++)
					{
						foreach (OutputName o in columns)
						{
							// Append values to list
							List<string> output;
							// Only columns that received a list on the first row are appended to.
							if (data.TryGetValue(o, out output))
							{
								string outputName = GetReportOutputTypeByOutputName(o);
								if (!string.IsNullOrEmpty(outputName))
								{
									string dataValueString = table.GetValueString(outputName);
									if (o == OutputName.CreationDate ||
										o == OutputName.ActivationDate ||
										o == OutputName.ActivityDate)
									{
										string reformattedDateString = ReformatCreationDate(dataValueString,
													reportRepresentationType == ReportRepresentationType.Table);
										if (reformattedDateString != string.Empty)
										{
											dataValueString = reformattedDateString;
										}
									}
									output.Add(dataValueString);
								}
							}
						}
						table.MoveNext();
					}
				}
				else if (reportRepresentationType == ReportRepresentationType.Table)
				{
					// These columns map to null rather than to empty lists, so readers of data
					// must check for null.
					foreach (OutputName outputName in columns)
					{
						data.Add(outputName, null);
					}
				}
			}
		}

		/// <summary>
		/// Parses with DateTime.TryParse under the current culture. On success it formats with
		/// DateTime.ToString() when isLongDate is true, or with ToShortDateString() otherwise. On
		/// failure it returns string.Empty, which callers read as "keep the original text".
		/// </summary>
		private static string ReformatCreationDate(string inCreationDate, bool isLongDate)
		{
			DateTime creationDate;
			string creationDateAndTime = string.Empty;
			if (DateTime.TryParse(inCreationDate, out creationDate))
			{
				creationDateAndTime = isLongDate ? creationDate.ToString() : 
										creationDate.ToShortDateString();
			}
			return creationDateAndTime;
		}

		/// <summary>
		/// Copies each input whose name resolves to a server parameter name and whose value is not
		/// null into request. Inputs still at null are skipped, but empty strings are sent. Caller
		/// is added with "1" only when request, report and its Inputs are all non-null.
		/// </summary>
		private void AddReportInput(Hash request, IReport report)
		{
			if (request != null && report != null && report.Inputs != null)
			{
				foreach (KeyValuePair<InputName, string> pair in report.Inputs)
				{
					InputName inputName = pair.Key;
					string inputValue = pair.Value;
					string reportInputName = GetReportInputTypeByColumnName(inputName);
					if (!string.IsNullOrEmpty(reportInputName) && inputValue != null)
					{
						request.Add(reportInputName, inputValue);
					}
				}
				request.Add("Caller", "1");
			}

		}

		/// <summary>
		/// Adds only the paging fields that are set: StartRow and PageSize when above zero, OrderBy
		/// when non-empty, and IsDesc when zero or more. A negative IsDescending therefore leaves
		/// IsDesc out of the request.
		/// </summary>
		private static void AddReportPagingData(Hash request, PagingData pagingData)
		{
			if (pagingData.StartRow > 0)
			{
				request.Add("StartRow", pagingData.StartRow.ToString());
			}
			if (pagingData.PageSize > 0)
			{
				request.Add("PageSize", pagingData.PageSize.ToString());
			}
			if (!string.IsNullOrEmpty(pagingData.OrderBy))
			{
				request.Add("OrderBy", pagingData.OrderBy);
			}
			if (pagingData.IsDescending >= 0)
			{
				request.Add("IsDesc", pagingData.IsDescending.ToString());
			}
		}

		/// <summary>
		/// Copies TotalRows from the response, reading Int32.MaxValue as 0. When PageSize is
		/// positive, it sets CurrentPage to StartRow divided by PageSize, rounded up. Example:
		/// StartRow 25 and PageSize 10 give 2 with remainder 5, so the page is 3. StartRow 20 gives
		/// exactly 2.
		/// </summary>
		private static void GetReportPagingData(Hash response, ref PagingData data)
		{
			if (response != null)
			{
				int matchingRows = response.GetValueInt("TotalRows");
				data.TotalRows = matchingRows != Int32.MaxValue ? (uint) matchingRows : 0;

				if (data.PageSize > 0)
				{
					uint pageCurrent = data.StartRow / data.PageSize;
					if (data.StartRow % data.PageSize > 0)
						pageCurrent++;
					data.CurrentPage = pageCurrent;
				}
			}
		}

		/// <summary>
		/// Registers the four export formats under fixed numeric IDs. FileFormat carries these IDs
		/// in scheduled report parameters, and GetReportExportFormatTypeById matches on them. The
		/// IDs are not in list order, so lookups go by ID rather than by position. The list is
		/// appended to without being cleared.
		/// </summary>
		private void LoadReportExportFormatTypes()
		{
			ReportFormatType doc = new ReportFormatType(1, ReportExportFileTypes.Doc);
			_reportExportFormatTypes.Add(doc);
			ReportFormatType pdf = new ReportFormatType(3, ReportExportFileTypes.Pdf);
			_reportExportFormatTypes.Add(pdf);
			ReportFormatType xls = new ReportFormatType(5, ReportExportFileTypes.Xls);
			_reportExportFormatTypes.Add(xls);
			ReportFormatType csv = new ReportFormatType(4, ReportExportFileTypes.Csv);
			_reportExportFormatTypes.Add(csv);
		}

		/// <summary>
		/// Gets a list of all available reports. 
		///
		/// Return values: <br/>
		///  <table>
		///	 <tr><td align="left" valign="top"> FDB_SUCCESS									</td>
		///	 <td>This method has carried out successfully									</td></tr>
		///  <tr><td align="left" valign="top"> Validation values							</td>
		///	 <td>Follow the link below to see other possible values							</td></tr>
		///  <tr><td><see cref="FactoryDBAPI.Command{T}(string, T, out Hash)"/>				</td>
		///	 <td/></tr>										
		///  </table>
		/// </summary>
		/// <param name="outAvailableReports">A list of all available reports.</param>
		/// <returns> FDB return code.</returns>
		public FdbReturnCode HASPGetAvailableReportsList(out List<IReport> outAvailableReports)
		{
			// Always hands back a list, which is empty when the command fails or returns no rows;
			// the return code tells the two cases apart.
			List<IReport> availableReports = new List<IReport>();
			Hash reqRepListParams = new Hash();
			Hash respRepListParams;
			FdbReturnCode ret = InvokeCommand("HASPAdmin",
			                                  "HASPAdminGetReportsList",
			                                  reqRepListParams,
			                                  out respRepListParams);
			if (ret == FdbReturnCode.FDB_SUCCESS)
			{
				DataSet availableReportsTypeDS = respRepListParams.GetValueDataSet("ReportTypesDS");
				if (availableReportsTypeDS != null)
				{
					uint reportRowsCount = availableReportsTypeDS.Rows();
					if (reportRowsCount > 0)
					{
						for (int i = 0; i < reportRowsCount && availableReportsTypeDS.Eof() == 0; i++)
						{
							Report report = new Report();
							report.Type = ReportType.None;
							int reportType = PrilerenGetValuePositiveInt("ReportTypeID", availableReportsTypeDS);
							// A value of -1 keeps ReportType.None. Any other value is cast
							// straight to ReportType, unlike LoadReportTypes, which goes through
							// Report.GetReportTypeByID.
							if (reportType != -1)
							{
								report.Type = (ReportType) reportType;
							}
							report.Category = ReportCategory.General;
							// A value of -1 keeps ReportCategory.General.
							int reportCategory = PrilerenGetValuePositiveInt("CategoryTypeID", availableReportsTypeDS);
							if (reportCategory != -1)
							{
								report.Category = (ReportCategory)reportCategory;
							}
							availableReports.Add(report);
							availableReportsTypeDS.MoveNext();
						}
					}
				}
			}
			outAvailableReports = availableReports;
			return ret;
		}

		/// <summary>
		/// Returns a new scheduled report object for the report <paramref name="inReport"/>.
		/// </summary>
		/// <param name="inReport">Report to be scheduled.</param>
		/// <param name="inVendor">Vendor has been logged into FDB .</param>
		/// <returns> New scheduled report instance.</returns>
		public IScheduledReport HASPGetNewScheduledReport(IReport inReport, IVendor inVendor)
		{
			// Wraps inReport in a new ScheduledReport without contacting the server; nothing is
			// stored until HASPInsertScheduledReport is called.
			return new ScheduledReport(inReport);
		}

		/// <summary>
		/// Makes new scheduled report to be processed according to schedule. 
		///
		/// Return values: <br/>
		///  <table>
		///	 <tr><td align="left" valign="top"> FDB_SUCCESS									</td>
		///	 <td>This method has carried out successfully									</td></tr>
		///  <tr><td align="left" valign="top"> Validation values							</td>
		///	 <td>Follow the link below to see other possible values							</td></tr>
		///  <tr><td align="left" valign="top"> FDB_GENERAL_ERROR			 				</td>
		///	 <td>If scheduled report instance is null or has incorrect data					</td></tr>
		///  <tr><td><see cref="FactoryDBAPI.Command{T}(string, T, out Hash)"/>				</td>
		///	 <td/></tr>											
		///  </table>
		/// </summary>
		/// <param name="inScheduledReport">Scheduled report instance.</param>
		/// <returns> FDB return code.</returns>
		public FdbReturnCode HASPInsertScheduledReport(IScheduledReport inScheduledReport)
		{
			// Starts as FDB_GENERAL_ERROR, so a null scheduled report or a null Report returns
			// that code without a server call.
			FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
			Hash reqScheduledParams = new Hash();
			if (inScheduledReport != null && inScheduledReport.Report != null)
			{
				Hash respScheduledParams;
				// The server receives the report as its ReportType value cast to int.
				int reportId = (int)inScheduledReport.Report.Type;
				int isActive = 1;
				if (inScheduledReport.Suspended)
				{
					isActive = 0;
				}
				DataSet inReportParamsDS;
				CreateScheduledReportParametersDS(inScheduledReport.Report.Inputs,
													inScheduledReport.ExportFileType, out inReportParamsDS);

				DataSet inReportRecipientsDS;
				CreateScheduledReportRecipientDS(inScheduledReport.Recipients, out inReportRecipientsDS);

				DataSet inReportExternalRecipientsDS;
				CreateScheduledReportExternalRecipientDS(inScheduledReport.ExternalRecipients,
														out inReportExternalRecipientsDS);
				// A recipient DataSet with zero rows is left out of the insert request entirely.
				if (inReportParamsDS != null)
				{
					reqScheduledParams.Add("ReportParamsDS", inReportParamsDS);
				}
				if (inReportRecipientsDS != null && inReportRecipientsDS.Rows() > 0)
				{
					reqScheduledParams.Add("RecipientsDS", inReportRecipientsDS);
				}
				if (inReportExternalRecipientsDS != null && inReportExternalRecipientsDS.Rows() > 0)
				{
					reqScheduledParams.Add("OutsideRecipientsDS", inReportExternalRecipientsDS);
				}
				reqScheduledParams.Add("ReportID", reportId.ToString());
				reqScheduledParams.Add("Scheduling", inScheduledReport.Schedule);
				reqScheduledParams.Add("Type", ((int) inScheduledReport.SchedulingType).ToString());
				reqScheduledParams.Add("Timezone", inScheduledReport.TimeZoneId.ToString());
				reqScheduledParams.Add("Active", isActive.ToString());
				ret = InvokeCommand("HASPAdmin",
									"HASPAdminInsertScheduledReport",
									reqScheduledParams,
									out respScheduledParams);
				// The new ScheduledReportID from the response is stored only when the object is
				// the concrete ScheduledReport class; other IScheduledReport implementations keep
				// their ID.
				ScheduledReport result = inScheduledReport as ScheduledReport;
				if (result != null)
				{
					result.ID = respScheduledParams.GetValueInt("ScheduledReportID");
				}
			}
			return ret;
		}

		/// <summary>
		/// Updates existing scheduled report. 
		///
		/// Return values: <br/>
		///  <table>
		///	 <tr><td align="left" valign="top"> FDB_SUCCESS									</td>
		///	 <td>This method has carried out successfully									</td></tr>
		///  <tr><td align="left" valign="top"> Validation values							</td>
		///	 <td>Follow the link below to see other possible values							</td></tr>
		///  <tr><td align="left" valign="top"> FDB_GENERAL_ERROR			 				</td>
		///	 <td>If scheduled report instance is null or has incorrect data					</td></tr>
		///  <tr><td><see cref="FactoryDBAPI.Command{T}(string, T, out Hash)"/>				</td>
		///	 <td/></tr>											
		///  </table>
		/// </summary>
		/// <param name="inScheduledReport">Scheduled report instance.</param>
		/// <returns> FDB return code.</returns>
		public FdbReturnCode HASPUpdateScheduledReport(IScheduledReport inScheduledReport)
		{
			// Builds the same request as HASPInsertScheduledReport, plus ScheduledReportID, and
			// sends it to HASPAdminUpdateScheduledReport.
			FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
			Hash reqScheduledParams = new Hash();
			if (inScheduledReport != null && inScheduledReport.Report != null)
			{
				// An ID of -1 gives FDB_GENERAL_ERROR without a server call.
				if (inScheduledReport.ID != -1)
				{
					int scheduledReportId = inScheduledReport.ID;
					int reportId = (int)inScheduledReport.Report.Type;
					int isActive = 1;
					if (inScheduledReport.Suspended)
					{
						isActive = 0;
					}
					DataSet inReportParamsDS;
					CreateScheduledReportParametersDS(inScheduledReport.Report.Inputs,
														inScheduledReport.ExportFileType, out inReportParamsDS);

					DataSet inReportRecipientsDS;
					CreateScheduledReportRecipientDS(inScheduledReport.Recipients, out inReportRecipientsDS);

					DataSet inReportExternalRecipientsDS;
					CreateScheduledReportExternalRecipientDS(inScheduledReport.ExternalRecipients,
															out inReportExternalRecipientsDS);
					if (inReportParamsDS != null)
					{
						reqScheduledParams.Add("ReportParamsDS", inReportParamsDS);
					}
					if (inReportRecipientsDS != null && inReportRecipientsDS.Rows() > 0)
					{
						reqScheduledParams.Add("RecipientsDS", inReportRecipientsDS);
					}
					else
					{
						// When there are no recipients, the flag EmptyRecipientsDS = "1" is sent
						// in place of the DataSet; external recipients use
						// EmptyOutsideRecipientsDS the same way.
						reqScheduledParams.Add("EmptyRecipientsDS", "1");
					}
					if (inReportExternalRecipientsDS != null && inReportExternalRecipientsDS.Rows() > 0)
					{
						reqScheduledParams.Add("OutsideRecipientsDS", inReportExternalRecipientsDS);
					}
					else
					{
						reqScheduledParams.Add("EmptyOutsideRecipientsDS", "1");
					}
					reqScheduledParams.Add("ScheduledReportID", scheduledReportId.ToString());
					reqScheduledParams.Add("ReportID", reportId.ToString());
					reqScheduledParams.Add("Scheduling", inScheduledReport.Schedule);
					reqScheduledParams.Add("Type", ((int)inScheduledReport.SchedulingType).ToString());
					reqScheduledParams.Add("Timezone", inScheduledReport.TimeZoneId.ToString());
					reqScheduledParams.Add("Active", isActive.ToString());
					Hash respScheduledParams;
					ret = InvokeCommand("HASPAdmin",
										"HASPAdminUpdateScheduledReport",
										reqScheduledParams,
										out respScheduledParams);
				}
			}
			return ret;
		}

		/// <summary>
		/// Removes existing scheduled report from FDB.
		///
		/// Return values: <br/>
		///  <table>
		///	 <tr><td align="left" valign="top"> FDB_SUCCESS									</td>
		///	 <td>This method has carried out successfully									</td></tr>
		///  <tr><td align="left" valign="top"> FDB_GENERAL_ERROR			 				</td>
		///	 <td>If scheduled report identifier is not corrent								</td></tr>
		///  <tr><td><see cref="FactoryDBAPI.Command{T}(string, T, out Hash)"/>				</td>
		///	 <td/></tr>														
		///  </table>
		/// </summary>
		/// <param name="inScheduledReportID">Scheduled report identifier.</param>
		/// <returns> FDB return code.</returns>
		public FdbReturnCode HASPDeleteScheduledReport(int inScheduledReportID)
		{
			// Sends the ID with no check of its own; the server's return code is passed through
			// unchanged.
			Hash reqScheduledParams = new Hash();
			reqScheduledParams.Add("ScheduledReportID", inScheduledReportID.ToString());
			Hash respScheduledParams;
			return InvokeCommand("HASPAdmin",
								"HASPAdminDeleteScheduledReport",
								reqScheduledParams,
								out respScheduledParams);
		}

		/// <summary>
		/// Gets data of the specified scheduled report.
		///
		/// Return values: <br/>
		///  <table>
		///	 <tr><td align="left" valign="top"> FDB_SUCCESS									</td>
		///	 <td>This method has carried out successfully									</td></tr>
		///  <tr><td align="left" valign="top"> Validation values							</td>
		///	 <td>Follow the link below to see other possible values							</td></tr>
		///  <tr><td align="left" valign="top"> FDB_GENERAL_ERROR			 				</td>
		///	 <td>If scheduled report instance is null or has incorrect data					</td></tr>
		///  <tr><td><see cref="FactoryDBAPI.Command{T}(string, T, out Hash)"/>				</td>
		///	 <td/></tr>										
		///  </table>
		/// </summary>
		/// <param name="scheduledReport">Scheduled report instance.</param>
		/// <returns> FDB return code.</returns>
		public FdbReturnCode HASPGetScheduledReportData(IScheduledReport scheduledReport)
		{
			// Fills the given scheduledReport in place in two server steps.
			// HASPGetReportProperties runs on its Report first, and only on success does
			// HASPAdminGetScheduledData supply the schedule, the active flag, the parameters and
			// the recipients. A failure in either step returns that step's code and leaves the
			// remaining fields as they were. A null report or an ID of -1 returns
			// FDB_GENERAL_ERROR.
			FdbReturnCode ret = FdbReturnCode.FDB_GENERAL_ERROR;
			Hash reqScheduledParams = new Hash();
			if (scheduledReport != null && scheduledReport.ID != -1)
			{
				//Get report properties
				ret = HASPGetReportProperties(scheduledReport.Report);
				if (ret == FdbReturnCode.FDB_SUCCESS)
				{
					Hash respScheduledParams;
					int scheduledReportId = scheduledReport.ID;
					reqScheduledParams.Add("ScheduledReportID", scheduledReportId.ToString());
					
					ret = InvokeCommand("HASPAdmin", "HASPAdminGetScheduledData",
											reqScheduledParams, out respScheduledParams);
					if (ret == FdbReturnCode.FDB_SUCCESS)
					{
						scheduledReport.ID = respScheduledParams.GetValueInt("ScheduledReportID");
						scheduledReport.Schedule = respScheduledParams.GetValueString("Scheduling");
						scheduledReport.SchedulingType = (SchedulingType)respScheduledParams.GetValueInt("Type");
						scheduledReport.TimeZoneId = respScheduledParams.GetValueInt("Timezone");
						// Active == 0 marks the report suspended; any other value leaves it
						// active.
						scheduledReport.Suspended = false;
						if (respScheduledParams.GetValueInt("Active") == 0)
						{
							scheduledReport.Suspended = true;
						}
						DataSet inReportParamsDS = respScheduledParams.GetValueDataSet("ReportParamsDS");
						DataSet inReportRecipientsDS = respScheduledParams.GetValueDataSet("RecipientsDS");
						DataSet inReportExternalRecipientsDS = respScheduledParams.GetValueDataSet("OutsideRecipientsDS");

						// Extract recipients and report params here
						ReportFormatType outReportExportType;
						// Parameters are merged into the existing Report.Inputs dictionary, so an
						// input with no returned value keeps what it had.
						ExtractScheduledReportParametersFromDS(inReportParamsDS, scheduledReport.Report.Inputs,
																				out outReportExportType);
						scheduledReport.ExportFileType = outReportExportType;

						List<IUser> outReportRecipients;
						// Recipients are resolved against the loaded _users; an unknown AccountID
						// becomes a null entry.
						ExtractScheduledReportRecipientFromDS(inReportRecipientsDS, out outReportRecipients);
						scheduledReport.Recipients = outReportRecipients;

						List<UserMailData> outReportExternalRecipients;
						ExtractScheduledReportExternalRecipientFromDS(inReportExternalRecipientsDS,
																	out outReportExternalRecipients);
						scheduledReport.ExternalRecipients = outReportExternalRecipients;
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Gets a list of scheduled reports of the specified vendor.
		///
		/// Return values: <br/>
		///  <table>
		///	 <tr><td align="left" valign="top"> FDB_SUCCESS									</td>
		///	 <td>This method has carried out successfully									</td></tr>
		///  <tr><td align="left" valign="top"> Validation values							</td>
		///	 <td>Follow the link below to see other possible values							</td></tr>
		///  <tr><td><see cref="FactoryDBAPI.Command{T}(string, T, out Hash)"/>				</td>
		///	 <td/></tr>														
		///  </table>
		/// </summary>
		/// <param name="vendorId">Vendor identifier.</param>
		/// <param name="outScheduledReports">A list of scheduled reports of the specified vendor.</param>
		/// <returns> FDB return code.</returns>
		public FdbReturnCode HASPGetScheduledReports(int vendorId, out List<IScheduledReport> outScheduledReports)
		{
			// Always hands back a list, which is empty on failure or when there are no rows. The
			// caller checks the return code.
			List<IScheduledReport> scheduledReports = new List<IScheduledReport>();
			Hash reqScheduledParams = new Hash();
			reqScheduledParams.Add("VendorID", vendorId.ToString());
			Hash respScheduledReportsParams;
			FdbReturnCode ret = InvokeCommand("HASPAdmin",
											"HASPAdminGetScheduledReportsList",
											reqScheduledParams,
											out respScheduledReportsParams);
			if (ret == FdbReturnCode.FDB_SUCCESS)
			{
				DataSet scheduledReportsDS = respScheduledReportsParams.GetValueDataSet("ScheduledDS");
				if (scheduledReportsDS != null)
				{
					uint scheduledReportsRows = scheduledReportsDS.Rows();
					if (scheduledReportsRows > 0)
					{
						for (int i = 0; i < scheduledReportsRows && scheduledReportsDS.Eof() == 0; i++)
						{
							// Each Report carries only its Type, and -1 keeps ReportType.None.
							// Inputs, export format and recipients are not loaded here;
							// HASPGetScheduledReportData fetches them.
							Report report = new Report();
							int reportID = PrilerenGetValuePositiveInt("ReportID", scheduledReportsDS);
							report.Type = ReportType.None;
							if (reportID != -1)
							{
								report.Type = (ReportType) reportID;
							}
							ScheduledReport scheduledReport = new ScheduledReport(report);
							scheduledReport.ID = PrilerenGetValuePositiveInt("ScheduledReportID", scheduledReportsDS);
							scheduledReport.Schedule = scheduledReportsDS.GetValueString("Scheduling");
							scheduledReport.SchedulingType = (SchedulingType) scheduledReportsDS.GetValueInt("Type");
							// Only Active == 1 counts as active; any other value marks the report
							// suspended.
							scheduledReport.Suspended = !(scheduledReportsDS.GetValueInt("Active") == 1);
							// Kept as the raw string from the server, without date reformatting.
							scheduledReport.LastExecution = scheduledReportsDS.GetValueString("LastRun");
							scheduledReport.TimeZoneId = scheduledReportsDS.GetValueInt("Timezone");
							scheduledReports.Add(scheduledReport);
							scheduledReportsDS.MoveNext();
						}
					}
				}
			}
			outScheduledReports = scheduledReports;
			return ret;
		}
		#endregion Reports
	}
}
