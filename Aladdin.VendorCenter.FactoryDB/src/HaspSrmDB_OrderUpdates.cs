/*
 * These methods send order, mail-notification, production, master-licence and session requests to
 * a server through InvokeCommand, and turn the replies into domain objects. Each request is a
 * PRILEREN.CCF Hash of string values. Tabular data goes in a DataSet built from a column map
 * (column name to zero-based index) and a flat ArrayList that holds the row values one row after
 * another. Replies are read by walking a returned DataSet: read the current row, then MoveNext,
 * until Eof or the row count is reached. Free-parameter changes take two steps:
 * HaspAddFreeParameterToOrder queues Delete/Add actions on an Order, and HaspUpdateOrderFreeParams
 * later sends that queue.
 */
using System;
using System.Collections.Generic;
using PRILEREN.CCF;

namespace Aladdin.VendorCenter.FactoryDB
{
    public partial class HaspSrmDB
    {
        /// <summary>
        /// Looks up the vendor by id with GetIVendorById and passes it to the overload that takes a
        /// ref IVendor. If the lookup fails, its return code is returned and the order is not
        /// inserted. The initial FDB_INVALID_INPUT is always overwritten by the lookup result.
        /// </summary>
        public FdbReturnCode HaspInsertOrder(ref IOrder refIOrder, int inVendorID)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            IVendor vendor = null;
            retCode = GetIVendorById(inVendorID, out vendor);
            if (retCode == FdbReturnCode.HASPSRMDB_OK)
            {
                retCode = HaspInsertOrder(ref refIOrder, ref vendor);
            }
            return retCode;
        }



