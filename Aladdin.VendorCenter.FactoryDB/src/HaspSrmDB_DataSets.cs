/*
 * Converts this database layer's domain objects to and from PRILEREN.CCF data sets and hashes. The
 * Create...DS methods flatten a product, order, user, customer or list into a DataSet. Each one
 * registers column names with their row positions in a Hash, then appends every row's values in
 * that column order to one flat ArrayList; most rows also carry the item's Action. The AddXxx
 * loaders walk a DataSet row by row with Rows, Eof and MoveNext, build objects and attach them to
 * a vendor, user, customer, product or order. The Add...ParametersToHash methods write an entity's
 * fields as text into a hash supplied by the caller. Every method returns an FdbReturnCode,
 * starting at FDB_INVALID_INPUT when a required argument is null.
 */
using System;
using System.Collections;
using PRILEREN;
using PRILEREN.CCF;
using System.Collections.Generic;

namespace Aladdin.VendorCenter.FactoryDB
{
    public partial class HaspSrmDB
    {
        #region Create Data set features

        /// <summary>
        /// Fills the ProductFeature data set.
        /// </summary>
        /// <param name="inProduct">The product objects.</param>
        /// <param name="outDS">The preperted data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateProductFeaturesDS(Product inProduct, out DataSet outDS)
        {
            // The result only becomes HASPSRMDB_OK once the data set is built; a null product
            // leaves outDS null and returns invalid input.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            List<ActionObject> productFeaturesCols = null;
            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash prilerenHash = new PRILEREN.CCF.Hash();
            outDS = null;
            if (inProduct != null)
            {
                productFeaturesCols = inProduct.ProductFeatureActions;
                // Each column name is mapped to its position in a row. The values added below must
                // follow exactly this order (FeatureID, IsExcludable, LicenseData, Action),
                // because the data list is flat and holds no marker between rows.
                prilerenHash.Add("FeatureID", 0u);
                prilerenHash.Add("IsExcludable", 1u);
                prilerenHash.Add("LicenseData", 2u);
                prilerenHash.Add("Action", 3u);

                // One row per feature action: a feature with ID 7 that is excludable, with license
                // "abc", appends "7", "1", "abc" and then the action. Two actions therefore give
                // eight entries in the list.
                foreach (ActionObject productFeatureActionObj in productFeaturesCols)
                {
                    data.Add(productFeatureActionObj.productFeature.FeatureID.ToString());
                    // The flag is written as the text "1" or "0" rather than as a boolean.
                    data.Add(productFeatureActionObj.productFeature.IsExcludable? "1":"0");
                    data.Add(productFeatureActionObj.productFeature.License);
                    data.Add(productFeatureActionObj.Action);
                }

                // An empty action list still produces a data set, with the four columns and no
                // values, and the call reports success.
                outDS = new DataSet(prilerenHash, data);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }

        /// <summary>
        /// Fills the Memory data set.
        /// </summary>
        /// <param name="inProduct">The product object.</param>
        /// <param name="outDS">the Memory data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateMemoriesDS(Product inProduct, out DataSet outDS)
        {
            // Same pattern as the product feature data set, with five columns taken from the
            // product's memory actions.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            List<ActionObject> MemoriesCols = null;
            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash prilerenHash = new PRILEREN.CCF.Hash();
            outDS = null;
            if (inProduct != null)
            {
                MemoriesCols = inProduct.MemoryActions;
                // Five columns; each memory action below appends exactly five values in this
                // order.
                prilerenHash.Add("MemoryID", 0u);
                prilerenHash.Add("MemoryName", 1u);
                prilerenHash.Add("MemoryFileName", 2u);
                prilerenHash.Add("MemoryType", 3u);
                prilerenHash.Add("Action", 4u);

                foreach (ActionObject memoryActionObj in MemoriesCols)
                {
                    data.Add(memoryActionObj.memory.ID.ToString());
                    data.Add(memoryActionObj.memory.Name);
                    // The file name and type are numeric and are turned into text here;
                    // AddMemoriesToProduct reads them back with GetValueInt.
                    data.Add(memoryActionObj.memory.MemoryFileName.ToString());
                    data.Add(memoryActionObj.memory.Type.ToString());
                    data.Add(memoryActionObj.Action);
                }
                outDS = new DataSet(prilerenHash, data);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }

        /// <summary>
        /// Fills the MemorySegment data set.
        /// </summary>
        /// <param name="inProduct">The product object.</param>
        /// <param name="outDS">The MemorySegment data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateMemorySegmentsDS(Product inProduct, out DataSet outDS)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            List<ActionObject> MemorySegmentsCols = null;
            ArrayList data = new ArrayList();
            List<IMemory> memories = null;
            PRILEREN.CCF.Hash prilerenHash = new PRILEREN.CCF.Hash();
            outDS = null;
            if (inProduct != null)
            {
                // Segment actions live on each memory, not on the product, so the rows come from
                // walking every memory of the product in turn.
                memories = inProduct.Memories;
                // Eleven columns. Each segment action appends eleven values in this order, so one
                // misplaced Add would shift every later value into the wrong column.
                prilerenHash.Add("MemorySegmentID", 0u);
                prilerenHash.Add("MemoryID", 1u);
                prilerenHash.Add("MemoryName", 2u);
                prilerenHash.Add("SegmentName", 3u);
                prilerenHash.Add("SegmentDescription", 4u);
                prilerenHash.Add("MemoryData", 5u);
                prilerenHash.Add("MemorySize", 6u);
                prilerenHash.Add("MemoryOffset", 7u);
                prilerenHash.Add("DisplayColor", 8u);
                prilerenHash.Add("FreeParam", 9u);
                prilerenHash.Add("Action", 10u);


                // The foreach casts each IMemory to Memory, so an element of another IMemory type
                // would throw InvalidCastException. Rows from all memories end up in one data set,
                // grouped by memory in list order.
                foreach (Memory mem in memories)
                {
                    MemorySegmentsCols = mem.MemorySegmentActions;
                    foreach (ActionObject memorySegmentActionObj in MemorySegmentsCols)
                    {
                        data.Add(memorySegmentActionObj.memorySegment.SegmentID.ToString());
                        data.Add(memorySegmentActionObj.memorySegment.MemoryID.ToString());
                        data.Add(memorySegmentActionObj.memorySegment.MemoryName);
                        data.Add(memorySegmentActionObj.memorySegment.MemorySegmentName);
                        data.Add(memorySegmentActionObj.memorySegment.MemorySegmentDescription);
                        data.Add(memorySegmentActionObj.memorySegment.MemoryData);
                        data.Add(memorySegmentActionObj.memorySegment.MemorySize.ToString());
                        data.Add(memorySegmentActionObj.memorySegment.MemoryOffset.ToString());
                        data.Add(memorySegmentActionObj.memorySegment.Color.ToString());
                        // The free-memory flag becomes its integer text, so true is written as "1"
                        // and false as "0".
                        data.Add(Convert.ToInt32(memorySegmentActionObj.memorySegment.IsFreeMemory).ToString());
                        data.Add(memorySegmentActionObj.Action);
                    }
                }
                outDS = new DataSet(prilerenHash, data);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }

        /// <summary>
        /// Fills the OrderProduct data set.
        /// </summary>
        /// <param name="inOrder">The order object.</param>
        /// <param name="outDS">The preperted data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateOrderProductsDS(Order inOrder, out DataSet outDS)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            List<ActionObject> orderProductsCols = null;
            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash prilerenHash = new PRILEREN.CCF.Hash();
            outDS = null;
            if (inOrder != null)
            {
                // Three columns; each order product action adds the product ID, the product's
                // position within the order, and the action.
                orderProductsCols = inOrder.OrderProductActions;
                prilerenHash.Add("ProductID", 0u);
                prilerenHash.Add("Sequence", 1u);
                prilerenHash.Add("Action", 2u);

                foreach (ActionObject orderProductActionObj in orderProductsCols)
                {
                    data.Add(orderProductActionObj.orderProduct.ProductID.ToString());
                    // Sequense is written under the column name Sequence, which AddProductsToOrder
                    // reads back into the same property.
                    data.Add(orderProductActionObj.orderProduct.Sequense.ToString());
                    data.Add(orderProductActionObj.Action);
                }

                outDS = new DataSet(prilerenHash, data);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }

        /// <summary>
        /// Fills the Keys data set.
        /// </summary>
        /// <param name="inData">Collection of Key objects.</param>
        /// <param name="outDS">The filled data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateKeysDS(List<IKey> inData, out DataSet outDS)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash keyHash = new PRILEREN.CCF.Hash();
            //Parameters initialization
            outDS = null;

            // A single column. The result is set to HASPSRMDB_OK whenever the loop completes, and
            // an empty list gives a one-column data set with no values.
            keyHash.Add("KeyIdentifier", 0u);

            // The foreach casts each IKey to Key. Only each key's identifier is written, one value
            // per row.
            foreach (Key keyObj in inData)
            {
                data.Add(keyObj.KeyIdentifier.ToString());
            }

            outDS = new DataSet(keyHash, data);
            retCode = FdbReturnCode.HASPSRMDB_OK;

            return retCode;
        }

        /// <summary>
        /// Fills the UserVendor data set.
        /// </summary>
        /// <param name="inUser">The user object.</param>
        /// <param name="outDS">The preperted data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateUserVendorsDS(User inUser, out DataSet outDS)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            List<ActionObject> userVendorsCols = null;
            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash prilerenHash = new PRILEREN.CCF.Hash();
            outDS = null;
            if (inUser != null)
            {
                // Two columns: each vendor action adds the vendor ID and its action, so vendor 12
                // gives "12" and then the action.
                userVendorsCols = inUser.VendorActions;
                prilerenHash.Add("VendorID", 0u);
                prilerenHash.Add("Action", 1u);

                foreach (ActionObject userVendorActionObj in userVendorsCols)
                {
                    data.Add(userVendorActionObj.vendor.VendorID.ToString());
                    data.Add(userVendorActionObj.Action);
                }

                outDS = new DataSet(prilerenHash, data);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }

        /// <summary>
        /// Fills the UserRoles data set.
        /// </summary>
        /// <param name="inUser">The user object.</param>
        /// <param name="outDS">The preperted data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateUserRolesDS(User inUser, out DataSet outDS)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            List<ActionObject> userRolesCols = null;
            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash prilerenHash = new PRILEREN.CCF.Hash();
            outDS = null;
            if (inUser != null)
            {
                // Same two-column layout as the vendor data set, keyed by role ID.
                userRolesCols = inUser.RoleActions;
                prilerenHash.Add("RoleID", 0u);
                prilerenHash.Add("Action", 1u);

                foreach (ActionObject userRoleActionObj in userRolesCols)
                {
                    data.Add(userRoleActionObj.role.ID.ToString());
                    data.Add(userRoleActionObj.Action);
                }

                outDS = new DataSet(prilerenHash, data);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }

        /// <summary>
        /// Fills the customer items data set.
        /// </summary>
        /// <param name="inCustomer">The customer.</param>
        /// <param name="outDS">The prepared data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateCustomerItemDS(Customer inCustomer, out DataSet outDS)
        {
            // Builds a three-column data set of item name, item value and action; a null customer
            // yields FDB_INVALID_INPUT and a null outDS.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            List<ActionObject> customerItemsCols = null;
            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash prilerenHash = new PRILEREN.CCF.Hash();
            outDS = null;
            if (inCustomer != null)
            {
                //Create hash and add column's names. Add column values.
                customerItemsCols = inCustomer.CustomerItemActions;
                prilerenHash.Add("ItemName", 0u);
                prilerenHash.Add("ItemValue", 1u);
                prilerenHash.Add("Action", 2u);

                foreach (ActionObject customerItemActionObj in customerItemsCols)
                {
                    // Name and value are added as they are, without conversion. The order name,
                    // value, action must match the hash indexes above.
                    data.Add(customerItemActionObj.customerItem.Name);
                    data.Add(customerItemActionObj.customerItem.ItemValue);
                    data.Add(customerItemActionObj.Action);
                }

                outDS = new DataSet(prilerenHash, data);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }

        /// <summary>
        /// Fills the OrderLicenseData data set.
        /// </summary>
        /// <param name="inOrder">The order object.</param>
        /// <param name="outDS">The preperted data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateOrderLicenseDataDS(Order inOrder, out DataSet outDS)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            // These two hold the results of the product lookups made for each row. They start as
            // product-does-not-exist and are overwritten on every pass.
            FdbReturnCode retIProduct = FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST;
            FdbReturnCode retIProductAction = FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST;
            List<ActionObject> orderLicenseDataCols = null;
            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash prilerenHash = new PRILEREN.CCF.Hash();
            outDS = null;
            if (inOrder != null)
            {
                orderLicenseDataCols = inOrder.LicenceFreeParametersActions;
                prilerenHash.Add("ProductID", 0u);
                prilerenHash.Add("FeatureIdentifier", 1u);
                prilerenHash.Add("LicenseData", 2u);
                prilerenHash.Add("Action", 3u);

                foreach (ActionObject orderLicenseDataActionObj in orderLicenseDataCols)
                {
                    // A parameter row is kept only if either lookup on the order finds its product
                    // ID; both results are compared against FDB_SUCCESS, not HASPSRMDB_OK. Rows
                    // whose product neither lookup finds are left out without error, so the data
                    // set can hold fewer rows than there are actions.
                    retIProduct = inOrder.SearchIProduct(orderLicenseDataActionObj.licenseFreeParameter.ProductID);
                    retIProductAction = inOrder.SearchIProductAction(orderLicenseDataActionObj.licenseFreeParameter.ProductID);
                    if((retIProduct == FdbReturnCode.FDB_SUCCESS) || (retIProductAction == FdbReturnCode.FDB_SUCCESS) )
                    { 
                        data.Add(orderLicenseDataActionObj.licenseFreeParameter.ProductID.ToString());
                        data.Add(orderLicenseDataActionObj.licenseFreeParameter.FeatureID.ToString());
                        data.Add(orderLicenseDataActionObj.licenseFreeParameter.Parameter);
                        data.Add(orderLicenseDataActionObj.Action);
                    }
                }
                // The call succeeds even when every row was filtered out, leaving a data set with
                // columns but no values.
                outDS = new DataSet(prilerenHash, data);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }

        /// <summary>
        /// Fills the OrderExcludedFeaturesData data set.
        /// </summary>
        /// <param name="order">The order.</param>
        /// <param name="outDS">The preperted data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateOrderExcludedFeaturesDataDS(Order order, out DataSet outDS)
        {
            FdbReturnCode result = FdbReturnCode.FDB_INVALID_INPUT;

            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash prilerenHash = new PRILEREN.CCF.Hash();
            outDS = null;
            if (order != null)
            {
                List<ActionObject> excludedFeaturesCols = order.ExcludedFeaturesActions;
                prilerenHash.Add("ProductID", 0u);
                prilerenHash.Add("FeatureIdentifier", 1u);
                prilerenHash.Add("Action", 2u);

                foreach (ActionObject excludedFeatureActionObj in excludedFeaturesCols)
                {
                    // Same filter as the license data set: an excluded feature is written only
                    // when its product ID is found among the order's products or product actions.
                    FdbReturnCode retIProduct = order.SearchIProduct(excludedFeatureActionObj.excludeFeature.ProductID);
                    FdbReturnCode retIProductAction = order.SearchIProductAction(excludedFeatureActionObj.excludeFeature.ProductID);

                    if ((retIProduct == FdbReturnCode.FDB_SUCCESS) 
                        || (retIProductAction == FdbReturnCode.FDB_SUCCESS))
                    {
                        // Three values per kept row, matching the ProductID, FeatureIdentifier and
                        // Action columns.
                        data.Add(excludedFeatureActionObj.excludeFeature.ProductID.ToString());
                        data.Add(excludedFeatureActionObj.excludeFeature.FeatureID.ToString());
                        data.Add(excludedFeatureActionObj.Action);
                    }
                }

                outDS = new DataSet(prilerenHash, data);
                result = FdbReturnCode.HASPSRMDB_OK;
            }
            return result;
        }

        /// <summary>
        /// Fills the deleted Orders data set.
        /// </summary>
        /// <param name="inOrders">Collection of Order objects.</param>
        /// <param name="outDS">The filled data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateDeletedOrderDS(List<Order> inOrders, out DataSet outDS)
        {
            // Builds a one-column data set of order IDs from full Order objects; the overload
            // below does the same from bare IDs.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash orderHash = new PRILEREN.CCF.Hash();
            //Parameters initialization
            outDS = null;
            if (inOrders != null)
            {
                orderHash.Add("OrderID", 0u);

                foreach (Order orderObj in inOrders)
                {
                    // Only the ID is taken from each order, so orders 3 and 8 give the rows "3"
                    // and "8".
                    data.Add(orderObj.ID.ToString());
                }

                outDS = new DataSet(orderHash, data);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }

        /// <summary>
        /// Filles the data set with informaton about deleted orders.
        /// </summary>
        /// <param name="inOrderIDs">Order identifiers to be set into DS.</param>
        /// <param name="outDS">The preperted data set.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode CreateDeletedOrderDS(List<int> inOrderIDs, out DataSet outDS)
        {
            //Parameters initialization
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            ArrayList data = new ArrayList();
            PRILEREN.CCF.Hash orderHash = new PRILEREN.CCF.Hash();
            outDS = null;

            // A null list fails with FDB_INVALID_INPUT and leaves outDS null; an empty list gives
            // an empty one-column data set with success.
            if (inOrderIDs != null)
            {
                orderHash.Add("OrderID", 0u);

                foreach (int curOrderID in inOrderIDs)
                {
                    data.Add(curOrderID.ToString());
                }

                outDS = new DataSet(orderHash, data);
                retCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return retCode;
        }
        #endregion

        #region Create Object functions
        #region Add functions

        /// <summary>
        /// Adds the features to vendor.
        /// </summary>
        /// <param name="inDataSet">The in data set.</param>
        /// <param name="refIVendor">The in i vendor.</param>
        private FdbReturnCode AddFeaturesToVendor(PRILEREN.CCF.DataSet inDataSet, ref IVendor refIVendor)
        {
            // Reads features from the data set, starting at its current row, and hands each one to
            // the vendor. refIVendor has to be a Vendor instance, because the as cast otherwise
            // yields null and nothing is read.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            uint numOfRows = inDataSet.Rows();
            Feature featureObj = null;
            Vendor vendorObj = refIVendor as Vendor;

            if (refIVendor != null && vendorObj != null && inDataSet != null)
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                if (numOfRows > 0)
                {
                    // The loop stops at whichever comes first, the row count or the end of the
                    // data set. MoveNext advances the cursor after every row.
                    for (int i = 0; i < numOfRows && inDataSet.Eof() == 0; i++)
                    {
                        // The vendor ID passed in is stamped on the feature. Each feature is added
                        // to the vendor whatever this call returned, and the method returns the
                        // code from the last row.
                        retCode = ExtractFeatureFromDS(out featureObj, ref inDataSet, refIVendor.VendorID);
                        vendorObj.AddFeature(featureObj);
                        inDataSet.MoveNext();
                    }
                }
            }
            return retCode;
        }

         /// <summary>
        /// Adds the products to vendor.
        /// </summary>
        /// <param name="inDataSet">The in data set.</param>
        /// <param name="refIVendor">The in i vendor.</param>
        private FdbReturnCode AddProductsToVendor(PRILEREN.CCF.DataSet inDataSet, ref IVendor refIVendor)
        {
            // Works like AddFeaturesToVendor, with ExtractProductFromDS building each product from
            // the current row and the vendor ID.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            uint numOfRows = inDataSet.Rows();
            Product productObj = null;
            Vendor vendorObj = refIVendor as Vendor;

            if (refIVendor != null && vendorObj != null && inDataSet != null)
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                if (numOfRows > 0)
                {
                    for (int i = 0; i < numOfRows && inDataSet.Eof() == 0; i++)
                    {
                        // The result of the last extraction becomes the method's result, so an
                        // earlier failure is not kept once a later row succeeds.
                        retCode = ExtractProductFromDS(out productObj, ref inDataSet, refIVendor.VendorID);
                        vendorObj.AddProduct(productObj);
                        inDataSet.MoveNext();
                    }
                }
            }
            return retCode;
        }

        /// <summary>
        /// Adds the orders to vendor.
        /// </summary>
        /// <param name="inDataSet">The in data set.</param>
        /// <param name="refIVendor">The in i vendor.</param>
        private FdbReturnCode AddOrdersToVendor(PRILEREN.CCF.DataSet inDataSet, ref IVendor refIVendor)
        {
            // Same row loop as the other vendor loaders, but ExtractOrderFromDS is not given the
            // vendor ID.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            uint numOfRows = inDataSet.Rows();
            Order orderObj = null;
            Vendor vendorObj = refIVendor as Vendor;

            if (refIVendor != null && vendorObj != null && inDataSet != null)
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                if (numOfRows > 0)
                {
                    for (int i = 0; i < numOfRows && inDataSet.Eof() == 0; i++)
                    {
                        retCode = ExtractOrderFromDS(out orderObj, ref inDataSet);
                        vendorObj.AddOrder(orderObj);
                        inDataSet.MoveNext();
                    }
                }
            }
            return retCode;
        }

        /// <summary>
        /// Adds the vendors to user.
        /// </summary>
        /// <param name="inDataSet">The in data set.</param>
        /// <param name="refUser">The reference user.</param>
        private FdbReturnCode AddVendorsToUser(PRILEREN.CCF.DataSet inDataSet, ref User refUser)
        {
            // Each row carries only a vendor ID. The full vendor is looked up through
            // GetVendorById rather than built from the row.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            uint numOfRows = inDataSet.Rows();
            int vendorID = -1;
            if (refUser != null && inDataSet != null)
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                if (numOfRows > 0)
                {
                    for (int i = 0; i < numOfRows && inDataSet.Eof() == 0; i++)
                    {
                        // A failed lookup does not change the returned code, so the method reports
                        // HASPSRMDB_OK even when no vendor was added.
                        vendorID = inDataSet.GetValueInt("VendorID");
                        Vendor curVendor = null;
                        // A vendor ID that cannot be resolved is left out.
                        if (this.GetVendorById(vendorID, out curVendor) == FdbReturnCode.HASPSRMDB_OK)
                            refUser.AddVendor(curVendor);
                        inDataSet.MoveNext();
                    }
                }
            }
            return retCode;
        }

