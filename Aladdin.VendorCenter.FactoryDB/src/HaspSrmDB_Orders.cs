/*
 * Sends order, user and customer operations to a remote command service and keeps the local
 * objects in step with the results. Most public methods check their input and cast the interface
 * to its concrete class. They then fill a Hash request with string parameters, call InvokeCommand
 * with a module name and a command name, and turn generic server codes into entity-specific ones.
 * After a successful call they update local state: order or customer status, rebuilt child
 * objects, the vendor's cached orders, or the shared _users and _customers lists. Order and user
 * editing is a local Begin/End protocol around an EditMode flag.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
	using System;
	using PRILEREN.CCF;
	using System.Collections.Generic;

	public partial class HaspSrmDB
	{
		/// <summary>
		/// Reinstates an obsolete order on the server. A null reference, or an IOrder that is not
		/// the concrete Order class, returns FDB_INVALID_INPUT without contacting the server.
		/// </summary>
		public FdbReturnCode HaspUnObsoleteOrder(ref IOrder refIOrder)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Order tempOrder = null;
			Hash request = new Hash();
			Hash response = null;
			if (refIOrder != null)
			{
				// The as-cast yields null for any other IOrder implementation, so rc stays
				// FDB_INVALID_INPUT and no request is sent.
				tempOrder = refIOrder as Order;
				if (tempOrder != null)
				{
					request.Add("OrderID", refIOrder.ID.ToString());
					rc = InvokeCommand("HASPOrder", "HASPOrderUnobsoleteOrder", request, out response);
					// The local status changes to NEW only after the server reports success, so a
					// failed call leaves the object as it was.
					if (rc == FdbReturnCode.HASPSRMDB_OK) tempOrder.Status = OrderStatusType.NEW;
					// Turns the generic "no data" server code into the order-specific code, so
					// callers can tell a missing order from other failures.
					if (rc == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND) rc = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
				}
			}
			return rc;
		}

		/// <summary>
		/// Finalizes an order on the server. If the server rejects it because keys do not match the
		/// order, the identifiers of the offending keys are collected. outMismatchKeysList is
		/// always assigned a new list first, so every other path returns an empty list rather than
		/// null.
		/// </summary>
		public FdbReturnCode HaspFinalizeOrder(ref IOrder refIOrder, out List<int> outMismatchKeysList)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Order tempOrder = null;
			Hash request = new Hash();
			Hash response = null;
			outMismatchKeysList = new List<int>();

			if (refIOrder != null)
			{
				tempOrder = refIOrder as Order;
				if (tempOrder != null)
				{
					request.Add("OrderID", refIOrder.ID.ToString());
					rc = InvokeCommand("HASPOrder", "HASPOrderFinalizeOrder", request, out response);
					if (rc == FdbReturnCode.HASPSRMDB_OK) tempOrder.Status = OrderStatusType.FINALIZE;

					// Only this return code leads to reading NonValidKeysDS from the response;
					// every other code leaves the list empty.
					if (rc == FdbReturnCode.FDB_SERVER_KEYS_NOT_MATCHING_ORDER)
					{
						DataSet tempDataSet = response.GetValueDataSet("NonValidKeysDS");
						if (tempDataSet != null)
						{
							uint outRows = tempDataSet.Rows();
							if (outRows > 0)
							{
								// The loop is bounded by the reported row count and also by the
								// cursor's Eof check, so nothing is added once the cursor ends.
								// For example, 3 rows yield 3 KeyIdentifier values in cursor
								// order.
								for (int i = 0; i < outRows; ++i)
								{
									if (tempDataSet.Eof() == 0)
									{
										outMismatchKeysList.Add(tempDataSet.GetValueInt("KeyIdentifier"));
										// MoveNext advances the cursor; without it each pass would
										// read the same first row again.
										tempDataSet.MoveNext();
									}
								}
							}
						} 
					}
					if (rc == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND) rc = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
				}
			}
			return rc;
		}

		/// <summary>
		/// Convenience overload that drops the list of mismatching keys.
		/// </summary>
		public FdbReturnCode HaspFinalizeOrder(ref IOrder refIOrder)
		{
			List<int> outMismatchKeysList = new List<int>();
			return HaspFinalizeOrder(ref refIOrder, out outMismatchKeysList);
		}

		/// <summary>
		/// Reverts a finalized order on the server. On success the local status returns to NEW, the
		/// same state an unobsoleted order gets.
		/// </summary>
		public FdbReturnCode HaspUnFinalizeOrder(ref IOrder refIOrder)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Order tempOrder = null;
			Hash request = new Hash();
			Hash response = null;
			if (refIOrder != null)
			{
				tempOrder = refIOrder as Order;
				if (tempOrder != null)
				{
					request.Add("OrderID", refIOrder.ID.ToString());
					rc = InvokeCommand("HASPOrder", "HASPOrderUnfinalizeOrder", request, out response);
					if (rc == FdbReturnCode.HASPSRMDB_OK) tempOrder.Status = OrderStatusType.NEW;
					if (rc == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND) rc = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
				}
			}
			return rc;
		}
		
		/// <summary>
		/// Fetches a filtered, paged list of the vendor's orders and replaces the vendor's cached
		/// order collection with the result. outOrders is the vendor's list after the reload. It
		/// stays empty when input is invalid, when the call fails, or when the response has no
		/// OrdersDS.
		/// </summary>
		public FdbReturnCode HaspGetOrdersByFilter(ref IVendor refIVendor, ObjectFilter inFilter, string inRef, List<OrderStatusType> inStatusList, ref PagingData refPagingData,
			out List<IOrder> outOrders)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			outOrders = new List<IOrder>();
			Hash request = new Hash();
			Hash response = null;
			string statusString = string.Empty;
			if (refIVendor != null)
			{
				Vendor tempVendor = refIVendor as Vendor;
				if (tempVendor != null)
				{
					request.Add("VendorID", refIVendor.VendorID.ToString());
					// Each hide flag becomes its own request parameter, produced by
					// GetStringFilter from the combined filter and the flag being tested.
					request.Add("HideEmpty", GetStringFilter(inFilter, ObjectFilter.HIDE_EMPTY));
					request.Add("HideInitial", GetStringFilter(inFilter, ObjectFilter.HIDE_PROVISIONAL));
					request.Add("HideNormal", GetStringFilter(inFilter, ObjectFilter.HIDE_NORMAL));
					// The reference is sent only when it is neither null nor empty; both of those
					// mean no reference filter.
					if ((inRef != String.Empty) && (inRef != null))
					{
						request.Add("ExternalData", inRef);
					}
					// When the status list converts to an empty string, the Status parameter is
					// left out of the request entirely.
					statusString = OrderStatusFilterToString(inStatusList);
					if (statusString != String.Empty) request.Add("Status", statusString);
					// Paging options are merged into the same request before it is sent.
					AddPagingDataParametersToHash(refPagingData, ref request);
					rc = InvokeCommand("HASPOrder", "HASPOrderGetOrdersList", request, out response);

					if (rc == FdbReturnCode.HASPSRMDB_OK)
					{
						// Paging data is refreshed from the response before the orders are read,
						// so refPagingData reports the total row count and the effective start
						// row.
						ExtractPagingDataFromHash(response, ref refPagingData);
						DataSet ordersDS = response.GetValueDataSet("OrdersDS");
						if (ordersDS != null)
						{
							// The old orders are cleared only when a dataset came back; a
							// successful response without OrdersDS leaves the previous cache in
							// place.
							tempVendor.DeleteOrders();
							AddOrdersToVendor(ordersDS, ref refIVendor);
							refIVendor.GetOrders(out outOrders);
						}
					}
				}
			}
			return rc;
		}

		/// <summary>
		/// Copies only the paging fields that are set. A zero StartRow, PageSize or ContainId and
		/// an empty OrderBy, SearchString or SearchFields are left out of the request. IsDesc is
		/// added in every case.
		/// </summary>
		private void AddPagingDataParametersToHash(PagingData refPagingData, ref Hash inRequest)
		{
			if (refPagingData.StartRow > 0)
			{
				inRequest.Add("StartRow", refPagingData.StartRow.ToString());
			}
			if (refPagingData.PageSize > 0)
			{
				inRequest.Add("RowsNumber", refPagingData.PageSize.ToString());
			}
			if (!String.IsNullOrEmpty(refPagingData.OrderBy))
			{
				inRequest.Add("OrderBy", refPagingData.OrderBy);
			}
			if (!String.IsNullOrEmpty(refPagingData.SearchString))
			{
				inRequest.Add("SearchString", refPagingData.SearchString);
			}
			if (!String.IsNullOrEmpty(refPagingData.SearchFields))
			{
				inRequest.Add("SearchFields", refPagingData.SearchFields);
			}
			if (refPagingData.ContainId != 0)
			{
				// ContainId travels under the OrderID key.
				inRequest.Add("OrderID", refPagingData.ContainId.ToString());
			}
			// The bool is sent in its ToString form, "True" or "False".
			inRequest.Add("IsDesc", refPagingData.IsDescending.ToString());
		}

		/// <summary>
		/// Reads the total row count and start row back from the response. Each field has its own
		/// try, so a failure reading StartRow does not lose TotalRows. Any exception is swallowed
		/// and replaced by a default: 0 for TotalRows and 1 for StartRow.
		/// </summary>
		private void ExtractPagingDataFromHash(Hash inResponse, ref PagingData refPagingData)
		{
			try { refPagingData.TotalRows = (uint)inResponse.GetValueInt("RowsNumber"); }
			catch { refPagingData.TotalRows = 0; }
			try { refPagingData.StartRow = (uint)inResponse.GetValueInt("StartRow"); }
			catch { refPagingData.StartRow = 1; }
		}
		/// <summary>
		/// Unfiltered paged listing: a status list holding only NONE, NO_FILTER and no reference
		/// string.
		/// </summary>
		public FdbReturnCode HaspGetOrders(ref IVendor refIVendor, ref PagingData refPagingData)
		{
			List<IOrder> outOrders;
			List<OrderStatusType> inStatusList = new List<OrderStatusType>();
			inStatusList.Add(OrderStatusType.NONE);
			return HaspGetOrdersByFilter(ref refIVendor, ObjectFilter.NO_FILTER, String.Empty, inStatusList, ref refPagingData, out outOrders);
		}

		/// <summary>
		/// Uses fresh PagingData and an empty status list, and goes through the overload that
		/// applies HIDE_PROVISIONAL.
		/// </summary>
		public FdbReturnCode HaspGetOrders(ref IVendor refIVendor)
		{
			PagingData pagingData = new PagingData();
			List<OrderStatusType> inStatusList = new List<OrderStatusType>();
			return HaspGetOrders(inStatusList, ref refIVendor, ref pagingData);
		}

		/// <summary>
		/// Unlike the two-argument paging overload above, this one always passes HIDE_PROVISIONAL
		/// as the filter.
		/// </summary>
		public FdbReturnCode HaspGetOrders(List<OrderStatusType> statusList, ref IVendor refIVendor, ref PagingData refPagingData)
		{
			List<IOrder> outOrders;
			return HaspGetOrdersByFilter(ref refIVendor, ObjectFilter.HIDE_PROVISIONAL, String.Empty, statusList, ref refPagingData, out outOrders);
		}

		public FdbReturnCode HaspGetOrders(List<OrderStatusType> statusList, ref IVendor refIVendor)
		{
			PagingData pagingData = new PagingData();
			return HaspGetOrders(statusList, ref refIVendor, ref pagingData);
		}

		/// <summary>
		/// Loads full order details into an existing Order object. Both the order and the vendor
		/// must be non-null; the vendor is passed on to ExtractOrderData.
		/// </summary>
		public FdbReturnCode HaspGetOrderData(ref IOrder refIOrder, IVendor inIVendor)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Order tempOrder = null;
			Hash request = new Hash();
			Hash response = null;
			if ((inIVendor != null) && (refIOrder != null))
			{
				tempOrder = refIOrder as Order;
				if (tempOrder != null)
				{
					request.Add("OrderID", refIOrder.ID.ToString());
					// Each HASPOrderGetOrderData call in this file sends ReturnSubData as "1".
					request.Add("ReturnSubData","1");
					rc = InvokeCommand("HASPOrder", "HASPOrderGetOrderData", request, out response);
					if (rc == FdbReturnCode.HASPSRMDB_OK)
					{
						// Existing child objects are cleared before extraction, so reloading the
						// same order does not duplicate them.
						tempOrder.DeleteOrderObjects();
						ExtractOrderData(ref refIOrder, response, inIVendor);
					}
					if (rc == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND) rc = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
				}
			}
			return rc;
		}

		/// <summary>
		/// Reads only the excluded-feature rows from an order's data. excludedFeatures stays null
		/// unless the response holds at least one row, so callers must handle null as well as a
		/// populated list.
		/// </summary>
		public FdbReturnCode HaspGetOrderExcludedFeatures(int inOrderID, out List<ExcludedFeature> excludedFeatures)
		{
			excludedFeatures = null;
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			if (inOrderID > 0)
			{
				request.Add("OrderID", inOrderID.ToString());
				request.Add("ReturnSubData", "1");
				rc = InvokeCommand("HASPOrder", "HASPOrderGetOrderData", request, out response);
				if (rc == FdbReturnCode.HASPSRMDB_OK)
				{
					// The rest of the response is ignored; only this dataset is read.
					DataSet excludedFeaturesDS = response.GetValueDataSet("ExcludedFeaturesDS");
					if (excludedFeaturesDS != null)
					{
						uint rows = excludedFeaturesDS.Rows();
						if (rows > 0)
						{
							excludedFeatures = new List<ExcludedFeature>();
							for (int i = 0; i < rows; ++i)
							{
								if (excludedFeaturesDS.Eof() == 0)
								{
									// Each row pairs a ProductID with a FeatureIdentifier.
									ExcludedFeature excludedFeature
										= new ExcludedFeature(excludedFeaturesDS.GetValueInt("ProductID"),
																excludedFeaturesDS.GetValueInt("FeatureIdentifier"));
									excludedFeatures.Add(excludedFeature);
									excludedFeaturesDS.MoveNext();
								}
							}
						}
					}
				}
				if (rc == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND) rc = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
			}
			return rc;
		}

		/// <summary>
		/// Builds a new Order from the response's header fields only; no sub-datasets are read.
		/// outIOrder is always a non-null Order, even on failure. A failed or rejected call leaves
		/// it with Type NONE and default fields, so callers must check rc before using it.
		/// </summary>
		public FdbReturnCode HaspGetOrderData(int inOrderID, out IOrder outIOrder)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Order tempOrder = new Order();
			// Type stays NONE unless the server call succeeds and overwrites it from OrderType.
			tempOrder.Type = OrderType.NONE;
			Hash request = new Hash();
			Hash response = null;
			if (inOrderID > 0)
			{
				request.Add("OrderID", inOrderID.ToString());
				request.Add("ReturnSubData", "1");
				rc = InvokeCommand("HASPOrder", "HASPOrderGetOrderData", request, out response);
				if (rc == FdbReturnCode.HASPSRMDB_OK)
				{
					tempOrder.ID = inOrderID;
					tempOrder.VendorID = response.GetValueInt("VendorID");
					// String fields go through PrilerenGetValueString; integer fields are read
					// directly with GetValueInt.
					tempOrder.Name = PrilerenGetValueString("Name",response);
					tempOrder.CreationDate = PrilerenGetValueString("CreationDate", response);
					tempOrder.CustomerID = response.GetValueInt("CustomerID");
					tempOrder.Type = (OrderType)response.GetValueInt("OrderType");
					tempOrder.Description = PrilerenGetValueString("Description",response);
					tempOrder.OrderRef = PrilerenGetValueString("OrderExternalData", response);
					tempOrder.KeyCount = response.GetValueInt("KeyCount");
					tempOrder.MaxActivations = response.GetValueInt("MaxActivations");
					tempOrder.Priority = response.GetValueInt("Priority");
					tempOrder.Status = (OrderStatusType)response.GetValueInt("StatusID");
					// Flag fields arrive as integers, and any non-zero value is treated as true.
					tempOrder.Acknowledge = (response.GetValueInt("Acknowledge") != 0);
					tempOrder.AutoDelivery = (response.GetValueInt("AutoDelivery") != 0);
				}
				if (rc == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND) rc = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
			}
			outIOrder = tempOrder;
			return rc;
		}

		/// <summary>
		/// Puts an order into local edit mode; no server call is made. If the order is already
		/// being edited, it returns FDB_ORDER_LOCKED_IN_EDIT, so Begin calls cannot nest. Pair it
		/// with HaspEndUpdateOrder.
		/// </summary>
		public FdbReturnCode HaspBeginUpdateOrder(ref IOrder refIOrder)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Order tempOrder = null;

			if (refIOrder != null)
			{
				tempOrder = refIOrder as Order;
				if (tempOrder != null)
				{
					rc = FdbReturnCode.FDB_ORDER_LOCKED_IN_EDIT;
					if (tempOrder.EditMode == false)
					{
						// EditMode is set only when SetDeleteActions succeeds, so a failure leaves
						// the order out of edit mode with the failing code returned.
						rc = tempOrder.SetDeleteActions();
						if (rc == FdbReturnCode.HASPSRMDB_OK) tempOrder.EditMode = true;
					}
				}
			}
			return rc;
		}

		/// <summary>
		/// Queues a Delete action for each given product and then enters edit mode, but only when
		/// the order is not already in edit mode. If it is, nothing is queued. A valid Order
		/// returns HASPSRMDB_OK either way.
		/// </summary>
		public FdbReturnCode DeleteOldProducts(ref IOrder refIOrder, List<IProduct> productsToDelete)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Order tempOrder = null;
			if (refIOrder != null)
			{
				tempOrder = refIOrder as Order;
				if (tempOrder != null)
				{
					rc = FdbReturnCode.HASPSRMDB_OK;
					if (tempOrder.EditMode == false)
					{
						foreach (IProduct product in productsToDelete)
						{
							// Each IProduct is cast directly to Product, so any other
							// implementation throws InvalidCastException.
							OrderProduct templateProduct = new OrderProduct((Product)product);
							ActionObject orderAction = new ActionObject(templateProduct, "Delete");
							// The action is stored only when the wrapper holds a product. It is
							// then attached both to the product and to the order's pending
							// actions.
							if (templateProduct.product != null)
							{
								templateProduct.product.OrderAction = orderAction;
								tempOrder.PutOrderProductAction(orderAction);
							}
						}
						tempOrder.EditMode = true;
					}
				}
			}
			return rc;
		}

		/// <summary>
		/// Leaves edit mode and discards all pending product, license free parameter and excluded
		/// feature actions, without contacting the server. It returns FDB_ORDER_NOT_IN_EDIT_MODE
		/// when no edit was begun.
		/// </summary>
		public FdbReturnCode HaspEndUpdateOrder(ref IOrder refIOrder)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Order tempOrder = null;

			if (refIOrder != null)
			{
				tempOrder = refIOrder as Order;
				if (tempOrder != null)
				{
					rc = FdbReturnCode.FDB_ORDER_NOT_IN_EDIT_MODE;
					if (tempOrder.EditMode == true)
					{
						tempOrder.EditMode = false;
						tempOrder.DeleteProductActions();
						tempOrder.DeleteLicenseFreeParamActions();
						tempOrder.DeleteExcludedFeaturesActions();
						rc = FdbReturnCode.HASPSRMDB_OK;
					}
				}
			}
			return rc;
		}

        /// <summary>
        /// Removes a set of keys from an order in one server call. It requires a positive order ID
        /// and a non-null key list; otherwise it returns FDB_INVALID_INPUT.
        /// </summary>
        public FdbReturnCode HaspRemoveKeyFromOrder(int inOrderID, List<IKey> inKeysToRemove)
        {
            FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
            Hash request = new Hash();
            Hash response = null;
            if (inOrderID > 0 && inKeysToRemove != null)
            {
                request.Add("OrderID", inOrderID.ToString());
                DataSet keysDS = null;
                // The key list is packed into a DataSet and sent under KeysDS alongside the order
                // ID.
                rc = CreateKeysDS(inKeysToRemove, out keysDS);
                request.Add("KeysDS", keysDS);
                rc = InvokeCommand("HASPOrder", "HASPOrderRemoveKeyFromOrder", request, out response);

                // Two server codes both mean the order was not found. PARAMETER_DONT_EXIST,
                // without the IN_DB suffix, is reported as a missing key.
                if ((rc == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND) ||
                    (rc == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB)) rc = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
                if (rc == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST) rc = FdbReturnCode.FDB_KEY_DONT_EXIST;
            }
            return rc;
        }

		/// <summary>
		/// Queue for all statuses: NONE is wrapped in a single-element list.
		/// </summary>
		public FdbReturnCode HaspGetOrdersQueue(ref IVendor refIVendor)
		{
			return HaspGetOrdersQueue(OrderStatusType.NONE, ref refIVendor);
		}

		public FdbReturnCode HaspGetOrdersQueue(OrderStatusType inStatus, ref IVendor refIVendor)
		{
			List<OrderStatusType> statusList = new List<OrderStatusType>();
			statusList.Add(inStatus);
			return HaspGetOrdersQueue(statusList, ref refIVendor);
		}

		/// <summary>
		/// Loads the vendor's production queue through the HASPProduction module rather than
		/// HASPOrder. It replaces the vendor's cached orders, and results are available only
		/// through the vendor object.
		/// </summary>
		public FdbReturnCode HaspGetOrdersQueue(List<OrderStatusType> inStatusList, ref IVendor refIVendor)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			Vendor tempVendor = null;
			string statusString = string.Empty;
			if (refIVendor != null)
			{
				tempVendor = refIVendor as Vendor;
				if (tempVendor != null)
				{
					request.Add("VendorID", tempVendor.VendorID.ToString());
					statusString = OrderStatusFilterToString(inStatusList);
					if (statusString != String.Empty) request.Add("Status", statusString);
					rc = InvokeCommand("HASPProduction", "HASPProductionGetOrdersQueue", request, out response);

					if (rc == FdbReturnCode.HASPSRMDB_OK)
					{
						DataSet ordersDS = response.GetValueDataSet("OrdersDS");
						if (ordersDS != null)
						{
							tempVendor.DeleteOrders();
							AddOrdersToVendor(ordersDS, ref refIVendor);
						}
					}			
				}
			}
			return rc;
		}

		/// <summary>
		/// Resolves the vendor by ID and then loads its queue. outOrders is read from the vendor
		/// whenever the vendor was found, even if the queue request failed.
		/// </summary>
		public FdbReturnCode HaspGetOrdersQueue(int inVendorID, out List<IOrder> outOrders)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			outOrders = new List<IOrder>();

			IVendor tempIVendor = null;
			if (inVendorID > 0)
			{
				rc = GetIVendorById(inVendorID, out tempIVendor);
				if ((rc == FdbReturnCode.HASPSRMDB_OK) && (tempIVendor != null))
				{
					rc = HaspGetOrdersQueue(ref tempIVendor);
					tempIVendor.GetOrders(out outOrders);
				}
			}
			return rc;
		}


		/// <summary>
		/// Overload with no reference filter.
		/// </summary>
		public FdbReturnCode HaspGetProductsByFilter(int inVendorID, ObjectFilter inFilter, out List<IProduct> outProducts, bool inAllowImports)
		{
			return HaspGetProductsByFilter(inVendorID, inFilter, String.Empty, out outProducts, inAllowImports);
		}

		/// <summary>
		/// Lists a vendor's products. A non-positive vendor ID returns FDB_INVALID_VENDOR_ID
		/// without a server call. Each row is turned into a Product by ExtractProductFromDS.
		/// </summary>
		public FdbReturnCode HaspGetProductsByFilter(int inVendorID, ObjectFilter inFilter, string inRef, out List<IProduct> outProducts, bool inAllowImports)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_VENDOR_ID;
			Hash request = new Hash();
			Hash response = null;
			Product templateProduct = null;
			outProducts = new List<IProduct>();
			if (inVendorID > 0)
			{
				request.Add("VendorID", inVendorID.ToString());
				request.Add("HideEmpty", GetStringFilter(inFilter, ObjectFilter.HIDE_EMPTY));
				request.Add("HideInitial", GetStringFilter(inFilter, ObjectFilter.HIDE_PROVISIONAL));
				request.Add("HideNormal", GetStringFilter(inFilter, ObjectFilter.HIDE_NORMAL));
				// HideAuto is the inverse of inAllowImports: allowing imports sends "0" and
				// disallowing sends "1".
				if (inAllowImports) request.Add("HideAuto", "0");
				else request.Add("HideAuto", "1");
				if ((inRef != String.Empty) && (inRef != null))
				{
					request.Add("ExternalData", inRef);
				}
				// On failure, FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB is reported as
				// FDB_VENDOR_DOES_NOT_EXIST; other codes pass through.
				rc = InvokeCommand("HASPOrder", "HASPOrderGetProductsList", request, out response);

    			if (rc == FdbReturnCode.HASPSRMDB_OK)
				{
					DataSet productsDS = null;
					productsDS = response.GetValueDataSet("ProductsDS");
					if (productsDS != null)
					{
						uint rows = productsDS.Rows();
						if (rows > 0)
						{
							for (int i = 0; i < rows; ++i)
							{
								if (productsDS.Eof() == 0)
								{
									// rc ends as the result of the last row's extraction, and each
									// product is added to the list whatever its extraction
									// returned.
									rc = ExtractProductFromDS(out templateProduct, ref productsDS, inVendorID);
									outProducts.Add(templateProduct);
									productsDS.MoveNext();
								}
							}
						}
					}
				}
				else if (rc == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB) rc = FdbReturnCode.FDB_VENDOR_DOES_NOT_EXIST;			
			}
			return rc;
		}

		#region Users
		/// <summary>
		/// Used to insert a new user (admin, vendor or distributor) to the system.
		/// </summary>
		public FdbReturnCode HaspInsertUser(ref IUser refIUser)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			if (refIUser != null)
			{
				User tempUser = refIUser as User;
				if (tempUser != null)
				{
					Hash request = new Hash();
					AddUserParametersToHash(refIUser, ref request);
					Hash response;
					// Only System users carry a vendors dataset; the roles dataset is sent for
					// every user type.
					if (tempUser.Type == UserType.System)
					{
						DataSet vendorsDS;
						CreateUserVendorsDS(tempUser, out vendorsDS);
						request.Add("VendorsDS", vendorsDS);
					}
					DataSet rolesDS;
					CreateUserRolesDS(tempUser, out rolesDS);
					request.Add("RolesDS", rolesDS);
					rc = InvokeCommand("HASPAdmin", "HASPAdminInsertUser", request, out response);
					// On success the user's child objects are rebuilt from the response and the
					// user joins _users. A failed insert leaves the cache untouched.
					if (rc == FdbReturnCode.HASPSRMDB_OK)
					{
						tempUser.DeleteUserObjects();
						ExtractUserData(ref tempUser, response);
						_users.Add(tempUser);
					}
				}
			}
			return rc;
		}

		/// <summary>
		/// Sends the same request shape as insert. On success the user is rebuilt from the response
		/// but not added to _users.
		/// </summary>
		public FdbReturnCode HaspUpdateUser(ref IUser refIUser)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			User tempUser = null;
			if (refIUser != null)
			{
				tempUser = refIUser as User;
				if (tempUser != null)
				{
					Hash request = new Hash();
					Hash response = null;
					AddUserParametersToHash(refIUser, ref request);
					if (tempUser.Type == UserType.System)
					{
						DataSet vendorsDS = null;
						CreateUserVendorsDS(tempUser, out vendorsDS);
						request.Add("VendorsDS", vendorsDS);
					}
					DataSet rolesDS = null;
					CreateUserRolesDS(tempUser, out rolesDS);
					request.Add("RolesDS", rolesDS);				
					rc = InvokeCommand("HASPAdmin", "HASPAdminUpdateUser", request, out response);
					if (rc == FdbReturnCode.HASPSRMDB_OK)
					{
						tempUser.DeleteUserObjects();
						ExtractUserData(ref tempUser, response);
					}
				}
			}
			return rc;
		}

		/// <summary>
		/// Deletes by AccountID. The user is removed from _users only after the server reports
		/// success.
		/// </summary>
		public FdbReturnCode HaspDeleteUser(IUser inIUser)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			User tempUser = null;
			Hash request = new Hash();
			Hash response = null;
			if (inIUser != null)
			{
				tempUser = inIUser as User;
				if (tempUser != null)
				{
					request.Add("AccountID", inIUser.AccountID.ToString());
					rc = InvokeCommand("HASPAdmin", "HASPAdminDeleteUser", request, out response);
					if (rc == FdbReturnCode.HASPSRMDB_OK)
					{
						_users.Remove(tempUser);
					}
				}
			}
			return rc;
		}

		/// <summary>
		/// Delegates to GetUserData once the interface is confirmed to be the concrete User class.
		/// </summary>
		public FdbReturnCode HaspGetUserData(ref IUser refIUser)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			User tempUser = null;
			if (refIUser != null)
			{
				tempUser = refIUser as User;
				if (tempUser != null)
				{
					rc = GetUserData(ref tempUser);
				}
			}
			return rc;
		}

		/// <summary>
		/// Same edit-lock protocol as orders, with user-specific codes: it fails when already
		/// editing and sets EditMode only after SetDeleteActions succeeds.
		/// </summary>
		public FdbReturnCode HaspBeginUpdateUser(ref IUser refIUser)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			User tempUser = null;
			if (refIUser != null)
			{
				tempUser = refIUser as User;
				if (tempUser != null)
				{
					rc = FdbReturnCode.FDB_USER_LOCKED_IN_EDIT;
					if (tempUser.EditMode == false)
					{
						rc = tempUser.SetDeleteActions();
						if (rc == FdbReturnCode.HASPSRMDB_OK) tempUser.EditMode = true;
					}
				}
			}
			return rc;
		}

		/// <summary>
		/// Leaves user edit mode and drops pending user actions without a server call.
		/// </summary>
		public FdbReturnCode HaspEndUpdateUser(ref IUser refIUser)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			User tempUser = null;
			if (refIUser != null)
			{
				tempUser = refIUser as User;
				if (tempUser != null)
				{
					rc = FdbReturnCode.FDB_USER_NOT_IN_EDIT_MODE;
					if (tempUser.EditMode == true)
					{
						tempUser.EditMode = false;
						tempUser.DeleteUserActions();
						rc = FdbReturnCode.HASPSRMDB_OK;
					}
				}
			}
			return rc;
		}

		/// <summary>
		/// Performs no input checks; the initial FDB_GENERAL_ERROR is always replaced by the
		/// server's code. A wrong-username-or-password result is reported as
		/// FDB_WRONG_CURRENT_PASSWORD.
		/// </summary>
		public FdbReturnCode HaspChangeUserPassword(int inAccountId, string inOldPassword, string inNewPassword)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_GENERAL_ERROR;
			Hash request = new Hash();
			Hash response = null;
			request.Add("AccountID", inAccountId.ToString());
			request.Add("OldPassword", inOldPassword);
			request.Add("NewPassword", inNewPassword);
			rc = InvokeCommand("HASPAdmin", "HASPAdminChangePassword", request, out response);
			if (rc == FdbReturnCode.FDB_SERVER_WRONG_USERNAME_OR_PASSWORD) rc = FdbReturnCode.FDB_WRONG_CURRENT_PASSWORD;
			return rc;
		}

		/// <summary>
		/// Unlike change, reset sends no old password and passes every server code back unchanged.
		/// </summary>
		public FdbReturnCode HaspResetUserPassword(int inAccountId, string inNewPassword)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_GENERAL_ERROR;
			Hash request = new Hash();
			Hash response = null;
			request.Add("AccountID", inAccountId.ToString());
			request.Add("NewPassword", inNewPassword);
			rc = InvokeCommand("HASPAdmin", "HASPAdminResetPassword", request, out response);
			return rc;
		}
		#endregion

		#region Customer
		/// <summary>
		/// Inserts a customer for the given vendor together with its item dataset. On success,
		/// VendorID is set from the vendor before the response is extracted, and the customer joins
		/// _customers.
		/// </summary>
		public FdbReturnCode HaspInsertCustomer(ref ICustomer refICustomer, ref IVendor refIVendor)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Customer tempCustomer = null;
			if (refICustomer != null && refIVendor != null)
			{
				tempCustomer = refICustomer as Customer;
				if (tempCustomer != null)
				{
					Hash request = new Hash();
					Hash response = null;
					AddCustomerParametersToHash(refICustomer, refIVendor.VendorID, ref request);
					DataSet customerDataDS = null;
					CreateCustomerItemDS(tempCustomer, out customerDataDS);
					request.Add("CustomerDataDS", customerDataDS);
					rc = InvokeCommand("HASPOrder", "HASPOrderInsertCustomer", request, out response);
					if (rc == FdbReturnCode.HASPSRMDB_OK)
					{
						tempCustomer.DeleteCustomerObjects();
						tempCustomer.VendorID = refIVendor.VendorID;
						ExtractCustomerData(ref tempCustomer, response);
						_customers.Add(tempCustomer);
					}
				}
			}
			return rc;
		}

		/// <summary>
		/// Lighter overload: it sends no CustomerDataDS, does not clear child objects and does not
		/// add to _customers. On success only the response data is extracted into the customer.
		/// </summary>
		public FdbReturnCode HaspInsertCustomer(int vendorID, ref ICustomer iCustomer)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Customer tempCustomer = null;
			if (vendorID > 0 && iCustomer != null)
			{
				tempCustomer = iCustomer as Customer;
				if (tempCustomer != null)
				{
					Hash request = new Hash();
					Hash response = null;
					AddCustomerParametersToHash(iCustomer, vendorID, ref request);
					rc = InvokeCommand("HASPOrder", "HASPOrderInsertCustomer", request, out response);
					if (rc == FdbReturnCode.HASPSRMDB_OK)
					{
						ExtractCustomerData(ref tempCustomer, response);
					}
				}
			}
			return rc;
		}

		public FdbReturnCode HaspUpdateCustomer(ref ICustomer refICustomer)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Customer tempCustomer = null;
			if (refICustomer != null)
			{
				tempCustomer = refICustomer as Customer;
				if (tempCustomer != null)
				{
					Hash request = new Hash();
					Hash response = null;
					// The customer's own VendorID is sent, so it must already be set before
					// updating.
					AddCustomerParametersToHash(refICustomer, refICustomer.VendorID, ref request);
					DataSet customerDataDS = null;
					CreateCustomerItemDS(tempCustomer, out customerDataDS);
					request.Add("CustomerDataDS", customerDataDS);
					rc = InvokeCommand("HASPOrder", "HASPOrderUpdateCustomer", request, out response);
					if (rc == FdbReturnCode.HASPSRMDB_OK)
					{
						tempCustomer.DeleteCustomerObjects();
						ExtractCustomerData(ref tempCustomer, response);
						// Beyond the extracted data, the status is refreshed from StatusID on
						// success.
						tempCustomer.Status = (CustomerStatusType)response.GetValueInt("StatusID");
					}
				}
			}
			return rc;
		}

		/// <summary>
		/// Deletes by customer ID and removes the customer from _customers only on success.
		/// </summary>
		public FdbReturnCode HaspDeleteCustomer(ICustomer inICustomer)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Customer tempCustomer = null;
			Hash request = new Hash();
			Hash response = null;
			if (inICustomer != null)
			{
				tempCustomer = inICustomer as Customer;
				if (tempCustomer != null)
				{
					request.Add("CustomerID", inICustomer.ID.ToString());
					rc = InvokeCommand("HASPOrder", "HASPOrderDeleteCustomer", request, out response);
					if (rc == FdbReturnCode.HASPSRMDB_OK)
					{
						_customers.Remove(tempCustomer);
					}
				}
			}
			return rc;
		}

		/// <summary>
		/// ID-only delete: no local cache change and no mapping of server codes.
		/// </summary>
		public FdbReturnCode HaspDeleteCustomer(int customerID)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			if (customerID > 0)
			{
				request.Add("CustomerID", customerID.ToString());
				rc = InvokeCommand("HASPOrder", "HASPOrderDeleteCustomer", request, out response);
			}
			return rc;
		}

		/// <summary>
		/// Delegates to the ID overload and then marks the customer OBSOLETE locally on success.
		/// </summary>
		public FdbReturnCode HaspObsoleteCustomer(ref ICustomer inCustomer)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Customer tempCustomer = null;
			if (inCustomer != null)
			{
				tempCustomer = inCustomer as Customer;
				if (tempCustomer != null)
				{
					rc = HaspObsoleteCustomer(inCustomer.ID);
					if (rc == FdbReturnCode.HASPSRMDB_OK) tempCustomer.Status = CustomerStatusType.OBSOLETE;
				}
			}
			
			return rc;
		}

		public FdbReturnCode HaspObsoleteCustomer(int inCustomerID)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			if (inCustomerID > 0)
			{
				request.Add("CustomerID", inCustomerID.ToString());
				// A no-data result is reported as FDB_CUSTOMER_DOES_NOT_EXIST; other codes pass
				// through.
				rc = InvokeCommand("HASPOrder", "HASPOrderObsoleteOrderCustomer", request, out response);
				if (rc == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND) rc = FdbReturnCode.FDB_CUSTOMER_DOES_NOT_EXIST;
			}
			return rc;
		}

		/// <summary>
		/// Reverses obsolete through the ID overload and sets the local status to NORMAL on
		/// success.
		/// </summary>
		public FdbReturnCode HaspUnobsoleteCustomer(ref ICustomer inCustomer)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Customer tempCustomer = null;
			if (inCustomer != null)
			{
				tempCustomer = inCustomer as Customer;
				if (tempCustomer != null)
				{
					rc = HaspUnobsoleteCustomer(inCustomer.ID);
					if (rc == FdbReturnCode.HASPSRMDB_OK) tempCustomer.Status = CustomerStatusType.NORMAL;
				}
			}

			return rc;
		}

		public FdbReturnCode HaspUnobsoleteCustomer(int inCustomerID)
		{
			FdbReturnCode rc = FdbReturnCode.FDB_INVALID_INPUT;
			Hash request = new Hash();
			Hash response = null;
			if (inCustomerID > 0)
			{
				request.Add("CustomerID", inCustomerID.ToString());
				rc = InvokeCommand("HASPOrder", "HASPOrderUnobsoleteOrderCustomer", request, out response);
				if (rc == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND) rc = FdbReturnCode.FDB_CUSTOMER_DOES_NOT_EXIST;
			}
			return rc;
		}
		#endregion
	}
}
