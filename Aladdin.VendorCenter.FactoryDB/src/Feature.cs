/*
 * Holds a feature's settable vendor, version, identifier, status, auto-created flag and product
 * action on top of BaseClass, with defaults in place before any setter runs.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
	#region class Feature

	public class Feature : BaseClass, IFeature
	{
		#region Private members:

		private bool _autoCreated;
		private uint _featureIdentifier;
		private FeatureVersions _featureVersion = FeatureVersions.HASP_SRM;
		// by default HASP SRM
		private StatusType _status = StatusType.READY;
		/// <summary>
		/// Starts at -1 until VendorID is set; the setter accepts any value without checks.
		/// </summary>
		private int _vendorID = -1;
		private ActionObject _productAction;
		#endregion

		#region Public properties:
		public ActionObject ProductAction { get { return _productAction; } set { _productAction = value; } }
		public int VendorID { get { return _vendorID; } set { _vendorID = value; } }
		public FeatureVersions Version { get { return _featureVersion; } set { _featureVersion = value; } }
		public uint Identifier { get { return _featureIdentifier; } set { _featureIdentifier = value; } }
		public StatusType Status { get { return _status; } set { _status = value; } }
		public bool AutoCreated { get { return _autoCreated; } set { _autoCreated = value; } }
		#endregion

	}

	#endregion
}