        /// <summary>
        /// Adds the items to the customer.
        /// </summary>
        /// <param name="inDataSet">The in data set.</param>
        /// <param name="refCustomer">The in customer.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode AddItemsToCustomer(PRILEREN.CCF.DataSet inDataSet, ref Customer refCustomer)
        {
            // Builds one CustomerItem per row from ItemID, ItemName and ItemValue and appends it
            // to the customer. Nothing inside the loop can turn the result into a failure.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            uint numOfRows = inDataSet.Rows();
            CustomerItem curCustomerItem = null;

            if (refCustomer != null && inDataSet != null)
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                if (numOfRows > 0)
                {
                    for (int i = 0; i < numOfRows && inDataSet.Eof() == 0; i++)
                    {
                        curCustomerItem = new CustomerItem();
                        curCustomerItem.ID = inDataSet.GetValueInt("ItemID");
                        // String columns go through PrilerenGetValueString, while numeric ones use
                        // GetValueInt on the data set directly.
                        curCustomerItem.Name = PrilerenGetValueString("ItemName", inDataSet);
                        curCustomerItem.ItemValue = PrilerenGetValueString("ItemValue", inDataSet);
                        refCustomer.AddCustomerItem(curCustomerItem);
                        inDataSet.MoveNext();
                    }
                }
            }
            return retCode;
        }

