/*
 * Order keeps an order's products, the license free parameters taken from those products, its
 * excluded features, and three lists of pending "Add", "Update" and "Delete" actions for each of
 * those kinds. AddOrderProduct and RemoveProduct keep the free parameter list in step with the
 * products, then recompute LicenseComplete through VerifyLicenseComplete. The action adders merge
 * a new action with the ones already queued, and AddOrderProductAction relies on the OrderAction
 * that SetDeleteActions stamps on each product. DeleteOrderObjects empties every list. The list
 * properties hand out the live lists, so changes made through them skip the free parameter and
 * license bookkeeping.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Aladdin.VendorCenter.FactoryDB
{
	#region class Order

	public class Order : BaseClass, IOrder
	{
		#region Private members:

		private bool _acknowledge;
		private bool _autoDelivery;
		private bool _editMode;
		private int _keyCount;
		/// <summary>
		/// Set only by VerifyLicenseComplete, so it reads false until the first AddOrderProduct or
		/// RemoveProduct call.
		/// </summary>
		private bool _licenseComplete;
		private int _maxActivations;
		private bool _orderWasFilled;
		private int _priority;
		private OrderType _type;

		private readonly List<ExcludedFeature> _excludedFeatures = new List<ExcludedFeature>();
		/// <summary>
		/// The three action lists hold queued changes, kept apart from the data lists they refer
		/// to.
		/// </summary>
		private readonly List<ActionObject> _excludedFeaturesActions = new List<ActionObject>();
		private readonly List<LicenseFreeParameter> _licenseFreeParameters = new List<LicenseFreeParameter>();
		private readonly List<ActionObject> _licFreeParamActions = new List<ActionObject>();
		private readonly List<ActionObject> _orderProductActions = new List<ActionObject>();
		private readonly List<OrderProduct> _orderProducts = new List<OrderProduct>();

		private string _creationDate = string.Empty;
		/// <summary>
		/// Starts at -1, as does _vendorID, until a caller assigns it.
		/// </summary>
		private int _customerID = -1;
		private string _customerName = string.Empty;
		private string _orderExternalData = string.Empty;
		private string _productionDate = string.Empty;
		/// <summary>
		/// A new order starts as NEW, so CanBeDeleted is true until Status is changed.
		/// </summary>
		private OrderStatusType _status = OrderStatusType.NEW;
		private int _vendorID = -1;
		#endregion

		#region Public properties:
		public bool OrderWasFilled { get { return _orderWasFilled; } set { _orderWasFilled = value; } }
		/// <summary>
		/// Returns the live list, so adding to it directly skips the free parameter extraction and
		/// license check done by AddOrderProduct.
		/// </summary>
		public List<OrderProduct> OrderProducts { get { return _orderProducts; } }
		public List<ActionObject> OrderProductActions { get { return _orderProductActions; } }
		public List<LicenseFreeParameter> LicenseFreeParameters { get { return _licenseFreeParameters; } }
		public List<ActionObject> LicenceFreeParametersActions { get { return _licFreeParamActions; } }
		public List<ActionObject> ExcludedFeaturesActions { get { return _excludedFeaturesActions; } }
		public int CustomerID { get { return _customerID; } set { _customerID = value; } }
		public int KeyCount { get { return _keyCount; } set { _keyCount = value; } }
		public int ProductsCount { get { return _orderProducts.Count; } }
		public int FreeParametersCount { get { return _licenseFreeParameters.Count; } }
		public int ProductActionsCount { get { return _orderProductActions.Count; } }
		public int FreeParameterActionsCount { get { return _licFreeParamActions.Count; } }
		public int VendorID { get { return _vendorID; } set { _vendorID = value; } }
		public int MaxActivations { get { return _maxActivations; } set { _maxActivations = value; } }
		public OrderType Type { get { return _type; } set { _type = value; } }
		public int Priority { get { return _priority; } set { _priority = value; } }
		public string CreationDate { get { return _creationDate; } set { _creationDate = value; } }
		public string ProductionDate { get { return _productionDate; } set { _productionDate = value; } }
		public string CustomerName { get { return _customerName; } set { _customerName = value; } }
		public bool Acknowledge { get { return _acknowledge; } set { _acknowledge = value; } }
		public bool EditMode { get { return _editMode; } set { _editMode = value; } }
		/// <summary>
		/// True only while the status is NEW, and false for every other status.
		/// </summary>
		public bool CanBeDeleted
		{
			get
			{
				var canBeDeleted = true;
				if (_status != OrderStatusType.NEW)
					canBeDeleted = false;
				return canBeDeleted;
			}
		}
		/// <summary>
		/// Read-only, and holds the result of the last VerifyLicenseComplete run, not a value
		/// computed on each read.
		/// </summary>
		public bool LicenseComplete { get { return _licenseComplete; } }
		public bool AutoDelivery { get { return _autoDelivery; } set { _autoDelivery = value; } }
		public string OrderRef { get { return _orderExternalData; } set { _orderExternalData = value; } }
		public OrderStatusType Status { get { return _status; } set { _status = value; } }
		/// <summary>
		/// Builds a new list on each read with every OrderProduct's product, in order, so adding to
		/// the returned list does not change the order.
		/// </summary>
		public List<IProduct> Products
		{
			get
			{
				var products = new List<IProduct>();
				foreach (var product in _orderProducts)
				{
					products.Add(product.product);
				}

				return products;
			}
		}
		public List<ExcludedFeature> ExcludedFeatures { get { return _excludedFeatures; } }
		#endregion


		/// <summary>
		/// Appends without the merge with a pending Delete that AddOrderProductAction does.
		/// </summary>
		public void PutOrderProductAction(ActionObject actionObject)
		{
			_orderProductActions.Add(actionObject);
		}

		#region Confirm License Complete

		private void VerifyLicenseComplete()
		{
			// License Complete is true be default, if Order's OrderProducts have Free params that need to be set by customer this flag would be set to false
			_licenseComplete = true;
			// The flag turns false only when an EMPTY parameter's product comes later in the
			// sequence than another product sharing that feature. Example: an EMPTY parameter on
			// product 7 at sequence 2 and a parameter for the same feature on product 3 at
			// sequence 1 give 2 > 1, so the flag is false. If the sequences are swapped, it stays
			// true. The break leaves only the inner loop, and once the flag is false nothing sets
			// it back to true.
			if (_licenseFreeParameters.Count > 0)
			{
				foreach (var objLicFreeParam in _licenseFreeParameters)
				{
					// we search for the first takes
					if (objLicFreeParam.ParamStatus == FreeParam.EMPTY)
					{
						// now we go over the whole free params list and find all the less priority takes with the same feature ID then we compare their sequence in the order product list
						foreach (var innerLicFreeParam in _licenseFreeParameters)
						{
							if (innerLicFreeParam.FeatureID == objLicFreeParam.FeatureID && innerLicFreeParam.ProductID != objLicFreeParam.ProductID)
							{
								OrderProduct takerOrderProduct, giverOrderProduct;
								GetOrderProductByProductID(objLicFreeParam.ProductID, out takerOrderProduct);
								GetOrderProductByProductID(innerLicFreeParam.ProductID, out giverOrderProduct);
								// now we compare between the priority sequence between the takes and if we find even one with lower priority we won't set the license complete flag to false.
								if (takerOrderProduct.Sequense > giverOrderProduct.Sequense)
								{
									_licenseComplete = false;
									break;
								}
							}
						}
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Three outcomes: FDB_NO_PRODUCTS for an empty order, FDB_PRODUCT_DOES_NOT_EXIST when no
		/// product ID matches, and HASPSRMDB_OK when any product ID matches.
		/// </summary>
		public FdbReturnCode SearchIProduct(int inProductID)
		{
			var retValue = FdbReturnCode.FDB_NO_PRODUCTS;
			if (_orderProducts.Count > 0)
			{
				retValue = FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST;

				foreach (var objOrderProduct in _orderProducts)
				{
					if (objOrderProduct.ProductID == inProductID)
						retValue = FdbReturnCode.HASPSRMDB_OK;
				}

			}
			return retValue;
		}

		/// <summary>
		/// Matches on the nested product's ID, where the other lookups use OrderProduct.ProductID.
		/// It stops at the first match and leaves outSequence at -1 when none is found.
		/// </summary>
		public FdbReturnCode GetOrderProductSequence(int inProductID, out int outSequence)
		{
			var retValue = FdbReturnCode.FDB_PRODUCT_SEQUENCE_DOES_NOT_EXIST;

			outSequence = -1;
			foreach (var product in _orderProducts)
			{
				if (inProductID == product.product.ID)
				{
					outSequence = product.Sequense;
					retValue = FdbReturnCode.HASPSRMDB_OK;
					break;
				}
			}

			return retValue;
		}

		/// <summary>
		/// Joins every parameter matching both IDs with commas. Two matches "A" and "B" give "A,B",
		/// and no match gives an empty string with the not-exist code.
		/// </summary>
		public FdbReturnCode GetFreeParamByFeatureID(int inFeatureID, int inProductID, out string outFreeParam)
		{
			var retValue = FdbReturnCode.FDB_FEATURE_FREE_PARM_DOES_NOT_EXIST;
			outFreeParam = string.Empty;

			foreach (var objLicenseFreeParameter in _licenseFreeParameters)
			{

				if (objLicenseFreeParameter.FeatureID == inFeatureID && objLicenseFreeParameter.ProductID == inProductID)
				{
					if (outFreeParam != string.Empty)
						outFreeParam += ",";
					outFreeParam += objLicenseFreeParameter.Parameter;
					retValue = FdbReturnCode.HASPSRMDB_OK;
				}
			} //foreach
			return retValue;
		}

		/// <summary>
		/// Reports OK if any queued product action refers to the product ID.
		/// </summary>
		public FdbReturnCode SearchIProductAction(int inProductID)
		{
			var retValue = FdbReturnCode.FDB_PRODUCT_ACTION_DOES_NOT_EXIST;
			foreach (var objActionObject in _orderProductActions)
			{
				if (objActionObject.orderProduct.ProductID == inProductID)
					retValue = FdbReturnCode.HASPSRMDB_OK;
			}

			return retValue;
		}

		/// <summary>
		/// Returns the first match, or null with FDB_ORDER_PRODUCT_NOT_EXIST. VerifyLicenseComplete
		/// uses this to find a product's sequence.
		/// </summary>
		public FdbReturnCode GetOrderProductByProductID(int inProductID, out OrderProduct outOrderProduct)
		{
			var retValue = FdbReturnCode.FDB_ORDER_PRODUCT_NOT_EXIST;
			outOrderProduct = null;

			foreach (var objOrderProduct in _orderProducts)
			{
				if (objOrderProduct.ProductID == inProductID)
				{
					outOrderProduct = objOrderProduct;
					retValue = FdbReturnCode.HASPSRMDB_OK;
					break;
				}
			}

			return retValue;
		}

		/// <summary>
		/// Duplicates are found with List.Contains, so they depend on OrderProduct's equality. A
		/// duplicate is left out and returns FDB_ORDER_PRODUCT_NOT_EXIST.
		/// </summary>
		public FdbReturnCode AddOrderProduct(OrderProduct inOrderProduct)
		{
			var retValue = FdbReturnCode.FDB_ORDER_PRODUCT_NOT_EXIST;

			var exists = _orderProducts.Contains(inOrderProduct);
			if (!exists)
			{
				if (inOrderProduct.product.HasFreeParams)
				{
					foreach (var objProdFeature in inOrderProduct.product.ProductFeatures)
					{

						// Adds one LicenseFreeParameter for each feature whose freeParams is not
						// NONE.
						if (objProdFeature.freeParams != FreeParam.NONE)
						{
							var licenseFreeParameter = new LicenseFreeParameter(objProdFeature);
							_licenseFreeParameters.Add(licenseFreeParameter);
						}
					}
				}
				// The product must be in the list before VerifyLicenseComplete runs, because that
				// method looks up each parameter's product here.
				_orderProducts.Add(inOrderProduct);

				VerifyLicenseComplete();
				retValue = FdbReturnCode.HASPSRMDB_OK;
			}

			return retValue;
		}

		/// <summary>
		/// Adds with no duplicate check and does not recompute LicenseComplete.
		/// </summary>
		public FdbReturnCode AddLicenseFreeParams(LicenseFreeParameter inLicenseFreeParameter)
		{
			_licenseFreeParameters.Add(inLicenseFreeParameter);
			return FdbReturnCode.HASPSRMDB_OK;
		}

		public FdbReturnCode AddExcludedFeature(ExcludedFeature excludedFeature)
		{
			_excludedFeatures.Add(excludedFeature);
			return FdbReturnCode.HASPSRMDB_OK;
		}

		/// <summary>
		/// Matches on product and feature IDs, not on object identity.
		/// </summary>
		public bool FindExcludedFeature(ExcludedFeature excludedFeature)
		{
			foreach (var item in _excludedFeatures)
			{
				if (item.ProductID == excludedFeature.ProductID && item.FeatureID == excludedFeature.FeatureID)
				{
					return true;
				}
			}

			return false;
		}


		/// <summary>
		/// Queues a "Delete" action for every product, then for every free parameter, and stamps
		/// each target's OrderAction so later adds can find it.
		/// </summary>
		public FdbReturnCode SetDeleteActions()
		{
			var retValue = FdbReturnCode.HASPSRMDB_OK;
			foreach (var orderPrd in _orderProducts)
			{
				// retValue is reset on each pass, so the check after the loop reflects only the
				// last product. If that product is null, the method returns before the free
				// parameters get their actions.
				retValue = FdbReturnCode.HASPSRMDB_OK;
				var actionObject = new ActionObject(orderPrd, "Delete");
				if (orderPrd.product != null)
				{
					orderPrd.product.OrderAction = actionObject;
					_orderProductActions.Add(actionObject);
				}
				else
					retValue = FdbReturnCode.FDB_GENERAL_ERROR;
			}

			if (retValue != FdbReturnCode.HASPSRMDB_OK)
				return retValue;

			foreach (var licFreePrm in _licenseFreeParameters)
			{
				retValue = FdbReturnCode.HASPSRMDB_OK;
				var actionObject = new ActionObject(licFreePrm, "Delete");
				if (licFreePrm.ProductFeature != null)
				{
					licFreePrm.ProductFeature.OrderAction = actionObject;
					_licFreeParamActions.Add(actionObject);
				}
				else
					retValue = FdbReturnCode.FDB_GENERAL_ERROR;
			}
			return retValue;
		}

		/// <summary>
		/// When the product already has a pending Delete, that Delete is removed from the queue. An
		/// incoming "Add" becomes a single "Update" and is queued, and any other incoming action is
		/// dropped. Example: Delete then Add for one product leaves one Update. This reads
		/// product.OrderAction but never sets it.
		/// </summary>
		public void AddOrderProductAction(ActionObject inActionObject)
		{
			bool isNeeded = true;
			var tmpActionObj = inActionObject.orderProduct.product.OrderAction;
			if (tmpActionObj != null && tmpActionObj.Action == "Delete")
			{
				isNeeded = false;
				if (inActionObject.Action == "Add")
				{
					isNeeded = true;
					inActionObject.Action = "Update";
				}
				_orderProductActions.Remove(tmpActionObj);
			}
			if (isNeeded)
				_orderProductActions.Add(inActionObject);
		}

		/// <summary>
		/// A pending action for the same product and feature blocks any new action that is not
		/// "Add". An "Add" is always appended, and the action it sits beside is kept.
		/// </summary>
		public void AddLicenceFreeParameterAction(ActionObject inActionObject)
		{
			var isNeeded = true;
			foreach (var objActionObject in _licFreeParamActions)
			{
				if (objActionObject.licenseFreeParameter.ProductID == inActionObject.licenseFreeParameter.ProductID && objActionObject.licenseFreeParameter.FeatureID == inActionObject.licenseFreeParameter.FeatureID)
				{
					isNeeded = false;
					if (inActionObject.Action == "Add")
					{
						isNeeded = true;
						break;
					}
				}
			}
			if (isNeeded)
				_licFreeParamActions.Add(inActionObject);
		}

		/// <summary>
		/// Follows the same matching rule as AddLicenceFreeParameterAction, keyed on the excluded
		/// feature's product and feature IDs.
		/// </summary>
		public void AddExcludeFeatureAction(ActionObject actionObject)
		{
			var isNeeded = true;
			foreach (var objActionObject in _excludedFeaturesActions)
			{
				if (objActionObject.excludeFeature.ProductID == actionObject.excludeFeature.ProductID && objActionObject.excludeFeature.FeatureID == actionObject.excludeFeature.FeatureID)
				{
					isNeeded = false;
					if (actionObject.Action == "Add")
					{
						isNeeded = true;
						break;
					}
				}
			}
			if (isNeeded)
				_excludedFeaturesActions.Add(actionObject);
		}

		public FdbReturnCode RemoveProduct(OrderProduct inOrderProduct)
		{
			var retValue = FdbReturnCode.FDB_GENERAL_ERROR;

			// Matches on product ID. The free parameters are removed first, so the
			// VerifyLicenseComplete call below never looks up a product that is gone.
			foreach (var item in _orderProducts)
			{
				if (item.product.ID == inOrderProduct.product.ID)
				{
					_licenseFreeParameters.RemoveAll(licFreeParam => licFreeParam.ProductID == inOrderProduct.product.ID);
					_orderProducts.Remove(item);
					retValue = FdbReturnCode.HASPSRMDB_OK;
					// The break is needed because changing _orderProducts inside its own foreach
					// would throw on the next iteration.
					break;
				}
			}

			// Runs even when no product matched, and that case returns FDB_GENERAL_ERROR.
			VerifyLicenseComplete();

			return retValue;
		}
		/// <summary>
		/// Empties all six lists and resets the edit and filled flags. Status, IDs, dates,
		/// LicenseComplete and each product's OrderAction keep their values.
		/// </summary>
		public void DeleteOrderObjects()
		{
			DeleteProductActions();
			DeleteLicenseFreeParamActions();
			DeleteLicenseFreeParameters();
			DeleteOrderProducts();
			DeleteExcludedFeatures();
			DeleteExcludedFeaturesActions();
			_editMode = false;
			OrderWasFilled = false;
		}

		public void DeleteProductActions()
		{
			_orderProductActions.Clear();
		}

		public void DeleteLicenseFreeParamActions()
		{
			_licFreeParamActions.Clear();
		}

		/// <summary>
		/// Unlike RemoveProduct, this leaves the free parameters and LicenseComplete as they were.
		/// </summary>
		public void DeleteOrderProducts()
		{
			_orderProducts.Clear();
		}

		public void DeleteLicenseFreeParameters()
		{
			_licenseFreeParameters.Clear();
		}


		public void DeleteExcludedFeatures()
		{
			_excludedFeatures.Clear();
		}

		public void DeleteExcludedFeaturesActions()
		{
			_excludedFeaturesActions.Clear();
		}
	}

	#endregion
}
