/*
 * Holds one key's license figures as a mutable record: vendor identity, batch code, activation,
 * seat, report and provisional counts, three Unlimited flags and a production date. Each value
 * sits behind a plain get/set property with no checks and no links between fields, so callers fill
 * and read it in any order.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
	#region class MasterLicense

	public class MasterLicense : IMasterLicense
	{
		#region Private members:

		/// <summary>
		/// Integer counts start at -1 and strings at empty, so a fresh instance reports these
		/// values until a caller sets them; no range is enforced.
		/// </summary>
		private int _activationDays = -1;
		private int _activationsLeft = -1;
		private string _batchCode = string.Empty;
		private int _daysLeft = -1;
		private string _haspID = string.Empty;
		private string _ip = string.Empty;
		private int _seatsDays = -1;
		private int _seatsLeft = -1;
		private int _seatsLimit = -1;
		private string _vendorDesctiption = string.Empty;
		private int _vendorId = -1;
		/// <summary>
		/// Has no initializer, so it starts at 0, unlike _vendorId, which starts at -1.
		/// </summary>
		private int _vendorIdentifier;
		/// <summary>
		/// Each Unlimited flag starts false and is stored apart from its day count; setting one
		/// never changes the other.
		/// </summary>
		private bool _daysUnlimited;
		private int _reportsDays = -1;
		private bool _reportsUnlimited;
		private int _provisionalDays = -1;
		private bool _provisionalUnlimited;
		private string _productionDate = string.Empty;
		#endregion

		#region Public properties:

		public string Ip { get { return _ip; } set { _ip = value; } }
		public string HaspID { get { return _haspID; } set { _haspID = value; } }
		public int VendorId { get { return _vendorId; } set { _vendorId = value; } }
		public int VendorIdentifier { get { return _vendorIdentifier; } set { _vendorIdentifier = value; } }
		public string BatchCode { get { return _batchCode; } set { _batchCode = value; } }
		public string VendorDesctiption { get { return _vendorDesctiption; } set { _vendorDesctiption = value; } }
		public int ActivationDays { get { return _activationDays; } set { _activationDays = value; } }
		public int SeatsDays { get { return _seatsDays; } set { _seatsDays = value; } }
		public int SeatsLeft { get { return _seatsLeft; } set { _seatsLeft = value; } }
		public int SeatsLimit { get { return _seatsLimit; } set { _seatsLimit = value; } }
		public int ActivationsLeft { get { return _activationsLeft; } set { _activationsLeft = value; } }
		public int DaysLeft { get { return _daysLeft; } set { _daysLeft = value; } }
		public bool DaysUnlimited { get { return _daysUnlimited; } set { _daysUnlimited = value; } }
		public int ReportsDays { get { return _reportsDays; } set { _reportsDays = value; } }
		public bool ReportsUnlimited { get { return _reportsUnlimited; } set { _reportsUnlimited = value; } }
		public int ProvisionalDays { get { return _provisionalDays; } set { _provisionalDays = value; } }
		public bool ProvisionalUnlimited { get { return _provisionalUnlimited; } set { _provisionalUnlimited = value; } }
		/// <summary>
		/// Stored as a string without parsing, so any text is accepted.
		/// </summary>
		public string ProductionDate { get { return _productionDate; } set { _productionDate = value; } }
		#endregion

	}

	#endregion
}