        /// <summary>
        /// Adds the roles to user.
        /// </summary>
        /// <param name="inDataSet">The in data set.</param>
        /// <param name="refUser">The reference user.</param>
        private FdbReturnCode AddRolesToUser(PRILEREN.CCF.DataSet inDataSet, ref User refUser)
        {
            // Builds a Role per row from RoleID, RoleName and RoleDescription before deciding
            // whether to attach it.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            uint numOfRows = inDataSet.Rows();
            Role curRole = null;

            if (refUser != null && inDataSet != null)
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                if (numOfRows > 0)
                {
                    for (int i = 0; i < numOfRows && inDataSet.Eof() == 0; i++)
                    {
                        curRole = new Role();
                        curRole.ID = inDataSet.GetValueInt("RoleID");
                        curRole.Name = PrilerenGetValueString("RoleName", inDataSet);
                        curRole.Description = PrilerenGetValueString("RoleDescription", inDataSet);
                        /* Do not display DPAdmin role for users. This role uses for storage server actions only */
                        if (curRole.Name != "DPAdmin")
                            refUser.AddRole(curRole);
                        // MoveNext runs for filtered rows too, so a skipped role still advances
                        // the cursor.
                        inDataSet.MoveNext();
                    }
                }
            }
            return retCode;
        }
        #endregion

        #region Add parameters to hash functions

        /// <summary>
        /// Adds the feature parameters to a given hash object.
        /// </summary>
        /// <param name="inIFeature">The IFeature object</param>
        /// <param name="refHash">The reference PRILEREN.CCF.Hash object.</param>
        private FdbReturnCode AddFeatureParametersToHash(IFeature inIFeature, ref PRILEREN.CCF.Hash refHash)
        {
            // Writes a feature's fields as text into the caller's hash; nothing is added when
            // either argument is null.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            int toInt = 0;

            if (inIFeature != null && refHash != null)
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                refHash.Add("VendorID", inIFeature.VendorID.ToString());
                refHash.Add("Name", inIFeature.Name);
                refHash.Add("Description", inIFeature.Description);
                // The version enum is cast to its integer value before conversion, so the hash
                // carries the number and not the enum name. ExtractFeatureFromDS casts that number
                // back to the enum.
                refHash.Add("FeatureVersion", ((int)inIFeature.Version).ToString());
                refHash.Add("FeatureIdentifier", inIFeature.Identifier.ToString());
                toInt = TranslateBoolToInt(inIFeature.Test);
                refHash.Add("Test", toInt.ToString());
            }
            return retCode;
        }

        /// <summary>
        /// Adds the product parameters to a given hash object.
        /// </summary>
        /// <param name="inIProduct">The IProduct object.</param>
        /// <param name="refHash">The reference PRILEREN.CCF.Hash object.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode AddProductParametersToHash(IProduct inIProduct, ref PRILEREN.CCF.Hash refHash)
        {
            // Fills the hash with the product's fields as text; nothing is added when either
            // argument is null.
            int toInt = 0;
            int scope = 0;
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            if (inIProduct != null && refHash != null)
            {
                scope = inIProduct.ProductScope;
                retCode = FdbReturnCode.HASPSRMDB_OK;
                refHash.Add("VendorID", inIProduct.VendorID.ToString());
                refHash.Add("Name", inIProduct.Name);
                refHash.Add("Description", inIProduct.Description);
                // The Test flag is mapped to 1 or 0 here with a local branch instead of
                // TranslateBoolToInt; toInt stays 0 when Test is false.
                if (inIProduct.Test)
                {
                    toInt = 1;
                }
                refHash.Add("Test", toInt.ToString());
                // ReturnSubData is always sent as "1", as in the order, user and customer hashes.
                refHash.Add("ReturnSubData", "1");
                refHash.Add("LockType", inIProduct.LockType.ToString());
                refHash.Add("ExternalData", inIProduct.ExternalData);
                // The product type enum is sent as its integer value.
                refHash.Add("ProductType", ((int)inIProduct.Type).ToString());
                refHash.Add("LockType", inIProduct.LockType.ToString());
                
                /* if productScope not empty, include it into PRILEREN2Message */
                if (scope > 0)
                {
                    // Any scope of zero or below is left out, so scope 3 is sent as "3" while
                    // scope 0 sends no ProductScope key at all.
                    refHash.Add("ProductScope", scope.ToString());
                }

                refHash.Add("CloneProtection", inIProduct.CloneProtection.ToString());
            }
            return retCode;
        }

        /// <summary>
        /// Adds the order parameters to a given hash object.
        /// </summary>
        /// <param name="inIOrder">The IOrder object.</param>
        /// <param name="refHash">The reference PRILEREN.CCF.Hash object.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode AddOrderParametersToHash(IOrder inIOrder, ref PRILEREN.CCF.Hash refHash)
        {
            // Fills the hash with the order's fields. It can return a validation error while still
            // adding all of them.
            int toInt = 0;
            int toIntAutoDelivery = 0;
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            if (inIOrder != null && refHash != null)
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                refHash.Add("VendorID", inIOrder.VendorID.ToString());
                refHash.Add("Description", inIOrder.Description);
                refHash.Add("KeyCount", inIOrder.KeyCount.ToString());
                toInt = TranslateBoolToInt(inIOrder.Acknowledge);
                refHash.Add("Acknowledge", toInt.ToString());

                // -1 and Int32.MaxValue both mean no customer here, so the key is left out; a
                // customer ID of 42 is sent as "42".
                if (inIOrder.CustomerID != -1 && inIOrder.CustomerID != Int32.MaxValue)
                {
                    refHash.Add("CustomerID", inIOrder.CustomerID.ToString());
                }

                refHash.Add("MaxActivations", inIOrder.MaxActivations.ToString());

                // A product-key order needs at least one activation. With MaxActivations 0 the
                // code becomes FDB_INVALID_MAX_ACTIVATION_KEYS, yet the remaining keys are still
                // added, so callers have to check the result before using the hash.
                if ((inIOrder.Type == OrderType.PRODUCT_KEY) && (inIOrder.MaxActivations < 1))
                {
                    retCode = FdbReturnCode.FDB_INVALID_MAX_ACTIVATION_KEYS;
                }
                refHash.Add("OrderType", ((int)inIOrder.Type).ToString());
                refHash.Add("Priority", inIOrder.Priority.ToString());
                toIntAutoDelivery = TranslateBoolToInt(inIOrder.AutoDelivery);
                refHash.Add("AutoDelivery", toIntAutoDelivery.ToString());
                // OrderRef is sent under the key OrderExternalData.
                refHash.Add("OrderExternalData", inIOrder.OrderRef);
                refHash.Add("ReturnSubData", "1");
            }
            return retCode;
        }

        /// <summary>
        /// Adds the user parameters to a given hash object.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="hash">The hash.</param>
        /// <returns>The execution result.</returns>
        private static FdbReturnCode AddUserParametersToHash(IUser user, ref PRILEREN.CCF.Hash hash)
        {
            // Static, since it uses no instance state. Optional fields are left out of the hash
            // when they hold their empty marker.
            FdbReturnCode status = FdbReturnCode.FDB_INVALID_INPUT;
            int toInt = 0;

            if (user != null && hash != null)
            {
                status = FdbReturnCode.HASPSRMDB_OK;

                // An AccountID of -1 leaves the key out.
                if (user.AccountID != -1)
                {
                    hash.Add("AccountID", user.AccountID.ToString());
                }
                toInt = TranslateBoolToInt(user.Locked);
                hash.Add("Locked", toInt.ToString());

                // User name and password are sent only when they are not the empty string.
                if (user.UserName != string.Empty)
                {
                    hash.Add("UserName", user.UserName);
                }

                hash.Add("Description", user.Description);
                hash.Add("FullName", user.FullName);

                if (user.Password != string.Empty)
                {
                    hash.Add("Password", user.Password);
                }

                hash.Add("Email", user.EMail);
                hash.Add("Description", user.Description);
                hash.Add("ReturnSubData", "1");
                
                // ChannelID is sent only for distribution channel users. HasChannel is sent for
                // every user, as "1" or "0".
                if(user.Type == UserType.DistributionChannel)
                {
                    hash.Add("ChannelID", user.DistributionChannelID.ToString());
                }
                hash.Add("HasChannel", user.Type == UserType.DistributionChannel ? "1" : "0");
            }
            return status;
        }

        /// <summary>
        /// Adds the customer parameters to a given hash object.
        /// </summary>
        /// <param name="inICustomer">The i customer.</param>
        /// <param name="inVendorID">The in vendor ID.</param>
        /// <param name="refHash">The ref hash.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode AddCustomerParametersToHash(ICustomer inICustomer, int inVendorID, ref PRILEREN.CCF.Hash refHash)
        {
            // The vendor ID comes from the argument, not from the customer object. Reference is
            // written under ExternalData and eMail under Email.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            if (inICustomer != null && refHash != null)
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                refHash.Add("CustomerID", inICustomer.ID.ToString());
                refHash.Add("VendorID", inVendorID.ToString());
                refHash.Add("Name", inICustomer.Name);
                refHash.Add("Description", inICustomer.Description);
                refHash.Add("Phone", inICustomer.Phone);
                refHash.Add("Fax", inICustomer.Fax);
                refHash.Add("Email", inICustomer.eMail);
                refHash.Add("ExternalData", inICustomer.Reference);
                refHash.Add("Address", inICustomer.Address);
                refHash.Add("ZipCode", inICustomer.ZipCode);
                refHash.Add("Contact", inICustomer.Contact);
                refHash.Add("ReturnSubData", "1");
            }
            return retCode;
        }
        #endregion

        #region Add to container functions

        /// <summary>
        /// Adds the features to a given product.
        /// </summary>
        /// <param name="inFeatureDS">The in feature DS.</param>
        /// <param name="refProduct">The reference product.</param>
        /// <param name="inIVendor">The in I vendor.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode AddFeaturesToProduct(PRILEREN.CCF.DataSet inFeatureDS, ref Product refProduct, IVendor inIVendor)
        {
            // Unlike the vendor loaders, this one stops at the first row whose feature cannot be
            // extracted and returns that failure.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            uint numOfRows = 0;
            ProductFeature curProductFeature = null;

            if ((inFeatureDS != null) && (refProduct != null) && (inIVendor != null))
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                numOfRows = inFeatureDS.Rows();

                if (numOfRows > 0)
                {
                    // If the loop body never runs because the data set is already at its end, this
                    // code is what gets returned; with zero rows the method returns HASPSRMDB_OK
                    // instead.
                    retCode = FdbReturnCode.FDB_NO_PRODUCT_FEATURES;
                    for (int i = 0; i < numOfRows && inFeatureDS.Eof() == 0; i++)
                    {
                        // Each feature is resolved against the given vendor and tied to this
                        // product's ID.
                        retCode = ExtractProductFeatureFromDS(ref inFeatureDS, inIVendor, refProduct.ID, out curProductFeature);

                        if ((retCode != FdbReturnCode.HASPSRMDB_OK) || (curProductFeature == null))
                        {
                            break;
                        }

                        // The code from AddProductFeature becomes the running result, so after a
                        // full pass the method returns the result of the last addition.
                        retCode = refProduct.AddProductFeature(curProductFeature);
                        inFeatureDS.MoveNext();
                    }
                }
            }

            return retCode;
        }

        /// <summary>
        /// Adds the memories to a given product.
        /// </summary>
        /// <param name="inMemoriesDS">The in memories DS.</param>
        /// <param name="refProduct">The in product.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode AddMemoriesToProduct(PRILEREN.CCF.DataSet inMemoriesDS, ref Product refProduct)
        {
            // Creates one Memory per row and adds it to the product. The product ID is taken from
            // the product, not from the row.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            uint numOfRows = 0;
            Memory curMemoryColumn = null;
            if ((inMemoriesDS != null) && (refProduct != null))
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                numOfRows = inMemoriesDS.Rows();
                if (numOfRows > 0)
                {
                    for (uint i = 0; i < numOfRows && inMemoriesDS.Eof() == 0; i++)
                    {
                        curMemoryColumn = new Memory();
                        curMemoryColumn.Name = PrilerenGetValueString("MemoryName", inMemoriesDS);
                        curMemoryColumn.ID = inMemoriesDS.GetValueInt("MemoryID");
                        // MemoryFileName and MemoryType are read as integers, the same values
                        // CreateMemoriesDS writes as text.
                        curMemoryColumn.MemoryFileName = inMemoriesDS.GetValueInt("MemoryFileName");
                        curMemoryColumn.Type = inMemoriesDS.GetValueInt("MemoryType");
                        curMemoryColumn.ProductID = refProduct.ID;
                        refProduct.AddMemory(curMemoryColumn);
                        inMemoriesDS.MoveNext();
                    }
                }
            }
            return retCode;
        }

        /// <summary>
        /// Adds the MemorySegments to a given product.
        /// </summary>
        /// <param name="inMemorySegmentsDS">The in Memory segments DS.</param>
        /// <param name="inProduct">The inproduct.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode AddMemorySegmentsToMemory(PRILEREN.CCF.DataSet inMemorySegmentsDS, Product inProduct)
        {
            // Segments are attached by name to memories already on the product, so the product's
            // Memories list has to be filled first, for example by AddMemoriesToProduct.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            uint numOfRows = 0;
            MemorySegment curMemorySegmentColumn = null;

            if ((inMemorySegmentsDS != null) && (inProduct != null))
            {
                numOfRows = inMemorySegmentsDS.Rows();
                retCode = FdbReturnCode.HASPSRMDB_OK;
                if (numOfRows > 0)
                {
                    for (int i = 0; i < numOfRows && inMemorySegmentsDS.Eof() == 0; i++)
                    {
                        // This new object is replaced at once by the out parameter of
                        // ExtractMemorySegmentFromDS.
                        curMemorySegmentColumn = new MemorySegment();
                        // The returned code is that of the last extraction, and the segment is
                        // attached whatever this call returned.
                        retCode = ExtractMemorySegmentFromDS(out curMemorySegmentColumn, ref inMemorySegmentsDS);

                        // A segment is added to every memory whose Name equals its MemoryName; one
                        // that matches no memory is dropped without error. The foreach casts each
                        // IMemory to Memory.
                        foreach (Memory mem in inProduct.Memories)
                        {
                            if (mem.Name == curMemorySegmentColumn.MemoryName)
                            {
                                mem.AddMemorySegment(curMemorySegmentColumn);
                            }
                        }

                        inMemorySegmentsDS.MoveNext();
                    }
                }
            }
            return retCode;
        }

        /// <summary>
        /// Adds the products to an order.
        /// </summary>
        /// <param name="inDataSet">The in data set.</param>
        /// <param name="refOrder">The in order.</param>
        /// <param name="inIVendor">The in I vendor.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode AddProductsToOrder(PRILEREN.CCF.DataSet inDataSet, ref Order refOrder, IVendor inIVendor)
        {
            // Each row names a product by ID. The product is looked up in the vendor's product
            // list rather than read from the row.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            uint numOfRows = 0;
            IProduct curProduct = null;

            if ((inDataSet != null) && (refOrder != null) && (inIVendor != null))
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                numOfRows = inDataSet.Rows();

                if (numOfRows > 0)
                {
                    List<IProduct> vendorProductsList = null;
                    int orderColProdID = -1;
                    // The vendor's products are fetched once before the row loop and reused for
                    // every row.
                    inIVendor.GetProducts(out vendorProductsList);

                    for (int i = 0; i < numOfRows && inDataSet.Eof() == 0; i++)
                    {
                        orderColProdID = inDataSet.GetValueInt("ProductID");
                        // The foreach casts each IProduct to Product. A row whose ProductID
                        // matches no vendor product adds nothing to the order.
                        foreach (Product prod in vendorProductsList)
                        {
                            if (prod.ID == orderColProdID)
                            {
                                curProduct = prod;

                                // HaspGetProductData fills in the product's details through the
                                // curProduct reference before it is wrapped in an OrderProduct. On
                                // failure the break ends only the search for this row; the row
                                // loop still moves on, and a later lookup can overwrite the
                                // failure code.
                                retCode = HaspGetProductData(ref curProduct, inIVendor);
                                if (retCode != FdbReturnCode.HASPSRMDB_OK)
                                {
                                    break;
                                }
                                OrderProduct ord = new OrderProduct(prod);
                                // The row's Sequence value sets the product's position in the
                                // order.
                                ord.Sequense = inDataSet.GetValueInt("Sequence");
                                refOrder.AddOrderProduct(ord);
                            }
                        }
                        inDataSet.MoveNext();
                    }
                }
            }
            return retCode;
        }

        /// <summary>
        /// Adds the license free parameters to an order.
        /// </summary>
        /// <param name="inDataSet">The in data set.</param>
        /// <param name="refOrder">The in order.</param>
        /// <param name="inIVendor">The in I vendor.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode AddLicenseFreeParamsToOrder(PRILEREN.CCF.DataSet inDataSet, ref Order refOrder, IVendor inIVendor)
        {
            // Each row gives a product ID, a feature identifier and license text; the matching
            // ProductFeature is searched for in every vendor product.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            uint numOfRows = 0;
            List<IProduct> inProductsList = null;
            int curProdId = -1;
            int curFeatureId = -1;
            ProductFeature curProductFeature = null;

            if ((inDataSet != null) && (refOrder != null) && (inIVendor != null))
            {
                // The result is not set before the loop, so with zero rows control goes straight
                // to the success assignment below.
                numOfRows = inDataSet.Rows();

                if (numOfRows > 0)
                {
                    for (int i = 0; i < numOfRows && inDataSet.Eof() == 0; i++)
                    {
                        curProdId = inDataSet.GetValueInt("ProductID");
                        curFeatureId = inDataSet.GetValueInt("FeatureIdentifier");

                        // The vendor's product list is fetched again for every row.
                        inIVendor.GetProducts(out inProductsList);

                        foreach (Product innerProduct in inProductsList)
                        {
                            // Every product whose search returns HASPSRMDB_OK yields a parameter.
                            // A match in two products adds two parameters for one row, and a row
                            // with no match adds none.
                            retCode = innerProduct.SearchForProductFeature(curProdId, curFeatureId, out curProductFeature);
                            if (retCode == FdbReturnCode.HASPSRMDB_OK)
                            {
                                LicenseFreeParameter licenceFreeParam = new LicenseFreeParameter(curProductFeature);
                                // The LicenseData text of the current row is copied onto the
                                // parameter.
                                licenceFreeParam.Parameter = PrilerenGetValueString("LicenseData", inDataSet);
                                refOrder.AddLicenseFreeParams(licenceFreeParam);
                            }
                        }
                        inDataSet.MoveNext();
                    }
                }
                retCode = FdbReturnCode.HASPSRMDB_OK;       //Due to fact that some old orders may contain no license data
            }
            return retCode;
        }

        /// <summary>
        /// Adds the excluded features to an order.
        /// </summary>
        /// <param name="dataSet">The in data set.</param>
        /// <param name="order">The in order.</param>
        /// <param name="vendor">The vendor.</param>
        /// <returns>The execution result.</returns>
        private FdbReturnCode AddExcludedFeaturesToOrder(PRILEREN.CCF.DataSet dataSet, Order order, IVendor vendor)
        {
            // Mirrors AddLicenseFreeParamsToOrder but records only product and feature, without
            // license text.
            FdbReturnCode result = FdbReturnCode.FDB_INVALID_INPUT;

            if ((dataSet != null) && (order != null) && (vendor != null))
            {
                // The brace-less for loop is the only body of this if, so the success assignment
                // after it runs for any row count.
                uint numOfRows = dataSet.Rows();

                if (numOfRows > 0)
                    for (int i = 0; i < numOfRows && dataSet.Eof() == 0; i++)
                    {
                        int curProdId = dataSet.GetValueInt("ProductID");
                        int curFeatureId = dataSet.GetValueInt("FeatureIdentifier");

                        List<IProduct> products;
                        vendor.GetProducts(out products);

                        foreach (Product product in products)
                        {
                            ProductFeature curProductFeature;
                            result = product.SearchForProductFeature(curProdId, curFeatureId, out curProductFeature);

                            if (result == FdbReturnCode.HASPSRMDB_OK)
                            {
                                // The excluded feature keeps the row's product ID and the found
                                // feature's Identifier cast to int.
                                ExcludedFeature excludedFeature = new ExcludedFeature(curProdId, (int)curProductFeature.Feature.Identifier);
                                order.AddExcludedFeature(excludedFeature);
                            }
                        }
                        dataSet.MoveNext();
                    }
                result = FdbReturnCode.HASPSRMDB_OK;       //Due to fact that some old orders may contain no license data
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Extracts the feature from data set.
        /// </summary>
        /// <param name="outFeature">The out feature.</param>
        /// <param name="inDataSet">The in data set.</param>
        /// <param name="inVendorID">The in vendor ID.</param>
        private FdbReturnCode ExtractFeatureFromDS(out Feature outFeature, ref PRILEREN.CCF.DataSet inDataSet, int inVendorID)
        {
            // Reads one feature from the data set's current row without moving the cursor; the
            // caller advances it with MoveNext.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            outFeature = null;
            if (inDataSet != null)
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;
                outFeature = new Feature();
                outFeature.VendorID = inVendorID;
                outFeature.ID = inDataSet.GetValueInt("FeatureID");
                outFeature.Name = PrilerenGetValueString("Name", inDataSet);
                outFeature.Description = PrilerenGetValueString("Description", inDataSet);
                // The identifier is read as unsigned, while the other numeric columns use
                // GetValueInt.
                outFeature.Identifier = inDataSet.GetValueUnsignedInt("FeatureIdentifier");
                // Version and status are cast straight from their integer columns to the enums; in
                // C# a number with no named member still casts without error.
                outFeature.Version = (FeatureVersions)inDataSet.GetValueInt("FeatureVersion");
                outFeature.Status = (StatusType)inDataSet.GetValueInt("StatusID");
                // Test and AutoCreated are stored as integers and turned into booleans by
                // TranslateIntToBool.
                outFeature.Test = TranslateIntToBool(inDataSet.GetValueInt("Test"));
                outFeature.AutoCreated = TranslateIntToBool(inDataSet.GetValueInt("AutoCreated"));
            }
            return retCode;
        }
        #endregion
    }
}
