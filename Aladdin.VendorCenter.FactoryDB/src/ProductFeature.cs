/*
 * Ties one Feature to a product. The feature's ID and vendor ID are copied once in the constructor
 * and cannot change afterwards. The product ID, licence, excludability, free-parameter state and
 * order action stay settable. Product keeps these objects in its feature list and queues them in
 * its add, update and delete actions.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
	#region class ProductFeature implementation

	public class ProductFeature
	{
		#region Private members:

		/// <summary>
		/// Set only when the constructor gets a non-null feature. Product's searches that read
		/// Feature.Identifier throw when it is null.
		/// </summary>
		private readonly Feature _feature;
		private readonly int _featureID = -1;
		private FreeParam _freeParam;
		private bool _isExcludable;
		private string _license = string.Empty;
		private ActionObject _orderAction;
		private int _productID = -1;
		private readonly int _vendorID = -1;
		#endregion

		#region Public properties:

		public int FeatureID { get { return _featureID; } }
		public int VendorID { get { return _vendorID; } }
		/// <summary>
		/// Product.AddProductFeatureAction overwrites this with the product ID from an earlier
		/// queued action for the same feature.
		/// </summary>
		public int ProductID { get { return _productID; } set { _productID = value; } }
		public bool IsExcludable { get { return _isExcludable; } set { _isExcludable = value; } }
		public string License { get { return _license; } set { _license = value; } }
		public Feature Feature { get { return _feature; } }
		/// <summary>
		/// Product.VerifyFreeParams reads this lower-case property, and any value other than
		/// FreeParam.NONE counts as free parameters.
		/// </summary>
		public FreeParam freeParams { get { return _freeParam; } set { _freeParam = value; } }
		public ActionObject OrderAction { get { return _orderAction; } set { _orderAction = value; } }
		#endregion		
		
		public ProductFeature(Feature inFeature)
		{
			if (inFeature != null)
			{
				_feature = inFeature;
				// With a null feature the IDs keep -1 and Feature stays null.
				_featureID = _feature.ID;
				_vendorID = _feature.VendorID;
			}
		}
	}

	#endregion
}