        /// <summary>
        /// Same pattern as the vendor-id insert. The vendor is resolved first, and the order is
        /// updated only when the lookup returns HASPSRMDB_OK. Otherwise the lookup's code goes back
        /// to the caller unchanged.
        /// </summary>
        public FdbReturnCode HaspUpdateOrder(ref IOrder refIOrder, int inVendorID)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            IVendor vendor = null;
            retCode = GetIVendorById(inVendorID, out vendor);
            if (retCode == FdbReturnCode.HASPSRMDB_OK)
            {
                retCode = HaspUpdateOrder(ref refIOrder, ref vendor);
            }
            return retCode;
        }

        /// <summary>
        /// Sends the free-parameter actions queued on the order as one HASPOrderUpdateOrder
        /// request. The request carries the order's own parameters from AddOrderParametersToHash,
        /// its OrderID and a LicenseDataDS dataset. Call HaspAddFreeParameterToOrder first, because
        /// rows come only from the order's queued LicenceFreeParametersActions.
        /// </summary>
        public FdbReturnCode HaspUpdateOrderFreeParams(ref IOrder refIOrder)
        {

            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            PRILEREN.CCF.Hash hParams = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hIn;
            // The as-cast yields null for a null refIOrder and for any IOrder that is not an
            // Order, and both cases return FDB_INVALID_INPUT without a server call.
            Order InOrder = refIOrder as Order;
            if (InOrder != null)
            {
                // If building the base parameters fails, that code is returned and nothing is
                // sent. The not-found remapping below still checks it.
                retCode = AddOrderParametersToHash(refIOrder, ref hParams);
                if (retCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    hParams.Add("OrderID", refIOrder.ID.ToString());
                    PRILEREN.CCF.DataSet dsLicenseData = null;
                    System.Collections.ArrayList listLicenseData = new System.Collections.ArrayList();
                    //creating the order CCF command format
                    PRILEREN.CCF.Hash h1 = new PRILEREN.CCF.Hash();
                    // Maps column names to positions. Each row in listLicenseData must add exactly
                    // four values in this order. For example, two queued actions give eight list
                    // entries, which the DataSet reads as two rows.
                    h1.Add("ProductID", (uint)0);
                    h1.Add("FeatureIdentifier", (uint)1);
                    h1.Add("LicenseData", (uint)2);
                    h1.Add("Action", (uint)3);

                    // One row per queued action. Actions from HaspAddFreeParameterToOrder come in
                    // Delete/Add pairs, so each parameter gives a Delete row followed by an Add
                    // row. With no queued actions, an empty dataset is still attached and sent.
                    foreach (ActionObject currFreeParamAction in InOrder.LicenceFreeParametersActions)
                    {
                        listLicenseData.Add(currFreeParamAction.licenseFreeParameter.ProductID.ToString());
                        listLicenseData.Add(currFreeParamAction.licenseFreeParameter.FeatureID.ToString());
                        // The parameter text and the action string are added as they are, while
                        // the product and feature ids are converted to strings.
                        listLicenseData.Add(currFreeParamAction.licenseFreeParameter.Parameter);
                        listLicenseData.Add(currFreeParamAction.Action);
                    }

                    dsLicenseData = new DataSet(h1, listLicenseData);
                    hParams.Add("LicenseDataDS", dsLicenseData);


                    // The free-memory and excluded-feature updates use this same command name and
                    // differ from this method only in the dataset key they attach.
                    retCode = this.InvokeCommand("HASPOrder", "HASPOrderUpdateOrder", hParams, out hIn);
                }
                // A server no-data reply is reported as FDB_ORDER_DOES_NOT_EXIST, so callers see
                // one code for a missing order.
                if ((retCode == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND))
                {
                    retCode = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
                }
            }
            return retCode;
        }

        /// <summary>
        /// Sends memory-segment changes for an order in one HASPOrderUpdateOrder request. Segments
        /// to delete and segments to add are merged into a single MemorySegmentsDS dataset, and
        /// each row is marked with its action. Both lists must be non-null, because foreach over a
        /// null list throws a NullReferenceException.
        /// </summary>
        public FdbReturnCode HaspUpdateOrderFreeMemories(ref IOrder refIOrder, List<IMemorySegment> segmentsToDelete, List<IMemorySegment> segmentsToAdd)
        {

            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            PRILEREN.CCF.Hash hParams = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hIn;
            Order InOrder = refIOrder as Order;
            if (InOrder != null)
            {
                retCode = AddOrderParametersToHash(refIOrder, ref hParams);
                if (retCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    hParams.Add("OrderID", refIOrder.ID.ToString());
                    PRILEREN.CCF.DataSet dsMemorySegments = null;
                    System.Collections.ArrayList listMemorySegments = new System.Collections.ArrayList();
                    //creating the order CCF command format
                    PRILEREN.CCF.Hash h1 = new PRILEREN.CCF.Hash();
                    // Six columns per row. Each loop below must add its values in exactly this
                    // order, ending with the action string.
                    h1.Add("OrderMemorySegmentID", (uint)0);
                    h1.Add("MemorySegmentID", (uint)1);
                    h1.Add("MemoryData", (uint)2);
                    h1.Add("MemorySize", (uint)3);
                    h1.Add("MemoryOffset", (uint)4);
                    h1.Add("Action", (uint)5);

                    // All deletions are written before all additions, so a segment that appears in
                    // both lists produces a Delete row and then an Add row. The typed foreach
                    // casts each element to MemorySegment, and any other IMemorySegment
                    // implementation throws an InvalidCastException.
                    foreach (MemorySegment curDeleteSegment in segmentsToDelete)
                    {
                        listMemorySegments.Add(curDeleteSegment.OrderMemorySegmentID.ToString());
                        listMemorySegments.Add(curDeleteSegment.ID.ToString());
                        // MemoryData goes in as it is, while the numeric fields are sent as
                        // strings.
                        listMemorySegments.Add(curDeleteSegment.MemoryData);
                        listMemorySegments.Add(curDeleteSegment.MemorySize.ToString());
                        listMemorySegments.Add(curDeleteSegment.MemoryOffset.ToString());
                        listMemorySegments.Add("Delete");
                    }

                    // Same six values as the delete rows, marked Add. With both lists empty, a
                    // zero-row dataset is still sent.
                    foreach (MemorySegment currAddSegment in segmentsToAdd)
                    {
                        listMemorySegments.Add(currAddSegment.OrderMemorySegmentID.ToString());
                        listMemorySegments.Add(currAddSegment.ID.ToString());
                        listMemorySegments.Add(currAddSegment.MemoryData);
                        listMemorySegments.Add(currAddSegment.MemorySize.ToString());
                        listMemorySegments.Add(currAddSegment.MemoryOffset.ToString());
                        listMemorySegments.Add("Add");
                    }

                    dsMemorySegments = new DataSet(h1, listMemorySegments);
                    hParams.Add("MemorySegmentsDS", dsMemorySegments);


                    retCode = this.InvokeCommand("HASPOrder", "HASPOrderUpdateOrder", hParams, out hIn);
                }
                if ((retCode == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND))
                {
                    retCode = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
                }
            }
            return retCode;
        }

        /// <summary>
        /// Replaces an order's excluded-feature set in one HASPOrderUpdateOrder request. Unlike the
        /// free-parameter and memory updates, it needs only a positive order id and sends just
        /// OrderID and ExcludedFeaturesDS, without calling AddOrderParametersToHash.
        /// </summary>
        public FdbReturnCode UpdateOrderExcludedFeatures(int orderID, List<ExcludedFeature> oldExcludedFeatures, List<ExcludedFeature> newExcludedFeatures)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            // A zero or negative id returns FDB_INVALID_INPUT without contacting the server.
            if (orderID > 0)
            {
                //Order the Update related parameters
                System.Collections.ArrayList listExcludedFeatureData = new System.Collections.ArrayList();
                PRILEREN.CCF.Hash h1 = new PRILEREN.CCF.Hash();
                // Three columns, so each feature adds exactly three values.
                h1.Add("ProductID", (uint)0);
                h1.Add("FeatureIdentifier", (uint)1);
                h1.Add("Action", (uint)2);

                // Old features become Delete rows first, then new ones become Add rows. For
                // example, old {(1,5)} and new {(1,7)} give the entries
                // "1","5","Delete","1","7","Add", which form two rows. Both lists must be
                // non-null.
                foreach (ExcludedFeature currExcludedFeature in oldExcludedFeatures)
                {
                    listExcludedFeatureData.Add(currExcludedFeature.ProductID.ToString());
                    listExcludedFeatureData.Add(currExcludedFeature.FeatureID.ToString());
                    listExcludedFeatureData.Add("Delete");
                }

                foreach (ExcludedFeature currExcludedFeature in newExcludedFeatures)
                {
                    listExcludedFeatureData.Add(currExcludedFeature.ProductID.ToString());
                    listExcludedFeatureData.Add(currExcludedFeature.FeatureID.ToString());
                    listExcludedFeatureData.Add("Add");
                }

                PRILEREN.CCF.DataSet retDataSet = new DataSet(h1, listExcludedFeatureData);

                PRILEREN.CCF.Hash hParams = new PRILEREN.CCF.Hash();
                hParams.Add("OrderID", orderID.ToString());
                hParams.Add("ExcludedFeaturesDS", retDataSet);

                //now invoke the command


                PRILEREN.CCF.Hash hIn;
                retCode = this.InvokeCommand("HASPOrder", "HASPOrderUpdateOrder", hParams, out hIn);
                // Not-found replies are remapped in the same way as the other order updates.
                if ((retCode == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND))
                {
                    retCode = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
                }
            }

            return retCode;
        }
        /// <summary>
        /// Rejects a non-positive vendor id with FDB_INVALID_VENDOR_ID, and in that case outOrders
        /// stays null. Otherwise it resolves the vendor and wraps the single status in a
        /// one-element list for the overload that takes a vendor object and a status list. Paging
        /// data is passed through by ref.
        /// </summary>
        public FdbReturnCode HaspGetOrdersByFilter(int inVendorID, ObjectFilter inFilter, string inRef, OrderStatusType inStatus, ref PagingData refPagingData, out List<IOrder> outOrders)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_VENDOR_ID;
            IVendor vendor = null;
            outOrders = null;
            if (inVendorID > 0)
            {
                retCode = GetIVendorById(inVendorID, out vendor);
                if (retCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    List<OrderStatusType> statusList = new List<OrderStatusType>();
                    statusList.Add(inStatus);
                    retCode = HaspGetOrdersByFilter(ref vendor, inFilter, inRef, statusList, ref refPagingData, out outOrders);
                }
            }
            return retCode;
        }



        /// <summary>
        /// A convenience overload. A fresh PagingData is passed in, and whatever paging the search
        /// writes to it is discarded.
        /// </summary>
        public FdbReturnCode HaspGetOrdersByFilter(int inVendorID, ObjectFilter inFilter, string inRef, OrderStatusType inStatus, out List<IOrder> outOrders)
        {
            PagingData temp = new PagingData();
            return HaspGetOrdersByFilter(inVendorID, inFilter, inRef, inStatus, ref temp, out outOrders);
        }



        /// <summary>
        /// Deletes a single order by wrapping its id in a one-element list for
        /// CreateDeletedOrderDS, which builds the OrdersDS dataset.
        /// </summary>
        public FdbReturnCode HaspDeleteOrder(int inIOrderID)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            PRILEREN.CCF.Hash h1 = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hOut;

            if (inIOrderID > 0)
            {
                List<int> LstOrderId = new List<int>();
                LstOrderId.Add(inIOrderID);
                PRILEREN.CCF.DataSet dsOrders = null;
                CreateDeletedOrderDS(LstOrderId, out dsOrders);
                h1.Add("OrdersDS", dsOrders);

                retCode = this.InvokeCommand("HASPOrder", "HASPOrderDeleteOrder", h1, out hOut);
                // Both the no-data and the parameter-missing server codes are reported as
                // FDB_ORDER_DOES_NOT_EXIST.
                if ((retCode == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND) || (retCode == FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB))
                {
                    retCode = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
                }
            }
            return retCode;
        }

        /// <summary>
        /// Sends only the OrderID. A non-positive id returns FDB_INVALID_INPUT, and a no-data reply
        /// becomes FDB_ORDER_DOES_NOT_EXIST.
        /// </summary>
        public FdbReturnCode HaspUnFinalizeOrder(int inIOrderID)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            PRILEREN.CCF.Hash h1 = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hOut;
            if (inIOrderID > 0)
            {
                h1.Add("OrderID", inIOrderID.ToString());
                retCode = this.InvokeCommand("HASPOrder", "HASPOrderUnfinalizeOrder", h1, out hOut);
                if ((retCode == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND))
                {
                    retCode = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
                }
            }
            return retCode;
        }


        /// <summary>
        /// Makes no server call. It only queues actions on the in-memory Order, which
        /// HaspUpdateOrderFreeParams later sends. It returns HASPSRMDB_OK only when refIOrder is a
        /// non-null Order, and FDB_INVALID_INPUT otherwise.
        /// </summary>
        public FdbReturnCode HaspAddFreeParameterToOrder(int inProductID, int inFeatureID, string inParameter, ref IOrder refIOrder)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            LicenseFreeParameter licence = null;
            Order order = null;
            if (refIOrder != null)
            {
                order = refIOrder as Order;
                if (order != null)
                {
                    licence = new LicenseFreeParameter(inProductID, inFeatureID, inParameter);
                    // Both actions share the same LicenseFreeParameter instance, so the Delete and
                    // Add rows carry identical product, feature and parameter values. The Delete
                    // is queued before the Add.
                    ActionObject deleteActionObject = new ActionObject(licence, "Delete");
                    ActionObject addActionObject = new ActionObject(licence, "Add");
                    order.AddLicenceFreeParameterAction(deleteActionObject);
                    order.AddLicenceFreeParameterAction(addActionObject);
                    retCode = FdbReturnCode.HASPSRMDB_OK;
                }
            }
            return retCode;
        }


        /// <summary>
        /// outFreeParameters is always a new list, so it is empty rather than null on failure. A
        /// non-positive id gives FDB_INVALID_INPUT. Otherwise the code is the InvokeCommand result,
        /// and a missing FreeParamsDS or a zero-row dataset still returns HASPSRMDB_OK with an
        /// empty list.
        /// </summary>
        public FdbReturnCode HaspGetOrderFreeParameters(int inOrderID, out List<LicenseFreeParameter> outFreeParameters)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVOKER_GENERAL_ERROR;
            outFreeParameters = new List<LicenseFreeParameter>();
            if (inOrderID > 0)
            {
                PRILEREN.CCF.Hash h1 = new PRILEREN.CCF.Hash();
                PRILEREN.CCF.Hash hOut;
                h1.Add("OrderID", inOrderID.ToString());

                retCode = this.InvokeCommand("HASPOrder", "HASPOrderGetFreeParameters", h1, out hOut);
                if (retCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    PRILEREN.CCF.DataSet retDataSet = null;
                    retDataSet = hOut.GetValueDataSet("FreeParamsDS");
                    if (retDataSet != null)
                    {
                        uint numRows = retDataSet.Rows();
                        if (numRows > 0)
                        {
                            // Stops at the reported row count or at Eof, whichever comes first. A
                            // cursor that ends early therefore gives a shorter list without an
                            // error.
                            for (int i = 0; ((i < (long)numRows) && retDataSet.Eof() == 0); i++)
                            {
                                int productID = retDataSet.GetValueInt("ProductID");
                                int productLockType = retDataSet.GetValueInt("ProductLockType");
                                int featureID = retDataSet.GetValueInt("FeatureIdentifier");
                                // Integer columns are read with GetValueInt directly, and string
                                // columns go through PrilerenGetValueString.
                                string featureName = PrilerenGetValueString("FeatureName", retDataSet);
                                string paramName = PrilerenGetValueString("ParameterName", retDataSet);
                                string paramValue = PrilerenGetValueString("ParameterValue", retDataSet);
                                int productScopeId = retDataSet.GetValueInt("ProductScope");
                                string productScopeName = PrilerenGetValueString("ProductScopeName", retDataSet);

                                // Convert.ToBoolean on an int gives false for 0 and true for any
                                // other value.
                                bool freeParamsSupplied = Convert.ToBoolean(
                                    retDataSet.GetValueInt("IsFullFreeParams"));

                                LicenseFreeParameter currLicenseFreeParameter = new LicenseFreeParameter(productID,
                                    productLockType, featureID, featureName, paramName,
                                    paramValue, productScopeId, productScopeName,
                                    freeParamsSupplied);

                                outFreeParameters.Add(currLicenseFreeParameter);

                                // Advances the cursor after the row is read. Without this, every
                                // iteration would read the first row again.
                                retDataSet.MoveNext();
                            }
                        }
                    }
                }
            }
            else
            {
                retCode = FdbReturnCode.FDB_INVALID_INPUT;
            }
            return retCode;
        }

        /// <summary>
        /// Reads an order's free memory segments from MemorySegmentsDS. The output list is always
        /// allocated. A non-positive id gives FDB_INVALID_INPUT, and success with no dataset or no
        /// rows returns an empty list.
        /// </summary>
        public FdbReturnCode HaspGetOrderFreeMemorySegments(int inOrderID, out List<IMemorySegment> outFreeMemorySegments)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVOKER_GENERAL_ERROR;
            outFreeMemorySegments = new List<IMemorySegment>();
            MemorySegment currMemorySegment = null;
            if (inOrderID > 0)
            {
                PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
                PRILEREN.CCF.Hash hOut;
                hIn.Add("OrderID", inOrderID.ToString());

                retCode = this.InvokeCommand("HASPOrder", "HASPOrderGetOrderFreeMemory", hIn, out hOut);
                if (retCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    PRILEREN.CCF.DataSet retDataSet = null;
                    retDataSet = hOut.GetValueDataSet("MemorySegmentsDS");
                    if (retDataSet != null)
                    {
                        uint numRows = retDataSet.Rows();
                        if (numRows > 0)
                        {
                            for (int i = 0; ((i < (long)numRows) && retDataSet.Eof() == 0); i++)
                            {
                                // A new MemorySegment is created for each row. Each one is stored
                                // in the list, so reusing one instance would leave every entry
                                // pointing at the last row's values.
                                currMemorySegment = new MemorySegment();
                                currMemorySegment.SegmentID = retDataSet.GetValueInt("MemorySegmentID");
                                currMemorySegment.MemorySegmetType = retDataSet.GetValueInt("MemoryType");
                                currMemorySegment.MemoryOffset = retDataSet.GetValueInt("MemoryOffset");
                                currMemorySegment.MemorySize = retDataSet.GetValueInt("MemorySize");
                                // The name, description and ProductMemoryData are read with
                                // GetValueString directly, while MemoryData goes through
                                // PrilerenGetValueString.
                                currMemorySegment.MemorySegmentName = retDataSet.GetValueString("SegmentName");
                                currMemorySegment.MemorySegmentDescription = retDataSet.GetValueString("SegmentDescription");
                                currMemorySegment.MemoryData = PrilerenGetValueString("MemoryData", retDataSet);
                                currMemorySegment.ProductMemoryOffset = retDataSet.GetValueInt("ProductMemoryOffset");
                                currMemorySegment.ProductMemorySize = retDataSet.GetValueInt("ProductMemorySize");
                                currMemorySegment.OrderMemorySegmentID = retDataSet.GetValueInt("OrderMemorySegmentID");
                                currMemorySegment.ProductMemoryData = retDataSet.GetValueString("ProductMemoryData");


                                outFreeMemorySegments.Add(currMemorySegment);

                                retDataSet.MoveNext();
                            }
                        }
                    }
                }
            }
            else
            {
                retCode = FdbReturnCode.FDB_INVALID_INPUT;
            }
            return retCode;
        }
        /// <summary>
        /// outMailInfo is always a new MailInfo, and a non-positive vendor id returns
        /// FDB_INVALID_INPUT right away. On success it fills the external recipients (email and
        /// name) from OutsideRecipientsDS and the User recipients from RecipientsDS. It then sets
        /// the vendor id and reads the three alert values from the top-level reply hash.
        /// </summary>
        public FdbReturnCode HaspGetMailInfo(int inVendorID, out IMailInfo outMailInfo)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVOKER_GENERAL_ERROR;
            outMailInfo = new MailInfo();

            if (inVendorID > 0)
            {

                PRILEREN.CCF.Hash h1 = new PRILEREN.CCF.Hash();
                PRILEREN.CCF.Hash hOut;
                h1.Add("VendorID", inVendorID.ToString());
                retCode = this.InvokeCommand("HASPAdmin", "HASPAdminGetMailInfoList", h1, out hOut);
                if (retCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    PRILEREN.CCF.DataSet retDataSetMail = null;
                    retDataSetMail = hOut.GetValueDataSet("OutsideRecipientsDS");

                    if (retDataSetMail != null)
                    {
                        uint numRows = retDataSetMail.Rows();
                        if (numRows > 0)
                        {
                            for (int i = 0; ((i < (long)numRows) && retDataSetMail.Eof() == 0); i++)
                            {
                                // The casts to MailInfo below hold because outMailInfo was created
                                // as a MailInfo at the top of the method.
                                string email = PrilerenGetValueString("Email", retDataSetMail);
                                string name = PrilerenGetValueString("Name", retDataSetMail);
                                ((MailInfo)outMailInfo).AddExternalRecipient(email, name);
                                retDataSetMail.MoveNext();
                            }
                        }
                    }
                    PRILEREN.CCF.DataSet retDataSetUser = null;
                    retDataSetUser = hOut.GetValueDataSet("RecipientsDS");

                    if (retDataSetUser != null)
                    {
                        uint numRows = retDataSetUser.Rows();
                        if (numRows > 0)
                        {
                            for (int i = 0; ((i < (long)numRows) && retDataSetUser.Eof() == 0); i++)
                            {
                                User user = new User();
                                // AccountID is read with PrilerenGetValuePositiveInt, while the
                                // text fields use PrilerenGetValueString.
                                user.AccountID = PrilerenGetValuePositiveInt("AccountID", retDataSetUser);
                                user.FullName = PrilerenGetValueString("FullName", retDataSetUser);
                                user.UserName = PrilerenGetValueString("UserName", retDataSetUser);
                                user.Description = PrilerenGetValueString("Description", retDataSetUser);
                                user.EMail = PrilerenGetValueString("Email", retDataSetUser);
                                ((MailInfo)outMailInfo).AddRecipient(user);
                                retDataSetUser.MoveNext();
                            }
                        }
                    }
                    ((MailInfo)outMailInfo).SetVendorId(inVendorID);
                    // The alert levels come from the reply hash itself, not from either dataset.
                    // They and the vendor id are set only when the command succeeds.
                    outMailInfo.ActivationsAlert = hOut.GetValueInt("ActivationsAlert");
                    outMailInfo.DaysAlert = hOut.GetValueInt("DaysAlert");
                    outMailInfo.SeatsAlert = hOut.GetValueInt("SeatsAlert");
                }
            }
            else
            {
                return FdbReturnCode.FDB_INVALID_INPUT;
            }
            return retCode;
        }
        /// <summary>
        /// Requires a MailInfo with a positive VendorId. Otherwise it returns
        /// FDB_INVOKER_GENERAL_ERROR without a server call. It sends both recipient tables and the
        /// alert levels. On success it rebuilds the caller's object from the server's reply, so
        /// inMailInfo ends up holding what the server returned rather than what was sent.
        /// </summary>
        public FdbReturnCode HaspSetMailInfo(IMailInfo inMailInfo)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVOKER_GENERAL_ERROR;
            MailInfo mailInformation = inMailInfo as MailInfo;

            if (mailInformation != null && mailInformation.VendorId > 0)
            {
                PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
                System.Collections.ArrayList fields = new System.Collections.ArrayList();
                PRILEREN.CCF.Hash h2 = new PRILEREN.CCF.Hash();
                PRILEREN.CCF.Hash hOut;

                // hIn serves here as the column map: Name at 0, Email at 1. The two fields.Add
                // calls in the loop must keep that order.
                hIn.Add("Name", (uint)0);
                hIn.Add("Email", (uint)1);
                // With a null ExternalRecipients, no external-recipient key is sent at all. With
                // an empty list, the zero-row dataset is replaced by the flag
                // EmptyOutsideRecipientsDS set to "1".
                if (mailInformation.ExternalRecipients != null)
                {
                    for (int i = 0; i < mailInformation.ExternalRecipients.Count; i++)
                    {
                        string Name = mailInformation.ExternalRecipients[i].UserName;
                        string Email = mailInformation.ExternalRecipients[i].Mail;

                        fields.Add(Name);    //User name
                        fields.Add(Email); // Email
                    }

                    // For example, two external recipients give four list entries, which form a
                    // two-row dataset.
                    PRILEREN.CCF.DataSet retExDataSet = new PRILEREN.CCF.DataSet(hIn, fields);
                    if (retExDataSet != null && retExDataSet.Rows() > 0)
                    {
                        h2.Add("OutsideRecipientsDS", retExDataSet);
                    }
                    else
                    {
                        h2.Add("EmptyOutsideRecipientsDS", "1");
                    }
                }

                // The column map and value list are cleared and reused for the recipients dataset,
                // which has a single AccountID column.
                fields.Clear();
                hIn.Clear(); //Clear this cell array and use it again

                //Add the ID parameter
                hIn.Add("AccountID", (uint)0);

                // Same null and empty handling as the external recipients, using the RecipientsDS
                // and EmptyRecipientsDS keys.
                if (mailInformation.Recipients != null)
                {
                    for (int i = 0; i < mailInformation.Recipients.Count; i++)
                    {
                        int id = mailInformation.Recipients[i].AccountID;

                        // Only the AccountID of each recipient is sent. The server's reply
                        // supplies the other user fields when the object is refilled.
                        fields.Add(id.ToString());
                    }

                    PRILEREN.CCF.DataSet retDataSet = new PRILEREN.CCF.DataSet(hIn, fields);
                    if (retDataSet != null && retDataSet.Rows() > 0)
                    {
                        h2.Add("RecipientsDS", retDataSet);
                    }
                    else
                    {
                        h2.Add("EmptyRecipientsDS", "1");
                    }
                }
                //Adding the alert levels
                h2.Add("ActivationsAlert", mailInformation.ActivationsAlert.ToString());
                // The alert levels and vendor id are sent as strings in the top-level request
                // hash.
                h2.Add("DaysAlert", mailInformation.DaysAlert.ToString());
                h2.Add("SeatsAlert", mailInformation.SeatsAlert.ToString());
                h2.Add("VendorID", mailInformation.VendorId.ToString());


                retCode = this.InvokeCommand("HASPAdmin", "HASPAdminUpdateMailInfo", h2, out hOut);

                // ClearRecipients runs before the reply is read, so the returned rows replace the
                // recipients that were sent instead of being appended to them.
                if (retCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    mailInformation.ClearRecipients();
                    //Create the External Recipients Out DataSet
                    PRILEREN.CCF.DataSet retDataSetMail = null;
                    retDataSetMail = hOut.GetValueDataSet("OutsideRecipientsDS");

                    if (retDataSetMail != null)
                    {
                        uint numRows = retDataSetMail.Rows();
                        if (numRows > 0)
                        {
                            for (int i = 0; ((i < (long)numRows) && retDataSetMail.Eof() == 0); i++)
                            {
                                string email = PrilerenGetValueString("Email", retDataSetMail);
                                string name = PrilerenGetValueString("Name", retDataSetMail);

                                mailInformation.AddExternalRecipient(email, name);
                                retDataSetMail.MoveNext();
                            }
                        }
                    }

                    // Get the user table
                    PRILEREN.CCF.DataSet retDataSetUser = null;
                    retDataSetUser = hOut.GetValueDataSet("RecipientsDS");
                    if (retDataSetUser != null)
                    {
                        uint numRows = retDataSetUser.Rows();
                        if (numRows > 0)
                        {
                            for (int i = 0; ((i < (long)numRows) && retDataSetUser.Eof() == 0); i++)
                            {
                                User user = new User();
                                user.AccountID = PrilerenGetValuePositiveInt("AccountID", retDataSetUser);
                                user.FullName = PrilerenGetValueString("FullName", retDataSetUser);
                                user.UserName = PrilerenGetValueString("UserName", retDataSetUser);
                                user.EMail = PrilerenGetValueString("Email", retDataSetUser);
                                user.Description = PrilerenGetValueString("Description", retDataSetUser);

                                mailInformation.AddRecipient(user);
                                retDataSetUser.MoveNext();
                            }
                        }
                    }
                    // The alert levels are overwritten with the values the server returns.
                    mailInformation.ActivationsAlert = hOut.GetValueInt("ActivationsAlert");
                    mailInformation.DaysAlert = hOut.GetValueInt("DaysAlert");
                    mailInformation.SeatsAlert = hOut.GetValueInt("SeatsAlert");

                }
            }
            return retCode;
        }
        /// <summary>
        /// A null vendor returns FDB_INVALID_INPUT. Otherwise it sends the vendor's
        /// VendorIdentifier under the key testVendorIdentifier and returns only the command's code.
        /// The reply hash is not read.
        /// </summary>
        public FdbReturnCode HaspNotifyLicenseExpiration(IVendor inIVendor)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hOut;

            if (inIVendor != null)
            {
                hIn.Add("testVendorIdentifier", inIVendor.VendorIdentifier.ToString());

                retCode = this.InvokeCommand("HASPAdmin", "HASPAdminNotifyLicenseExpiration", hIn, out hOut);
            }
            return retCode;
        }
        /// <summary>
        /// A non-positive id returns FDB_INVALID_INPUT. Server codes are returned without
        /// remapping.
        /// </summary>
        public FdbReturnCode HaspRemoveCustormerFromOrder(int inOrderId)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hOut;

            if (inOrderId > 0)
            {
                hIn.Add("OrderID", inOrderId.ToString());
                retCode = this.InvokeCommand("HASPOrder", "HASPOrderRemoveCustomerFromOrder", hIn, out hOut);
            }
            return retCode;
        }
        /// <summary>
        /// Gets the FDB version first, then initialises the invoker with the URL and session id.
        /// InvokeLogin runs only if initialisation returned FDB_OK, and it passes the version along
        /// with the credentials and calling application. ErrorTranslator.SessionTimeOut is reset to
        /// false only after a successful login.
        /// </summary>
        public FdbReturnCode HaspSessionLogin(string inServerURL, string inSessionIdentifier, string inUserName, string inPassword, string inCallingApplication)
        {
            string callingModuleFdbVersion = this.GetFdbVersion();
            FdbReturnCode retCode = this.InitInvoker(inServerURL, inSessionIdentifier);
            if (retCode == FdbReturnCode.FDB_OK)
            {
                retCode = this.InvokeLogin(inUserName, inPassword, inCallingApplication, callingModuleFdbVersion);
            }

            if (retCode == FdbReturnCode.FDB_OK)
            {
                ErrorTranslator.SessionTimeOut = false;
            }

            return retCode;
        }
        /// <summary>
        /// outAvailableKeys is always allocated, and a non-positive id returns FDB_INVALID_INPUT.
        /// On FDB_OK with no AvailableKeysDS in the reply, the server's OK code is returned with an
        /// empty list.
        /// </summary>
        public FdbReturnCode HaspGetOrderAvailableKeys(int inOrderID, out List<KeyType> outAvailableKeys)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hOut;

            outAvailableKeys = new List<KeyType>();

            if (inOrderID > 0)
            {

                hIn.Add("OrderID", inOrderID.ToString());

                retCode = this.InvokeCommand("HASPProduction", "HASPProductionGetAvailableKeys", hIn, out hOut);

                if (retCode == FdbReturnCode.FDB_OK)
                {
                    PRILEREN.CCF.DataSet retDataSet = hOut.GetValueDataSet("AvailableKeysDS");

                    if (retDataSet != null)
                    {
                        // The helper assigns a new list to the out parameter, replacing the one
                        // allocated above, and its return code replaces the server's.
                        retCode = ExtractAvailableKeysFromDS(retDataSet, out outAvailableKeys);
                    }

                }
            }
            return retCode;
        }
        /// <summary>
        /// Sends an empty hash. The initial OK is always replaced by the command's result.
        /// </summary>
        public FdbReturnCode HaspValidateSession()
        {
            FdbReturnCode retCode = FdbReturnCode.HASPSRMDB_OK;
            PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hOut;

            retCode = this.InvokeCommand("HASPAdmin", "HASPAdminValidateSession", hIn, out hOut);

            return retCode;
        }
        /// <summary>
        /// Converts each row into a KeyType, with KeyTypeID as ID and Hardware as Name. Unlike the
        /// other readers, the loop is bounded only by Eof and not by the row count. It returns
        /// HASPSRMDB_OK whether or not any rows were read.
        /// </summary>
        private FdbReturnCode ExtractAvailableKeysFromDS(PRILEREN.CCF.DataSet inDataSet, out List<KeyType> outAvailableKeys)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            uint numOfRows = inDataSet.Rows();
            KeyType currKey = null;
            outAvailableKeys = new List<KeyType>();

            if (inDataSet != null)
            {
                retCode = FdbReturnCode.HASPSRMDB_OK;

                if (numOfRows > 0)
                {
                    while (inDataSet.Eof() == 0)
                    {
                        currKey = new KeyType();
                        currKey.ID = inDataSet.GetValueInt("KeyTypeID");
                        currKey.Name = inDataSet.GetValueString("Hardware");
                        outAvailableKeys.Add(currKey);
                        inDataSet.MoveNext();
                    }
                }
            }

            return retCode;
        }
        /// <summary>
        /// exe is never null. It stays an empty array for empty input, a failed command, or an
        /// empty EXE field in the reply. The EXE value is base64 text. If decoding throws
        /// FormatException, the code becomes FDB_SERVER_CANNOT_CREATE_EXE_FROM_V2C and exe stays
        /// empty.
        /// </summary>
        public FdbReturnCode HASPConvertV2CToExe(string v2c, out byte[] exe)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
            exe = new byte[0];

            if (!string.IsNullOrEmpty(v2c))
            {
                PRILEREN.CCF.Hash hOut;
                hIn.Add("V2C", v2c);
                retCode = this.InvokeCommand("HASPProduction", "HASPProductionGetExeByV2C", hIn, out hOut);


                if (retCode == FdbReturnCode.FDB_OK)
                {
                    // Here PrilerenGetValueString reads from the reply Hash instead of a DataSet.
                    string base64 = PrilerenGetValueString("EXE", hOut);
                    if (!string.IsNullOrEmpty(base64))
                    {
                        try
                        {
                            exe = Convert.FromBase64String(base64);
                        }
                        catch (FormatException)
                        {
                            retCode = FdbReturnCode.FDB_SERVER_CANNOT_CREATE_EXE_FROM_V2C;
                        }
                    }
                }
            }

            return retCode;
        }

        /// <summary>
        /// Despite its name, inMastersList is an output and is always a new list. The request is
        /// empty. The reply holds master-licence rows for multiple vendors, and only rows whose
        /// VendorID equals inVendor.VendorID are kept.
        /// </summary>
        public FdbReturnCode HaspGetMastersLicensingData(out List<IMasterLicense> inMastersList, IVendor inVendor)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_GENERAL_ERROR;
            inMastersList = new List<IMasterLicense>();

            PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hOut;

            retCode = this.InvokeCommand("HASPClient", "HASPClientGetLicenseExpirationData", hIn, out hOut);


            if (retCode == FdbReturnCode.HASPSRMDB_OK)
            {
                // With no VendorsDS in the reply, the result is FDB_NO_MASTERS. If the dataset
                // exists, the result is HASPSRMDB_OK even when no row matches the vendor, and the
                // list is then empty.
                retCode = FdbReturnCode.FDB_NO_MASTERS;
                //create the ds we are receiving
                PRILEREN.CCF.DataSet retDataSet = hOut.GetValueDataSet("VendorsDS");
                if (retDataSet != null)
                {
                    retCode = FdbReturnCode.HASPSRMDB_OK;
                    //Extracting the masters
                    //Get the DataSet with the Masters
                    uint numRows = retDataSet.Rows();
                    if (numRows > 0)
                    {
                        // MoveNext sits outside the vendor check, so rows for other vendors are
                        // skipped rather than read again.
                        for (int i = 0; ((i < (long)numRows) && retDataSet.Eof() == 0); i++)
                        {
                            int vendorID = retDataSet.GetValueInt("VendorID");
                            if (vendorID == inVendor.VendorID)
                            {
                                MasterLicense curMasterLicense = new MasterLicense();
                                curMasterLicense.Ip = PrilerenGetValueString("IP", retDataSet);
                                curMasterLicense.HaspID = PrilerenGetValueString("HaspID", retDataSet);
                                curMasterLicense.VendorId = vendorID;
                                curMasterLicense.VendorIdentifier = retDataSet.GetValueInt("VendorIdentifier");
                                curMasterLicense.BatchCode = PrilerenGetValueString("BatchCode", retDataSet);
                                curMasterLicense.VendorDesctiption = PrilerenGetValueString("VendorDesctiption", retDataSet);
                                curMasterLicense.ActivationDays = PrilerenGetValuePositiveInt("ActivationDays", retDataSet);
                                curMasterLicense.SeatsDays = PrilerenGetValuePositiveInt("SeatsDays", retDataSet);
                                curMasterLicense.SeatsLeft = PrilerenGetValuePositiveInt("SeatsLeft", retDataSet);
                                curMasterLicense.SeatsLimit = PrilerenGetValuePositiveInt("SeatsLimit", retDataSet);
                                curMasterLicense.ActivationsLeft = PrilerenGetValuePositiveInt("ActivationsLeft", retDataSet);
                                curMasterLicense.DaysLeft = PrilerenGetValuePositiveInt("DaysLeft", retDataSet);
                                curMasterLicense.ProductionDate = PrilerenGetValueString("CreationDate", retDataSet);


                                // DaysUnlimited is set only when the text equals PERPETUAL after
                                // ToUpper. For example, "Perpetual" gives true and "30" leaves the
                                // default. The report and provisional flags below follow the same
                                // rule using the ReportPerpeutal and ProvisionalPerpeutal columns.
                                string daysPerpetual = PrilerenGetValueString("DaysUnlimited", retDataSet);
                                if (daysPerpetual.ToUpper() == "PERPETUAL")
                                {
                                    curMasterLicense.DaysUnlimited = true;
                                }


                                //Fill report details:
                                curMasterLicense.ReportsDays = PrilerenGetValuePositiveInt("ReportDays", retDataSet);
                                string reportPerpetual = PrilerenGetValueString("ReportPerpeutal", retDataSet);
                                if (reportPerpetual.ToUpper() == "PERPETUAL")
                                {
                                    curMasterLicense.ReportsUnlimited = true;
                                }
                                //Fill provisional in masters:
                                curMasterLicense.ProvisionalDays = PrilerenGetValuePositiveInt("ProvisionalDays", retDataSet);
                                string provisionalPerpetual = PrilerenGetValueString("ProvisionalPerpeutal", retDataSet);
                                if (provisionalPerpetual.ToUpper() == "PERPETUAL")
                                {
                                    curMasterLicense.ProvisionalUnlimited = true;
                                }

                                inMastersList.Add(curMasterLicense);
                            }
                            retDataSet.MoveNext();
                        }
                    }
                }
            }
            return retCode;
        }
        /// <summary>
        /// inHaspId is sent without checks. outC2V stays empty unless the command returns
        /// HASPSRMDB_OK.
        /// </summary>
        public FdbReturnCode HaspGetMasterC2V(string inHaspId, out string outC2V)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hOut;
            outC2V = string.Empty;
            hIn.Add("HaspID", inHaspId);

            retCode = this.InvokeCommand("HASPClient", "HASPClientGetMasterC2VByHASPID", hIn, out hOut);

            if (retCode == FdbReturnCode.HASPSRMDB_OK)
            {
                outC2V = hOut.GetValueString("MasterC2V");
            }
            return retCode;
        }

        /// <summary>
        /// The only code remapped is FDB_SERVER_CANNOT_GET_C2V_REMOTE_MASTER, which becomes
        /// FDB_SERVER_CANNOT_APPLY_V2C_REMOTE_MASTER. Every other result is returned as it is.
        /// </summary>
        public FdbReturnCode HaspApplyMasterV2C(string inV2C)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_GENERAL_ERROR;
            PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hOut;

            hIn.Add("V2C", inV2C);

            retCode = this.InvokeCommand("HASPClient", "HASPClientApplyMasterV2C", hIn, out hOut);

            if (retCode == FdbReturnCode.FDB_SERVER_CANNOT_GET_C2V_REMOTE_MASTER)
            {
                retCode = FdbReturnCode.FDB_SERVER_CANNOT_APPLY_V2C_REMOTE_MASTER;
            }
            return retCode;
        }


        /// <summary>
        /// Gets the features of an order that can be excluded from its licence
        /// </summary>
        public FdbReturnCode HaspGetExcludableFeatures(int inOrderID, out List<ExcludableFeature> excludableFeatures)
        {
            // A non-positive id gives FDB_INVALID_INPUT. The list is always allocated, and success
            // is tested against FDB_OK.
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            excludableFeatures = new List<ExcludableFeature>();

            if (inOrderID > 0)
            {

                PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
                PRILEREN.CCF.Hash hOut;

                hIn.Add("OrderID", inOrderID.ToString());

                retCode = this.InvokeCommand("HASPOrder", "HASPOrderGetOrderExcludableFeatures", hIn, out hOut);

                if (retCode == FdbReturnCode.FDB_OK)
                {
                    PRILEREN.CCF.DataSet excludableFeaturesDS = hOut.GetValueDataSet("ExcludeFeaturesDS");

                    if (excludableFeaturesDS != null)
                    {
                        uint numRows = excludableFeaturesDS.Rows();
                        if (numRows > 0)
                        {
                            //now let's fill the feature lists
                            for (int i = 0; ((i < (long)numRows) && excludableFeaturesDS.Eof() == 0); i++)
                            {

                                // The constructor takes arguments in this order: product id, scope
                                // name, feature id, feature name, excluded flag, licence data.
                                // IsExcluded counts as true only when it equals 1, so any other
                                // value is false.
                                ExcludableFeature currExcludableFeature = new ExcludableFeature(
                                    excludableFeaturesDS.GetValueInt("ProductID"),
                                    PrilerenGetValueString("ProductScopeName", excludableFeaturesDS),
                                    excludableFeaturesDS.GetValueInt("FeatureIdentifier"),
                                    PrilerenGetValueString("FeatureName", excludableFeaturesDS),
                                    (excludableFeaturesDS.GetValueInt("IsExcluded") == 1 ? true : false),
                                    PrilerenGetValueString("LicenseData", excludableFeaturesDS)
                                       );

                                excludableFeatures.Add(currExcludableFeature);
                                excludableFeaturesDS.MoveNext();
                            }
                        }
                    }
                }
            }
            return retCode;
        }

        /// <summary>
        /// A null or empty C2V returns FDB_INVALID_INPUT without a server call. Otherwise the
        /// server's code is returned unchanged.
        /// </summary>
        public FdbReturnCode HASPRemovePendingOrders(string inC2V)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;

            PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hOut;

            if (inC2V != null && inC2V != string.Empty)
            {
                hIn.Add("C2V", inC2V);
                retCode = this.InvokeCommand("HASPProduction", "HASPProductionRemovePendingOrders", hIn, out hOut);
            }
            return retCode;
        }

        /// <summary>
        /// All four outputs start as empty strings and are filled only on FDB_OK. The server name
        /// and sender come from the reply hash. User and Password are read from the current row of
        /// AuthenticationDS and stay empty if that dataset is absent.
        /// </summary>
        public FdbReturnCode HASPGetSMTPSetup(out string outSmtpServer, out string outSmtpServerUserName, out string outSmtpServerPassword, out string outSender)
        {
            FdbReturnCode retCode = FdbReturnCode.FDB_INVALID_INPUT;
            PRILEREN.CCF.Hash hIn = new PRILEREN.CCF.Hash();
            PRILEREN.CCF.Hash hOut;
            outSmtpServer = string.Empty;
            outSmtpServerUserName = string.Empty;
            outSmtpServerPassword = string.Empty;
            outSender = string.Empty;

            retCode = this.InvokeCommand("HASPAdmin", "HASPAdminGetSMTPSetup", hIn, out hOut);

            if (retCode == FdbReturnCode.FDB_OK)
            {
                outSmtpServer = hOut.GetValueString("ServerName");
                outSender = hOut.GetValueString("Sender");
                PRILEREN.CCF.DataSet smtpAuthenticationDS = hOut.GetValueDataSet("AuthenticationDS");
                if (smtpAuthenticationDS != null)
                {
                    outSmtpServerUserName = smtpAuthenticationDS.GetValueString("User");
                    outSmtpServerPassword = smtpAuthenticationDS.GetValueString("Password");
                }
            }

            return retCode;
        }
    }
}
