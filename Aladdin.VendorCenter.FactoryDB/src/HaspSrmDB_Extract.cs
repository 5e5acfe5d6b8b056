/*
 * Turns responses from the PRILEREN.CCF invoker into the library's Product, Order, User, Customer,
 * Key, KeyInfo and memory objects, and sends a few requests of its own for user, customer, login
 * and static data. A response is a Hash holding scalar values and nested DataSets that are walked
 * with a row cursor. Row extractors read only the data set's current row, while list extractors
 * loop with MoveNext, bounded by both Rows() and Eof(). Most methods report through an
 * FdbReturnCode that usually starts at FDB_INVALID_INPUT and switches to HASPSRMDB_OK once the
 * inputs pass their null checks. Shared state is the class's invoker and session identifier, the
 * current user, the cached vendor list read by the vendor lookups, and the memory types list read
 * when new product memories are set up.
 */
using System;
using System.Text;
using System.Collections.Generic;

using PRILEREN.CCF;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// This class is the interface for the FactoryDB ocx.
    /// Access to the FactoryDB is protected by a login function,
    /// using UserName, Password, CallingApplication and the ApplicationVersion.
    /// </summary>
    public partial class HaspSrmDB
    {
        #region Private methods

        /// <summary>
        /// Reads the PendingOrdersDS data set nested in the hash into PendingOrder objects, one per
        /// row, taking OrderID, Description and OrderExternalData. The out list is created before
        /// any check, so callers such as ExtractKeyInfo can iterate it even when the hash is null;
        /// in that case the list is empty and the code is FDB_INVALID_INPUT. A non-null hash gives
        /// HASPSRMDB_OK even if the nested data set is missing or has no rows.
        /// </summary>
        private FdbReturnCode ExtractPendingOrders(Hash inHash, out List<IPendingOrder> outPendingOrders)
        {
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;
            uint RowCounter = 0;
            PendingOrder aPendingOrder;

            outPendingOrders = new List<IPendingOrder>();

            if (inHash != null)
            {
                fdbReturnCode = FdbReturnCode.HASPSRMDB_OK;

                DataSet dataSetPendingOrderList = inHash.GetValueDataSet("PendingOrdersDS");
                if (dataSetPendingOrderList != null)
                {
                    RowCounter = dataSetPendingOrderList.Rows();
                    if (RowCounter > 0)
                    {
                        // The loop ends at whichever comes first: i reaching the Rows() count, or
                        // Eof() returning nonzero. With Rows() of 3 it makes at most three passes.
                        // No rewind is done, so reading starts from wherever the cursor stands
                        // when GetValueDataSet hands the data set back.
                        for (int i = 0; i < RowCounter && dataSetPendingOrderList.Eof() == 0; i++)
                        {
                            aPendingOrder = new PendingOrder();

                            aPendingOrder.ID = dataSetPendingOrderList.GetValueInt("OrderID");
                            aPendingOrder.Description = PrilerenGetValueString("Description", dataSetPendingOrderList);
                            aPendingOrder.ExternalData = PrilerenGetValueString("OrderExternalData", dataSetPendingOrderList);

                            outPendingOrders.Add(aPendingOrder);

                            // MoveNext advances the cursor; without it every pass would read the
                            // same row and add copies of one order.
                            dataSetPendingOrderList.MoveNext();
                        }
                    }
                }
            }

            return fdbReturnCode;
        }

        /// <summary>
        /// Extract a product's parameters from a data set.
        /// </summary>
        /// <param name="Product"> Src product from DS containing the product's parameters.</param>
        /// <param name="inDataSet"> Source data set containing the product's parameters</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractProductFromDS(out Product outProduct, ref DataSet inDataSet, int inVendorID)
        {
            // Reads the fields of the row the data set's cursor currently points at and does not
            // move the cursor, so stepping to the next product is left to the caller. The result
            // is FDB_INVALID_INPUT with a null product only when the data set reference is null.
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            int intTemp = 0;
            outProduct = null;

            if (inDataSet != null)
            {
                fdbRc = FdbReturnCode.HASPSRMDB_OK;

                outProduct = new Product();
                // VendorID comes from the caller's argument rather than from a column, unlike the
                // order and customer extractors, which read a VendorID column.
                outProduct.VendorID = inVendorID;
                outProduct.ID = inDataSet.GetValueInt("ProductID");
                outProduct.Name = PrilerenGetValueString("Name", inDataSet);
                outProduct.Description = PrilerenGetValueString("Description", inDataSet);
                // The StatusID integer is cast straight to StatusType with no range check, so a
                // number with no matching enum member is kept as that number; the same holds for
                // ProductType below.
                outProduct.Status = (StatusType)inDataSet.GetValueInt("StatusID");

                intTemp = inDataSet.GetValueInt("Test");
                outProduct.Test = TranslateIntToBool(intTemp);

                intTemp = inDataSet.GetValueInt("AutoCreated");
                outProduct.AutoCreated = TranslateIntToBool(intTemp);

                outProduct.LockType = inDataSet.GetValueInt("LockType");
                outProduct.ExternalData = PrilerenGetValueString("ExternalData", inDataSet);
                outProduct.ProductScope = inDataSet.GetValueInt("ProductScope");
                outProduct.ProductScopeName = PrilerenGetValueString("ProductScopeName", inDataSet);
                outProduct.Type = (ProductType)inDataSet.GetValueInt("ProductType");
                outProduct.CloneProtection = inDataSet.GetValueInt("CloneProtection");
                // Unlike the other text columns, ChannelNames is read with the data set's own
                // GetValueString rather than PrilerenGetValueString.
                outProduct.ChannelsCommaSeperatedNames = inDataSet.GetValueString("ChannelNames");

                intTemp = inDataSet.GetValueInt("ForceIntroduce");
                outProduct.ForceIntroduced = TranslateIntToBool(intTemp);
            }
            return fdbRc;
        }

        /// <summary>
        /// Builds a Product from top-level values of a hash, reading the same keys as
        /// ExtractProductFromDS. Unlike that method, it does not set VendorID and does not read
        /// ChannelNames, so those properties keep whatever a new Product starts with. A null hash
        /// yields a null product and FDB_INVALID_INPUT.
        /// </summary>
        private FdbReturnCode ExtractProductFromHash(Hash hash, out Product product)
        {
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            int intTemp = 0;
            product = null;

            if (hash != null)
            {
                fdbRc = FdbReturnCode.HASPSRMDB_OK;

                product = new Product();
                product.ID = hash.GetValueInt("ProductID");
                product.Name = PrilerenGetValueString("Name", hash);
                product.Description = PrilerenGetValueString("Description", hash);
                product.Status = (StatusType)hash.GetValueInt("StatusID");

                intTemp = hash.GetValueInt("Test");
                product.Test = TranslateIntToBool(intTemp);

                intTemp = hash.GetValueInt("AutoCreated");
                product.AutoCreated = TranslateIntToBool(intTemp);

                product.LockType = hash.GetValueInt("LockType");
                product.ExternalData = PrilerenGetValueString("ExternalData", hash);
                product.ProductScope = hash.GetValueInt("ProductScope");
                product.ProductScopeName = PrilerenGetValueString("ProductScopeName", hash);
                product.Type = (ProductType)hash.GetValueInt("ProductType");
                product.CloneProtection = hash.GetValueInt("CloneProtection");

                intTemp = hash.GetValueInt("ForceIntroduce");
                product.ForceIntroduced = TranslateIntToBool(intTemp);
            }
            return fdbRc;
        }

        /// <summary>
        /// Extract an order parameters from a data set.
        /// </summary>
        /// <param name="Order"> Vendor code object.</param>
        /// <param name="Order"> Src order from DS containing the order's parameters.</param>
        /// <param name="inDataSet"> Source data set containing the order's parameters</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractOrderFromDS(out Order outOrder, ref DataSet inDataSet)
        {
            // Maps one data-set row to an Order, including the customer's name and the order's
            // dates as strings. It returns FDB_INVALID_INPUT with a null order only when the data
            // set reference is null.
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            int intTemp = 0;
            outOrder = null;

            if (inDataSet != null)
            {
                fdbRc = FdbReturnCode.HASPSRMDB_OK;

                outOrder = new Order();
                outOrder.VendorID = inDataSet.GetValueInt("VendorID");
                // A VendorID read as int.MaxValue (2147483647) is stored as 0; any other value,
                // negatives included, passes through unchanged.
                if (outOrder.VendorID == int.MaxValue)
                {
                    outOrder.VendorID = 0;
                } // to fix the migrated DB issue
                outOrder.ID = inDataSet.GetValueInt("OrderID");
                outOrder.KeyCount = inDataSet.GetValueInt("KeyCount");
                outOrder.CustomerID = inDataSet.GetValueInt("CustomerID");
                outOrder.Status = (OrderStatusType)inDataSet.GetValueInt("StatusID");
                outOrder.MaxActivations = inDataSet.GetValueInt("MaxActivations");
                outOrder.Type = (OrderType)inDataSet.GetValueInt("OrderType");
                outOrder.Priority = inDataSet.GetValueInt("Priority");
 
                intTemp = inDataSet.GetValueInt("Acknowledge");
                outOrder.Acknowledge = TranslateIntToBool(intTemp);
                
                intTemp = inDataSet.GetValueInt("AutoDelivery");
                outOrder.AutoDelivery = TranslateIntToBool(intTemp);

                // OrderRef is filled from the OrderExternalData column, the same column that
                // ExtractPendingOrders stores as ExternalData.
                outOrder.OrderRef = PrilerenGetValueString("OrderExternalData", inDataSet);
               
                outOrder.Description = PrilerenGetValueString("Description", inDataSet);
                outOrder.CreationDate = PrilerenGetValueString("CreationDate", inDataSet);
                outOrder.ProductionDate = PrilerenGetValueString("ProductionDate", inDataSet);
                // CustomerName comes from the row's Name column, which in this row belongs to the
                // customer, not to the order.
                outOrder.CustomerName = PrilerenGetValueString("Name", inDataSet);
            }
            return fdbRc;
        }

        /// <summary>
        /// Extract user info from data set.
        /// </summary>
        /// <param name="outUser"> Vendor code object.</param>
        /// <param name="inDataSet"> Source data set containing the user's parameters</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractUserFromDS(out User outUser, ref DataSet inDataSet)
        {
            // Fills only the account, naming, e-mail and lock fields from the current row. User
            // type, channel ID, vendors and roles are filled separately by ExtractUserData from a
            // response hash.
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            int intTemp = 0;
            outUser = null;

            if (inDataSet != null)
            {
                fdbRc = FdbReturnCode.HASPSRMDB_OK;

                outUser = new User();
                outUser.AccountID = inDataSet.GetValueInt("AccountID");
                outUser.UserName = PrilerenGetValueString("UserName", inDataSet);
                outUser.FullName = PrilerenGetValueString("FullName", inDataSet);
                outUser.Description = PrilerenGetValueString("Description", inDataSet);
                outUser.EMail = PrilerenGetValueString("Email", inDataSet);

                intTemp = inDataSet.GetValueInt("Locked");
                outUser.Locked = TranslateIntToBool(intTemp);
            }

            return fdbRc;
        }

        /// <summary>
        /// Extract customer info from data set.
        /// </summary>
        /// <param name="Customer"> The extracted customer parameters</param>
        /// <param name="inDataSet"> Source data set containing the customer's parameters</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractCustomerFromDS(out Customer outCustomer, ref DataSet inDataSet)
        {
            // Reads every customer column from the current row, mapping Email to eMail and
            // ExternalData to Reference. ExtractCustomerData sets the same properties from a
            // CustomerDS set, except Description.
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            outCustomer = null;

            if (inDataSet != null)
            {
                fdbRc = FdbReturnCode.HASPSRMDB_OK;

                outCustomer = new Customer();
                outCustomer.ID = inDataSet.GetValueInt("CustomerID");
                outCustomer.Name = PrilerenGetValueString("Name", inDataSet);
                outCustomer.Status = (CustomerStatusType)inDataSet.GetValueInt("StatusID"); 
                outCustomer.Description = PrilerenGetValueString("Description", inDataSet);
                outCustomer.Phone = PrilerenGetValueString("Phone", inDataSet);
                outCustomer.Fax = PrilerenGetValueString("Fax", inDataSet);
                outCustomer.eMail = PrilerenGetValueString("Email", inDataSet);
                outCustomer.Reference = PrilerenGetValueString("ExternalData", inDataSet);
                outCustomer.Address = PrilerenGetValueString("Address", inDataSet);
                outCustomer.ZipCode = PrilerenGetValueString("ZipCode", inDataSet);
                outCustomer.Contact = PrilerenGetValueString("Contact", inDataSet);
                outCustomer.CreationDate = PrilerenGetValueString("CreationDate", inDataSet);
                outCustomer.VendorID = inDataSet.GetValueInt("VendorID");             
            }
            return fdbRc;
        }

        /// <summary>
        /// Extract info about a key from a data set.
        /// </summary>
        /// <param name="outKey"> The extracted key parameters.</param>
        /// <param name="inDataSet"> Source data set containing the key's parameters</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractKeyFromDS(out Key outKey, ref DataSet inDataSet)
        {
            // Maps one row to a Key, combining the key's own columns with the ID and name columns
            // of the related order and customer that the same row carries.
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            outKey = null;

            if (inDataSet != null)
            {
                fdbRc = FdbReturnCode.HASPSRMDB_OK;

                outKey = new Key();

                outKey.ID = inDataSet.GetValueInt("KeyID");
                outKey.BatchCode = PrilerenGetValueString("BatchCode", inDataSet);
                outKey.Color = PrilerenGetValueString("Color", inDataSet);
                outKey.KeyType = inDataSet.GetValueInt("KeyType");
                // KeyIdentifier is read as text and passed through StringToULong instead of being
                // read with GetValueInt; ExtractKeyInfo reads it the same way.
                outKey.KeyIdentifier = StringToULong(PrilerenGetValueString("KeyIdentifier", inDataSet));

                outKey.OrderID = inDataSet.GetValueInt("OrderID");
                outKey.OrderDescription = PrilerenGetValueString("OrderDescription", inDataSet);

                outKey.CustomerID = inDataSet.GetValueInt("CustomerID");
                outKey.CustomerName = PrilerenGetValueString("CustomerName", inDataSet);

                outKey.CreationDate = PrilerenGetValueString("CreationDate", inDataSet);
                outKey.ProductionComment = PrilerenGetValueString("ProductionComment", inDataSet);
            }

            return fdbRc;
        }

        /// <summary>
        /// Extract key parameters from hash.
        /// </summary>
        /// <param name="inResponse"> Source hash containing the vendor code parameters</param>
        /// <param name="outKey"> The extracted key parameters.</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractKeyInfo(Hash inResponse, out IKeyInfo outKeyInfo, bool isUpdateHandler)
        {
            // Builds a KeyInfo from a response hash in stages: top-level key fields, the
            // FeaturesDS rows as KeyFeature objects, the secure memory strings and, only when
            // isUpdateHandler is true, the key clone flag, acknowledged orders and pending orders.
            // The KeyInfo is created up front but is handed out only for a non-null hash;
            // otherwise outKeyInfo stays null and the code is FDB_INVALID_INPUT. Missing nested
            // data sets are skipped and do not change the HASPSRMDB_OK result.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;
            int intTemp = 0;
            uint uintRowCount = 0;
            KeyFeature currentKeyFeature = null;
            AcknowledgedOrder currentAcknowledgedMsg = null;
            outKeyInfo = null;
            KeyInfo myKeyInfo = new KeyInfo();

            if (inResponse != null)
            {
                fdbReturnCode = FdbReturnCode.HASPSRMDB_OK;

                myKeyInfo.BatchCode = PrilerenGetValueString("BatchCode", inResponse);
                myKeyInfo.Color = PrilerenGetValueString("Color", inResponse);
                myKeyInfo.ID = inResponse.GetValueInt("KeyID");
                myKeyInfo.KeyIdentifier = StringToULong(PrilerenGetValueString("KeyIdentifier", inResponse));
                myKeyInfo.KeyType = inResponse.GetValueInt("KeyType");
                myKeyInfo.CreationDate = PrilerenGetValueString("CreationDate", inResponse);
                myKeyInfo.ClassicMemory = PrilerenGetValueString("ClassicMemory", inResponse);

                myKeyInfo.UpdateCounter = inResponse.GetValueInt("UpdateCounter");
                myKeyInfo.VendorCounter = inResponse.GetValueInt("VendorCounter");
                myKeyInfo.AladdinCounter = inResponse.GetValueInt("AladdinCounter");
                
                myKeyInfo.State = inResponse.GetValueInt("State");
                
                intTemp = inResponse.GetValueInt("Acknowledged");
                myKeyInfo.Acknowledged = TranslateIntToBool(intTemp);

                DataSet dataSetKeyFeatures = inResponse.GetValueDataSet("FeaturesDS");
                if (dataSetKeyFeatures != null)
                {
                    uintRowCount = dataSetKeyFeatures.Rows();
                    if (uintRowCount > 0)
                    {
                        // Same bounded walk as in ExtractPendingOrders: the loop stops at the
                        // Rows() count or at Eof(), whichever comes first, and MoveNext at the end
                        // of each pass moves to the next feature row.
                        for (int i = 0; i < uintRowCount && dataSetKeyFeatures.Eof() == 0; i++)
                        {
                            currentKeyFeature = new KeyFeature();

                            currentKeyFeature.FeatureID = dataSetKeyFeatures.GetValueInt("FeatureID");
                            // FeatureIdentifier is read as unsigned, and it is the value that
                            // CompareIKeyFeature orders the features by once the loop ends.
                            currentKeyFeature.FeatureIdentifier = dataSetKeyFeatures.GetValueUnsignedInt("FeatureIdentifier");
                            currentKeyFeature.FeatureName = PrilerenGetValueString("Name", dataSetKeyFeatures);
                            currentKeyFeature.FeatureDescription = PrilerenGetValueString("Description", dataSetKeyFeatures);
                            currentKeyFeature.LicenseData = PrilerenGetValueString("LicenseData", dataSetKeyFeatures);
                            currentKeyFeature.Scope = dataSetKeyFeatures.GetValueInt("ProductScope");
                            currentKeyFeature.ScopeName = PrilerenGetValueString("ProductScopeName", dataSetKeyFeatures);
                            currentKeyFeature.CloneProtection = TranslateIntToBool(dataSetKeyFeatures.GetValueInt("CloneProtection"));
                            // CloneDetected is true only for the value 2; 0, 1 or any other number
                            // gives false. CloneProtection, one line above, goes through
                            // TranslateIntToBool instead.
                            currentKeyFeature.CloneDetected = (dataSetKeyFeatures.GetValueInt("CloneDetected") == 2) ? true : false;

                            myKeyInfo.AddKeyFeature(currentKeyFeature);

                            dataSetKeyFeatures.MoveNext();
                        }
                        // hash approach doesn't honor order
                        myKeyInfo.KeyFeatures.Sort(CompareIKeyFeature);
                    }
                }

                // The secure memory strings are read after the feature list and in both modes, so
                // they are filled whether or not isUpdateHandler is set.
                myKeyInfo.SecureMemoryRW = PrilerenGetValueString("SecureMemoryRW", inResponse);
                myKeyInfo.SecureMemoryRO = PrilerenGetValueString("SecureMemoryRO", inResponse);
                
                // Update
                if (isUpdateHandler)
                {
                    // Clone detection for the key as a whole is read only in update mode, from
                    // KeyCloneDetected, and is separate from each feature's own CloneDetected
                    // column.
                    myKeyInfo.CloneDetected = TranslateIntToBool(inResponse.GetValueInt("KeyCloneDetected"));

                    DataSet dataSetAcknowledgedOrders = inResponse.GetValueDataSet("AcknowledgedOrdersDS");
                    if (dataSetAcknowledgedOrders != null)
                    {
                        uintRowCount = dataSetAcknowledgedOrders.Rows();
                        if (uintRowCount > 0)
                        {
                            // Acknowledged order rows are walked the same way as feature rows,
                            // each giving the order's ID, name and description, and are added in
                            // row order without sorting.
                            for (int i = 0; i < uintRowCount && dataSetAcknowledgedOrders.Eof() == 0; i++)
                            {
                                currentAcknowledgedMsg = new AcknowledgedOrder();

                                currentAcknowledgedMsg.ID = dataSetAcknowledgedOrders.GetValueInt("OrderID");
                                currentAcknowledgedMsg.Name = PrilerenGetValueString("OrderName", dataSetAcknowledgedOrders);
                                currentAcknowledgedMsg.Description = PrilerenGetValueString("OrderDescription", dataSetAcknowledgedOrders);
                                
                                myKeyInfo.AddAcknowledgedOrder(currentAcknowledgedMsg);

                                dataSetAcknowledgedOrders.MoveNext();
                            }
                        }
                    }

                    List<IPendingOrder> pendingOrders;
                    // The return code of ExtractPendingOrders is not checked. Because inResponse
                    // is non-null at this point, it can only be HASPSRMDB_OK, and the list is
                    // simply empty when PendingOrdersDS is absent.
                    ExtractPendingOrders(inResponse, out pendingOrders);
                    foreach (IPendingOrder o in pendingOrders)
                    {
                        // The cast back to PendingOrder holds because ExtractPendingOrders fills
                        // the list only with PendingOrder instances.
                        myKeyInfo.AddPendingOrder((PendingOrder)o);
                    }
                }

                // outKeyInfo is set only here, after every stage for a non-null response has run.
                outKeyInfo = myKeyInfo;
            }

            return fdbReturnCode;
        }

        /// <summary>
        /// Comparison for List.Sort that orders key features by FeatureIdentifier in ascending
        /// order. Both identifiers are unsigned, so the difference is computed in unsigned
        /// arithmetic and then cast to int: 5 and 3 give 2, while 3 and 5 wrap and cast back to -2.
        /// When only one side is null, the identifier of the non-null side is returned as the
        /// result, and two nulls compare equal.
        /// </summary>
        private static int CompareIKeyFeature(IKeyFeature x, IKeyFeature y)
        {
            if (x != null && y != null)
            {
                return (int)(x.FeatureIdentifier - y.FeatureIdentifier);
            }
            if (x != null)
            {
                return (int)(x.FeatureIdentifier);
            }
            if (y != null)
            {
                return (int)(y.FeatureIdentifier);
            }
            return 0;
        }

        /// <summary>
        /// Extract product feature information from a dataset.
        /// </summary>
        /// <param name="dataSet">Source dataset</param>
        /// <param name="vendorID"> </param>
        /// <param name="productFeature"> The extracted features.</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractProductFeatureFromDS(ref DataSet inDataSet, IVendor inIVendor, int inProductID, out ProductFeature outProductFeature)
        {
            // Looks up the feature named by the row's FeatureID in the given vendor's features and
            // wraps it in a ProductFeature for inProductID. The code becomes HASPSRMDB_OK as soon
            // as the vendor is a Vendor instance, so an unknown feature ID still returns OK but
            // with a null outProductFeature; the out value has to be checked, not only the code. A
            // null data set, a null vendor or an IVendor of another type gives FDB_INVALID_INPUT.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;
            Vendor vendor = null;
            IFeature iFeature = null;
            Feature feature = null;
            outProductFeature = null;

            if (inDataSet != null && inIVendor != null)
            {
                // FeatureID is read from the current row before the vendor type is checked; the
                // cursor is not moved.
                int intFeatureID = inDataSet.GetValueInt("FeatureID");

                vendor = inIVendor as Vendor;
                if (vendor != null)
                {
                    fdbReturnCode = FdbReturnCode.HASPSRMDB_OK;

                    //search for the feature
                    vendor.GetFeatureById(intFeatureID, out iFeature);

                    //in case we have found the feature
                    if (iFeature != null)
                    {
                        feature = iFeature as Feature;
                        if (feature != null)
                        {
                            outProductFeature = new ProductFeature(feature);
                            outProductFeature.ProductID = inProductID; // ProductID from response by the caller

                            // IsExcludable is true only when the column's text equals "1" exactly;
                            // "0", "true" or any other text gives false.
                            outProductFeature.IsExcludable = (PrilerenGetValueString("IsExcludable", inDataSet) == "1") ? true : false;

                            // The license comes from the row's LicenseData column and replaces
                            // whatever the ProductFeature was built with from the vendor's
                            // feature.
                            outProductFeature.License = PrilerenGetValueString("LicenseData", inDataSet);
                        }
                    }
                }
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// Retrieves a vendor by it's id from the local vendors' list member, 
        /// </summary>
        /// <param name="inVendorId"> The id of the vendor to be searched</param>
        /// <param name="outVendor"> The vendor found</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode GetVendorById(int inVendorId, out Vendor outVendor)
        {
            // Linear search of _vendors that stops at the first vendor whose VendorID matches, so
            // with duplicate IDs the earliest entry wins. With no match, or an empty list,
            // outVendor stays null and the code is FDB_VENDOR_DOES_NOT_EXIST.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_VENDOR_DOES_NOT_EXIST;
            outVendor = null;

            foreach (Vendor currentVendor in _vendors)
            {
                if (currentVendor.VendorID == inVendorId)
                {
                    outVendor = currentVendor;
                    fdbReturnCode = FdbReturnCode.HASPSRMDB_OK;
                    break;
                }
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// Retrieves a vendor by it's id from the local vendors' list member, 
        /// </summary>
        /// <param name="inVendorId"> The id of the vendor to be searched</param>
        /// <param name="outVendor"> The vendor found</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode GetIVendorById(int inVendorId, out IVendor outIVendor)
        {
            // Runs the same lookup but returns the result through the IVendor interface. The code
            // from GetVendorById is passed back unchanged, and outIVendor is set only on success.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_VENDOR_DOES_NOT_EXIST;
            outIVendor = null;
            Vendor vendor = null;

            fdbReturnCode = GetVendorById(inVendorId, out vendor);
            if (fdbReturnCode == FdbReturnCode.HASPSRMDB_OK && vendor != null)
            {
                outIVendor = vendor;
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// Extract a memory's parameters from a data set.
        /// </summary>
        /// <param name="outMemorySegment"> Src memory segment from DS containing the memory's parameters.</param>
        /// <param name="inDataSet"> Source data set containing the memory's parameters</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractMemorySegmentFromDS(out MemorySegment outMemorySegment, ref DataSet inDataSet)
        {
            // Maps one row to a MemorySegment. The display color is taken as an integer from
            // DisplayColor, and the free-memory flag is taken from FreeParam through
            // TranslateIntToBool.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;
            outMemorySegment = null;

            if (inDataSet != null)
            {
                fdbReturnCode = FdbReturnCode.HASPSRMDB_OK;

                outMemorySegment = new MemorySegment();

                outMemorySegment.MemoryID = inDataSet.GetValueInt("MemoryID");
                outMemorySegment.SegmentID = inDataSet.GetValueInt("MemorySegmentID");
                outMemorySegment.MemorySize = inDataSet.GetValueInt("MemorySize");
                outMemorySegment.MemoryOffset = inDataSet.GetValueInt("MemoryOffset");
                outMemorySegment.Color = inDataSet.GetValueInt("DisplayColor");
                outMemorySegment.MemoryName = PrilerenGetValueString("MemoryName", inDataSet);
                outMemorySegment.MemorySegmentName = PrilerenGetValueString("SegmentName", inDataSet);
                outMemorySegment.MemorySegmentDescription = PrilerenGetValueString("SegmentDescription", inDataSet);
                outMemorySegment.MemoryData = PrilerenGetValueString("MemoryData", inDataSet);

                int iTemp = inDataSet.GetValueInt("FreeParam");
                outMemorySegment.IsFreeMemory = TranslateIntToBool(iTemp);
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// Extract product's parameters from a response hash.
        /// </summary>
        /// <param name="refIProduct"> Ref product to be filled with the product's parameters.</param>
        /// <param name="inResponse"> Src response hash containing the product's parameters.</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractProductData(ref IProduct refIProduct, Hash inResponse, IVendor inIVendor)
        {
            // Fills an existing Product from a response hash: a few scalar fields, then features,
            // then memories with their segments, then distribution channels. Each stage runs only
            // while the code is still HASPSRMDB_OK, so a failure in AddFeaturesToProduct skips the
            // memories and channels, and that failure is returned. A missing nested data set skips
            // its stage without changing the code. If refIProduct is not a Product, the method
            // returns FDB_INVALID_INPUT without reading the hash.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;

            Product product = refIProduct as Product;
            if (product != null)
            {
                fdbReturnCode = FdbReturnCode.HASPSRMDB_OK;

                // Only the ID, clone protection and the two flags are overwritten here; the name,
                // description and other fields the caller already set are kept.
                product.ID = inResponse.GetValueInt("ProductID");
                product.CloneProtection = inResponse.GetValueInt("CloneProtection");
                product.AutoCreated = TranslateIntToBool(inResponse.GetValueInt("AutoCreated"));
                product.ForceIntroduced = TranslateIntToBool(inResponse.GetValueInt("ForceIntroduce"));

                DataSet dataSetProductFeatures = inResponse.GetValueDataSet("FeaturesDS");
                if (dataSetProductFeatures != null)
                {
                    fdbReturnCode = AddFeaturesToProduct(dataSetProductFeatures, ref product, inIVendor);
                }

                if (fdbReturnCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    DataSet dataSetProductMemories = inResponse.GetValueDataSet("MemoriesDS");
                    if (dataSetProductMemories != null)
                    {
                        // Segments are attached only when MemoriesDS was present and its memories
                        // were added with HASPSRMDB_OK, and AddMemorySegmentsToMemory then
                        // receives the product with those memories in place.
                        fdbReturnCode = AddMemoriesToProduct(dataSetProductMemories, ref product);
                        if (fdbReturnCode == FdbReturnCode.HASPSRMDB_OK)
                        {
                            DataSet dataSetProductMemoriesSegments = inResponse.GetValueDataSet("MemorySegmentsDS");
                            if (dataSetProductMemoriesSegments != null)
                            {
                                fdbReturnCode = AddMemorySegmentsToMemory(dataSetProductMemoriesSegments, product);
                            }
                        }
                    }
                }

                if (fdbReturnCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    DataSet dataSetProductDistributionChannels = inResponse.GetValueDataSet("ChannelsDS");
                    if (dataSetProductDistributionChannels != null)
                    {
                        fdbReturnCode = AddDistributionChannelsToProduct(dataSetProductDistributionChannels, ref product, inIVendor);
                    }
                }
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// Attach to the product the vendor's distribution channels listed in a data set.
        /// </summary>
        /// <param name="distributionChannelsDs"> Source data set containing the channel ids</param>
        /// <param name="product"> The product to be filled</param>
        /// <param name="vendor"> The product's vendor</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode AddDistributionChannelsToProduct(DataSet distributionChannelsDs, ref Product product, IVendor vendor)
        {
            // Resolves each ChannelID row against the vendor's full channel list and replaces
            // product.DistributionChannels with the matches. The list is fetched through
            // HaspGetDistributionChanels, called with a one-item vendor list and true. IDs with no
            // matching channel are dropped, and a ChannelID repeated in two rows adds that channel
            // twice. If the fetch fails, the product's channels are left as they were and the
            // fetch error is returned.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;

            if (distributionChannelsDs != null && product != null && vendor != null)
            {
                List<IVendor> vendors = new List<IVendor>();
                vendors.Add(vendor);

                List<IDistributionChanel> vendorChannels;
                fdbReturnCode = HaspGetDistributionChanels(vendors, true, out vendorChannels);
                if (fdbReturnCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    List<IDistributionChanel> productChannels = new List<IDistributionChanel>();
                    uint rowCount = distributionChannelsDs.Rows();
                    if (rowCount > 0)
                    {
                        for (int i = 0; i < rowCount && distributionChannelsDs.Eof() == 0; i++)
                        {
                            // Each row is checked against every vendor channel, so the work grows
                            // with rows times channels; for 4 rows and 10 channels that is 40
                            // comparisons.
                            int channelID = distributionChannelsDs.GetValueInt("ChannelID");
                            foreach (IDistributionChanel channel in vendorChannels)
                            {
                                if (channel.ID == channelID)
                                {
                                    productChannels.Add(channel);
                                }
                            }

                            distributionChannelsDs.MoveNext();
                        }
                    }
                    // The list is assigned even when the data set has no rows, which leaves the
                    // product with an empty channel list instead of its previous one.
                    product.DistributionChannels = productChannels;
                }
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// Extract order info from a hash to a data transfer object
        /// </summary>
        /// <param name="refOrder"> The output order</param>
        /// <param name="response"> The input order hash from the caller</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractOrderData(ref IOrder refIOrder, Hash inResponse, IVendor inIVendor)
        {
            // Fills an existing Order from a response hash: its ID, products, excluded features,
            // license free parameters and creation date. The values the three Add helpers return
            // are not read. Once the null checks pass and refIOrder is an Order, the result is
            // HASPSRMDB_OK whatever those helpers report.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;
            
            if (refIOrder != null && inResponse != null && inIVendor != null)
            {
                Order order = refIOrder as Order;
                if (order != null)
                {
                    fdbReturnCode = FdbReturnCode.HASPSRMDB_OK;

                    order.ID = inResponse.GetValueInt("OrderID");

                    DataSet dataSetProducts = inResponse.GetValueDataSet("ProductsDS");
                    if (dataSetProducts != null)
                    {
                        AddProductsToOrder(dataSetProducts, ref order, inIVendor);
                    }

                    DataSet dataSetExcludedFeatures = inResponse.GetValueDataSet("ExcludedFeaturesDS");
                    if (dataSetExcludedFeatures != null)
                    {
                        AddExcludedFeaturesToOrder(dataSetExcludedFeatures, order, inIVendor);
                    }

                    DataSet dataSetLicenseFreeParams = inResponse.GetValueDataSet("LicenseDataDS");
                    if (dataSetLicenseFreeParams != null)
                    {
                        AddLicenseFreeParamsToOrder(dataSetLicenseFreeParams, ref order, inIVendor);
                    }

                    order.CreationDate = PrilerenGetValueString("CreationDate", inResponse);
                }
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// Extract user info from a data set.
        /// </summary>
        /// <param name="user"> The output user</param>
        /// <param name="inResponse"> Source hash containing the user's parameters</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractUserData(ref User user, Hash response)
        {
            // Updates an existing User from a response hash with the account ID, user type,
            // channel ID for channel users, and then the vendors and roles from VendorsDS and
            // RolesDS. It returns HASPSRMDB_OK for any non-null user and hash; missing nested data
            // sets are skipped.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;

            if (user != null && response != null)
            {
                fdbReturnCode = FdbReturnCode.HASPSRMDB_OK;

                user.AccountID = response.GetValueInt("AccountID");
                // HasChannel equal to 1 maps to DistributionChannel, and anything else maps to
                // System. ChannelID is read only for distribution-channel users; for other users
                // DistributionChannelID is left untouched.
                user.Type = (response.GetValueInt("HasChannel") == 1) ? UserType.DistributionChannel : UserType.System;
                if (user.Type == UserType.DistributionChannel)
                {
                    user.DistributionChannelID = response.GetValueInt("ChannelID");
                }

                DataSet dataSetVendors = response.GetValueDataSet("VendorsDS");
                if (dataSetVendors != null)
                {
                    AddVendorsToUser(dataSetVendors, ref user);
                }

                DataSet dataSetRoles = response.GetValueDataSet("RolesDS");
                if (dataSetRoles != null)
                {
                    AddRolesToUser(dataSetRoles, ref user);
                }
            }
            return fdbReturnCode;

        }

        /// <summary>
        /// Extract customer info from a respone Hash.
        /// </summary>
        /// <param name="refCustomer"> Output customer.</param>
        /// <param name="response"> Source hash containing the customer's parameters</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractCustomerData(ref Customer refCustomer, Hash inResponse)
        {
            // Updates an existing Customer from the CustomerDS data set and adds the extra items
            // found in CustomerDataDS. The scalar fields are read from the current row only. If
            // CustomerDS is missing, no scalar field changes, and the method still returns
            // HASPSRMDB_OK.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;

            if (refCustomer != null && inResponse != null)
            {
                fdbReturnCode = FdbReturnCode.HASPSRMDB_OK;

                DataSet dataSetCustomer = inResponse.GetValueDataSet("CustomerDS");
                if (dataSetCustomer != null)
                {
                    refCustomer.ID = dataSetCustomer.GetValueInt("CustomerID");
                    refCustomer.CreationDate = PrilerenGetValueString("CreationDate", dataSetCustomer);
                    refCustomer.VendorID = dataSetCustomer.GetValueInt("VendorID");
                    refCustomer.Address = PrilerenGetValueString("Address", dataSetCustomer);
                    refCustomer.Contact = PrilerenGetValueString("Contact", dataSetCustomer);
                    refCustomer.eMail = PrilerenGetValueString("Email", dataSetCustomer);
                    refCustomer.Name = PrilerenGetValueString("Name", dataSetCustomer);
                    refCustomer.Phone = PrilerenGetValueString("Phone", dataSetCustomer);
                    refCustomer.Fax = PrilerenGetValueString("Fax", dataSetCustomer);
                    refCustomer.ZipCode = PrilerenGetValueString("ZipCode", dataSetCustomer);
                    refCustomer.Reference = PrilerenGetValueString("ExternalData", dataSetCustomer);

                    // StatusID is cast straight to CustomerStatusType, so a number with no
                    // matching enum member is kept as that number.
                    refCustomer.Status = (CustomerStatusType)dataSetCustomer.GetValueInt("StatusID");
                }

                DataSet customerDataSet = inResponse.GetValueDataSet("CustomerDataDS");
                if (customerDataSet != null)
                {
                    AddItemsToCustomer(customerDataSet, ref refCustomer);
                }

            }
            return fdbReturnCode;
        }

        /// <summary>
        /// The invoker gets needed user info for the user.
        /// </summary>
        /// <param name="refUser"> Output user object.</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode GetUserData(ref User refUser)
        {
            // Asks the HASPAdmin service for a user's data by AccountID, with ReturnSubData set to
            // "1" in the request, and on success rebuilds refUser from the response.
            // DeleteUserObjects runs before ExtractUserData, which then adds vendors and roles
            // onto the same object. On an invoker error refUser is left untouched and the error is
            // returned; a null refUser gives FDB_INVALID_INPUT with no call made.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;
            Hash hashMessage = new Hash();
            Hash hashResponse = null;

            if (refUser != null)
            {
                hashMessage.Add("AccountID", refUser.AccountID.ToString());
                hashMessage.Add("ReturnSubData", "1");

                fdbReturnCode = InvokeCommand("HASPAdmin", "HASPAdminGetUserData", hashMessage, out hashResponse);

                if (fdbReturnCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    refUser.DeleteUserObjects();
                    ExtractUserData(ref refUser, hashResponse);
                }
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// The invoker gets all needed info for the customer.
        /// </summary>
        /// <param name="refCustomer"> Output customer object.</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode GetCustomerData(ref Customer refCustomer)
        {
            // Same pattern as GetUserData for customers: it sends CustomerID and ReturnSubData to
            // HASPOrderGetCustomerData on the HASPOrder service, calls DeleteCustomerObjects on
            // success, and then refills the same object through ExtractCustomerData.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;
            Hash hashMessage = new Hash();
            Hash hashResponse = null;

            if (refCustomer != null)
            {
                hashMessage.Add("CustomerID", refCustomer.ID.ToString());
                hashMessage.Add("ReturnSubData", "1");

                fdbReturnCode = InvokeCommand("HASPOrder", "HASPOrderGetCustomerData", hashMessage, out hashResponse);

                if (fdbReturnCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    refCustomer.DeleteCustomerObjects();
                    ExtractCustomerData(ref refCustomer, hashResponse);
                }
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// Public lookup by customer ID that uses the same HASPOrder command as GetCustomerData but
        /// fills a fresh Customer, so nothing has to be cleared first. customer is never null on
        /// return: on failure it is a new, empty Customer. For id 42 the request carries CustomerID
        /// "42" and ReturnSubData "1".
        /// </summary>
        public FdbReturnCode GetCustomerDataByID(int id, out ICustomer customer)
        {
            customer = new Customer();
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;
            Hash hashMessage = new Hash();
            Hash hashResponse = null;

            // Only positive IDs are sent to the service; 0 and negative IDs return
            // FDB_INVALID_INPUT without invoking anything.
            if (id > 0)
            {
                hashMessage.Add("CustomerID", id.ToString());
                hashMessage.Add("ReturnSubData", "1");

                fdbReturnCode = InvokeCommand("HASPOrder", "HASPOrderGetCustomerData", hashMessage, out hashResponse);

                if (fdbReturnCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    Customer localCustomer = new Customer();                    
                    ExtractCustomerData(ref localCustomer, hashResponse);
                    customer = localCustomer;
                }
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// Login to FactoryDB, send login parameters to the invoker.
        /// The invoker is responsible to return a session ID, which will become active during the session
        /// </summary>
        /// <param name="inUserName"> UserName</param>
        /// <param name="inPassword"> Password</param>
        /// <param name="inCallingApplication"> Name of the application that calls the FactoryDB</param>
        /// <param name="inBinaryVersion"> Version</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode Login(string inUserName, string inPassword, string inCallingApplication, string inBinaryVersion)
        {
            // Logs in only when all four strings are non-null and non-empty; otherwise it returns
            // FDB_INVALID_INPUT without making any call. A successful login clears the shared
            // ErrorTranslator.SessionTimeOut flag, while a failed login leaves that flag as it
            // was.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_INVALID_INPUT;

            if (inUserName != null && inPassword != null && inCallingApplication != null && inBinaryVersion != null && inUserName != string.Empty && inPassword != string.Empty && inCallingApplication != string.Empty && inBinaryVersion != string.Empty)
            {
                fdbReturnCode = InvokeLogin(inUserName, inPassword, inCallingApplication, inBinaryVersion);
                if (ErrorTranslator.SessionTimeOut && fdbReturnCode == FdbReturnCode.HASPSRMDB_OK)
                {
                    ErrorTranslator.SessionTimeOut = false;
                }
            }
            return fdbReturnCode;
        }

        private FdbReturnCode InvokeLogin(string inUserName, string inPassword, string inCallingApplication, string inBinaryVersion)
        {
            FdbReturnCode fdbReturnCode;

            // First tries the invoker's own Login. On success it records the invoker's session
            // identifier and stores the user name in _currentUser. An FDB_INVOKER_SERVER_ERROR
            // leads to a second attempt through DirectLogin, whose code is returned as is; that
            // path does not set _SessionIdentifier or the user name here. Any other error is
            // returned directly.
            PRILEREN.CCF.MsgInvoker.ReturnCode invokerReturnCode = _invoker.Login(inUserName, inPassword, inCallingApplication, inBinaryVersion);
            fdbReturnCode = ErrorTranslator.TranslateInvokerError(invokerReturnCode);
            if (fdbReturnCode == FdbReturnCode.HASPSRMDB_OK)
            {
                _SessionIdentifier = _invoker.GetSessionIdentifier();
                _currentUser.UserName = inUserName;
            }
            // if the error relates to version then try again using login Ocx(direct invocation)
            else if (fdbReturnCode == FdbReturnCode.FDB_INVOKER_SERVER_ERROR)
            {
                fdbReturnCode = DirectLogin(inUserName, inPassword, inCallingApplication, inBinaryVersion);
            }

            return fdbReturnCode;
        }

        /// <summary>
        /// Direct call to Login command, in case of failure in invoker layer. Usually caused by version difference
        /// The Login command is invoked using AKSCCFOA methodCall
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode DirectLogin(string userName, string password, string callingApplication, string version)
        {
            // Sends the credentials as a hash to the HASPLoginLogin method through
            // _invoker.CallMethod, with the response written into result. When the invoker reports
            // a server error, the Status string in the response is passed to
            // ErrorTranslator.TranslateServerError, and that code is returned. Any other invoker
            // code is translated and returned as is.
            Hash pHash = new Hash();
            Hash result = new Hash();

            pHash.Add("UserName", userName);
            pHash.Add("Password", password);
            pHash.Add("ApplicationVersion", version);
            pHash.Add("CallingApplication", callingApplication);

            PRILEREN.CCF.MsgInvoker.ReturnCode retCode = _invoker.CallMethod("HASPLoginLogin", pHash, result);
            FdbReturnCode fdbReturnCode = ErrorTranslator.TranslateInvokerError(retCode);

            if (fdbReturnCode == FdbReturnCode.FDB_INVOKER_SERVER_ERROR)
            {
                string serverResult = PrilerenGetValueString("Status", result);
                fdbReturnCode = ErrorTranslator.TranslateServerError(serverResult);
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// Extract a product key from a data set.
        /// </summary>
        /// <param name="inHash"> Source hash containing the product key</param>
        /// <param name="outProductKeysString"> Outputted ProductKeysString</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode ExtractProductKeys(Hash inHash, out StringBuilder outProductKeysString)
        {
            // Joins the ProductKey column of every row in ProductKeysDS into one CRLF-terminated
            // string. The code starts as FDB_NO_PRODUCT_KEYS and becomes HASPSRMDB_OK once one row
            // has been appended. A null hash, a missing data set or zero rows therefore all return
            // FDB_NO_PRODUCT_KEYS with an empty builder.
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_NO_PRODUCT_KEYS;
            uint rowCount = 0;
            string tmpString = string.Empty;
            outProductKeysString = new StringBuilder();

            if (inHash != null)
            {
                DataSet pProductKeysDS = inHash.GetValueDataSet("ProductKeysDS");
                if (pProductKeysDS != null)
                {
                    rowCount = pProductKeysDS.Rows();
                    if (rowCount > 0)
                    {
                        fdbReturnCode = FdbReturnCode.FDB_NO_PRODUCT_KEYS;

                        for (int i = 0; i < rowCount && pProductKeysDS.Eof() == 0; i++)
                        {
                            tmpString = PrilerenGetValueString("ProductKey", pProductKeysDS);

                            // Every key, the last one included, is followed by CRLF. For keys "A"
                            // and "B" the output is "A\r\nB\r\n", 6 characters.
                            outProductKeysString.Append(tmpString);
                            outProductKeysString.Append("\r\n");

                            pProductKeysDS.MoveNext();

                            fdbReturnCode = FdbReturnCode.HASPSRMDB_OK;
                        }
                    }
                }
            }
            return fdbReturnCode;
        }

        /// <summary>
        /// Load the external vendor code from the vendor file.
        /// </summary>
        /// <param name="vendor"> Vendor object ref.</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode GetExVendorCode(Vendor inVendor)
        {
            // Fetches the vendor's file of type FileTypes.FullHVC through HaspGetVendorFile and
            // stores its bytes as text in inVendor.ExVendorCode. ISO-8859-1 maps each byte to the
            // one character with the same code, so the string has exactly one character per byte;
            // 3 bytes give 3 characters. A successful fetch with a null or empty file name, or
            // with null content, becomes FDB_ILLEGAL_VENDOR_FILE, and a failed fetch returns its
            // own code.
            byte[] pFile = null;
            String rFileName = String.Empty;

            FdbReturnCode fdbReturnCode = HaspGetVendorFile(inVendor, FileTypes.FullHVC, out pFile, out rFileName);
            if (fdbReturnCode == FdbReturnCode.HASPSRMDB_OK)
            {
                // convert to string
                if (rFileName != string.Empty && rFileName != null && pFile != null)
                {
                    // If getting the encoding or decoding throws, the exception is discarded,
                    // ExVendorCode keeps its previous value, and the method still returns
                    // HASPSRMDB_OK.
                    try
                    {
                        Encoding encoding = System.Text.Encoding.GetEncoding("iso-8859-1");
                        inVendor.ExVendorCode = encoding.GetString(pFile);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    fdbReturnCode = FdbReturnCode.FDB_ILLEGAL_VENDOR_FILE;
                }
            }
            return fdbReturnCode;
        }
        
        /// <summary>
        /// Initializes the product with the defined memory size and offsets for read only and read write secured memory.
        /// </summary>
        /// <param name="outProduct"> Output product object.</param>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode InitProductMemories(ref Product refProduct)
        {
            // Adds two empty Memory objects to the product, typed with the IDs of the first and
            // second entries of _memoryTypes, in that order. It does so only when that list holds
            // more than one entry; with zero or one type the product gets no memories, yet the
            // result is still HASPSRMDB_OK. Entries past the second are not used, and a null
            // product gives FDB_INVALID_INPUT.
            FdbReturnCode fdbRc = FdbReturnCode.FDB_INVALID_INPUT;
            Memory tmpMemory = null;

            if (refProduct != null)
            {
                fdbRc = FdbReturnCode.HASPSRMDB_OK;

                if (_memoryTypes.Count > 1)
                {
                    tmpMemory = new Memory ();
                    tmpMemory.Type = _memoryTypes[0].ID;
                    refProduct.AddMemory(tmpMemory);
                    tmpMemory = new Memory();
                    tmpMemory.Type = _memoryTypes[1].ID;
                    refProduct.AddMemory(tmpMemory);
                }
            }

            return fdbRc;
        }

        private bool IsHandlerPermittedForUser(Authorization authorizationTypes)
        {
            // Treats Authorization as bit flags: the handler is allowed when the current user's
            // role mask shares at least one bit with the requested mask. A mask of 0b0110 against
            // a request of 0b0011 gives 0b0010, which is nonzero, so the result is true; against
            // 0b1000 the result is 0, so it is false.
            return((_currentUser.RolesAuthorization & authorizationTypes) != 0);
        }

        /// <summary>
        /// The invoker gets needed static info.
        /// </summary>
        /// <returns>Operation success/failure status</returns>
        private FdbReturnCode GetStaticData()
        {
            // Fetches the roles and the status, lock, feature-version, order, memory, activity,
            // key, format and device types in one HASPAdminGetStaticData call with an empty
            // request. It loads each data set through its own Load...FromDS call, then calls
            // LoadReportMetaData. If the invoke fails, none of the loaders run and the invoke's
            // error is returned.
            Hash hashMessage = new Hash();
            Hash hashResponse = null;
            DataSet dataSet = null;
            FdbReturnCode fdbReturnCode = FdbReturnCode.FDB_GENERAL_ERROR;

            fdbReturnCode = InvokeCommand("HASPAdmin", "HASPAdminGetStaticData", hashMessage, out hashResponse);
            if (fdbReturnCode == FdbReturnCode.HASPSRMDB_OK)
            {
                // An IsUpgraded value of 1 sets _is2point50Upgrade, and any other value clears it,
                // so the flag is rewritten on every successful call.
                if (hashResponse.GetValueInt("IsUpgraded") == 1)
                {
                    _is2point50Upgrade = true;
                }
                else
                {
                    _is2point50Upgrade = false;
                }

                dataSet = hashResponse.GetValueDataSet("RolesDS");
                // Every Load call overwrites fdbReturnCode, so only the code from
                // LoadDeviceTypesFromDS, the last one, reaches the caller; earlier loader codes
                // are not kept.
                fdbReturnCode = LoadRolesFromDS(dataSet);

                dataSet = hashResponse.GetValueDataSet("StatusTypesDS");
                fdbReturnCode = LoadStatusTypesFromDS(dataSet);

                dataSet = hashResponse.GetValueDataSet("LockTypesDS");
                fdbReturnCode = LoadProductLockTypeFromDS(dataSet);

                dataSet = hashResponse.GetValueDataSet("FeatureVersionDS");
                fdbReturnCode = LoadFeatureVersionsFromDS(dataSet);

                dataSet = hashResponse.GetValueDataSet("OrderStatusesDS");
                fdbReturnCode = LoadOrderStatusesFromDS(dataSet);

                dataSet = hashResponse.GetValueDataSet("OrderTypesDS");
                fdbReturnCode = LoadOrderTypesFromDS(dataSet);

                dataSet = hashResponse.GetValueDataSet("MemoryTypesDS");
                fdbReturnCode = LoadMemoryTypesFromDS(dataSet);

                dataSet = hashResponse.GetValueDataSet("ActivityTypesDS");
                fdbReturnCode = LoadActivityTypesFromDS(dataSet);

                dataSet = hashResponse.GetValueDataSet("KeyTypesDS");
                fdbReturnCode = LoadKeyTypesFromDS(dataSet);

                dataSet = hashResponse.GetValueDataSet("FormatTypesDS");
                fdbReturnCode = LoadFormatTypesFromDS(dataSet);

                dataSet = hashResponse.GetValueDataSet("DeviceTypesDS");
                fdbReturnCode = LoadDeviceTypesFromDS(dataSet);

                // LoadReportMetaData receives the whole response hash instead of one data set, and
                // its result is not assigned to fdbReturnCode.
                LoadReportMetaData(hashResponse);
                // Only FDB_SERVER_INSUFFICIENT_PRIVILEGES from the device-type loader is turned
                // into HASPSRMDB_OK; any other failure code from it is returned unchanged.
                if (fdbReturnCode == FdbReturnCode.FDB_SERVER_INSUFFICIENT_PRIVILEGES)
                {
                    fdbReturnCode = FdbReturnCode.HASPSRMDB_OK;
                }
            }
            return fdbReturnCode;
        }

        #endregion //Private methods
    }
}
