/*
 * Carries out feature, product and order operations against a server for a vendor held in memory.
 * Each public method checks its arguments and casts the interfaces to the concrete Vendor,
 * Feature, Product or Order classes. It then fills a request Hash and sends it through
 * InvokeCommand to the "HASPDefine" or "HASPOrder" module. Only on HASPSRMDB_OK does it update the
 * local objects or vendor lists, and it turns the server's not-found code into an error for that
 * kind of object. Product changes follow a fixed order: HaspBeginUpdateProduct enters edit mode,
 * HaspUpdateProduct sends the changes, and HaspEndUpdateProduct leaves edit mode and clears the
 * pending actions.
 */
using PRILEREN.CCF;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// The HaspSrmDB class includes method implementations for HASPSrmDB SDK Interfaces Feature.cs,
    /// Product.cs and Order.cs.
    /// </summary>
    public partial class HaspSrmDB
    {
        #region Features

        /// <summary>
        /// Implements IHaspSrmDB::HaspInsertFeature(IFeature? inIFeature, IVendor? refIVendor)
        /// </summary>
        public FdbReturnCode HaspInsertFeature(ref IFeature refIfeature, ref IVendor refIVendor)
        {
            // The result starts as FDB_INVALID_INPUT, so a null argument, or an object that is not
            // the concrete Vendor and Feature class, returns that code without contacting the
            // server.
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Vendor actualVendor = null;
            Feature actualFeature = null;

            if ((refIfeature != null) && (refIVendor != null))
            {
                actualVendor = refIVendor as Vendor;
                // The casts are needed because the new ID and the vendor's feature list can only
                // be written through the concrete classes; another implementation of the
                // interfaces gets FDB_INVALID_INPUT.
                actualFeature = refIfeature as Feature;

                if ((actualVendor != null) && (actualFeature != null))
                {
                    Hash reqHash = new Hash();
                    Hash respHash = null;

                    // The vendor ID is copied onto the feature before its parameters go into the
                    // request. It stays on the feature even when the insert fails.
                    actualFeature.VendorID = refIVendor.VendorID;
                    AddFeatureParametersToHash(refIfeature, ref reqHash);

                    // On success the new key is read from "FeatureID" in the response. On any
                    // other code the response is not read and the vendor's list is left as it was.
                    Rescd = InvokeCommand("HASPDefine", "HASPDefineInsertFeature", reqHash, out respHash);

                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        // The ID is set before AddFeature, so the vendor's list holds the feature
                        // with the key the server gave it.
                        actualFeature.ID = respHash.GetValueInt("FeatureID");
                        actualVendor.AddFeature(actualFeature);
                    }
                }
            }

            return Rescd;
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspUpdateFeature(IFeature inIFeature)
        /// </summary>
        public FdbReturnCode HaspUpdateFeature(IFeature inIFeature)
        {
            // Update needs only a non-null interface: there is no cast to Feature, and nothing
            // local changes afterwards because the response hash is never read.
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Hash reqHash = new Hash();
            Hash respHash = null;

            if (inIFeature != null)
            {

                AddFeatureParametersToHash(inIFeature, ref reqHash);

                // FeatureID is added after the shared parameters, so the request has the same
                // fields as an insert plus the key of the row to change.
                reqHash.Add("FeatureID", inIFeature.ID.ToString());

                Rescd = InvokeCommand("HASPDefine", "HASPDefineUpdateFeature", reqHash, out respHash);

            }

            return Rescd;
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspDeleteFeature(IFeature inIFeature, IVendor refIVendor)
        /// </summary>
        public FdbReturnCode HaspDeleteFeature(IFeature inIFeature, ref IVendor refIVendor)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Hash reqHash = new Hash();
            Hash respHash = null;

            Vendor actualVendor = null;
            Feature actualFeature = null;

            if ((inIFeature != null) && (refIVendor != null))
            {
                actualVendor = refIVendor as Vendor;
                actualFeature = inIFeature as Feature;

                if ((actualVendor != null) && (actualFeature != null))
                {
                    // Only the feature's ID is sent. The vendor is needed just to drop the feature
                    // from its local list once the server confirms.
                    reqHash.Add("FeatureID", inIFeature.ID.ToString());

                    Rescd = InvokeCommand("HASPDefine", "HASPDefineDeleteFeature", reqHash, out respHash);

                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        actualVendor.RemoveFeature(actualFeature);
                    }

                    // The server's general not-found code becomes a feature-specific one. Because
                    // the OK branch did not run, the vendor's list is untouched in that case.
                    if (Rescd == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                    {
                        Rescd = FdbReturnCode.FDB_FEATURE_DOES_NOT_EXIST;
                    }
                }
            }
            return Rescd;
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspObsoleteFeature(ref IFeature refIFeature)
        /// </summary>
        public FdbReturnCode HaspObsoleteFeature(ref IFeature refIFeature)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Feature actualFeature = null;
            Hash reqHash = new Hash();
            Hash respHash = null;

            if (refIFeature != null)
            {
                actualFeature = refIFeature as Feature;

                if (actualFeature != null)
                {
                    // Only FeatureID is sent. The local Status changes only after the server
                    // accepts, so a failed call leaves the object's status as it was.
                    reqHash.Add("FeatureID", refIFeature.ID.ToString());

                    Rescd = InvokeCommand("HASPDefine", "HASPDefineObsoleteFeature", reqHash, out respHash);
                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        actualFeature.Status = StatusType.OBSOLETE;
                    }

                    if (Rescd == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                    {
                        Rescd = FdbReturnCode.FDB_FEATURE_DOES_NOT_EXIST;
                    }
                }
            }
            return Rescd;
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspUnObsoleteFeature(ref IFeature refIFeature)
        /// </summary>
        public FdbReturnCode HaspUnObsoleteFeature(ref IFeature refIFeature)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Feature actualFeature = null;
            Hash reqHash = new Hash();
            Hash respHash = null;

            if (refIFeature != null)
            {
                actualFeature = refIFeature as Feature;

                if (actualFeature != null)
                {
                    reqHash.Add("FeatureID", refIFeature.ID.ToString());

                    // This works the same way as HaspObsoleteFeature: success sets the local
                    // status to USED, and not-found becomes FDB_FEATURE_DOES_NOT_EXIST.
                    Rescd = InvokeCommand("HASPDefine", "HASPDefineUnobsoleteFeature", reqHash, out respHash);
                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        actualFeature.Status = StatusType.USED;
                    }

                    if (Rescd == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                    {
                        Rescd = FdbReturnCode.FDB_FEATURE_DOES_NOT_EXIST;
                    }
                }
            }

            return Rescd;
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspGetFeatures(ref IVendor refIVendor, bool allowImports)
        /// </summary>
        public FdbReturnCode HaspGetFeatures(ref IVendor refIVendor, bool allowImports)
        {
            // StatusType.NONE is wrapped in a one-element list and passed to the list overload,
            // where StatusFilterToString turns it into the Status filter.
            List<StatusType> statusList = new List<StatusType>();
            statusList.Add(StatusType.NONE);

            return HaspGetFeatures(statusList, ref refIVendor, allowImports);
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspGetFeatures(List<StatusType> statusList, ref IVendor refIVendor,
        /// bool allowImports)
        /// </summary>
        public FdbReturnCode HaspGetFeatures(List<StatusType> statusList, ref IVendor refIVendor, bool allowImports)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Vendor actualVendor;
            Hash reqHash = new Hash();

            if (refIVendor != null)
            {
                actualVendor = refIVendor as Vendor;
                if (actualVendor != null)
                {
                    // The request carries VendorID, an optional Status filter and the HideAuto
                    // flag, in that order.
                    reqHash.Add("VendorID", refIVendor.VendorID.ToString());

                    string strStatus = StatusFilterToString(statusList);
                    // When StatusFilterToString returns an empty string, the Status key is left
                    // out of the request rather than sent empty.
                    if (strStatus != String.Empty)
                    {
                        reqHash.Add("Status", strStatus);
                    }

                    // The flag is inverted: allowImports true sends HideAuto "0", and false sends
                    // "1".
                    reqHash.Add("HideAuto", allowImports ? "0" : "1");

                    Hash respHash;
                    Rescd = InvokeCommand("HASPDefine", "HASPDefineGetFeaturesList", reqHash, out respHash);
                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        // The vendor's features are replaced only when the call succeeds and the
                        // response holds a FeaturesDS. A failed call, or one without that data
                        // set, leaves the old list in place.
                        DataSet featuresDs = respHash.GetValueDataSet("FeaturesDS");
                        if (featuresDs != null)
                        {
                            //deleting all features from list
                            actualVendor.DeleteFeatures();

                            //insertino the features to the vendro's list of features
                            AddFeaturesToVendor(featuresDs, ref refIVendor);
                        }
                    }

                }
            }

            return (Rescd);
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspGetFeatures(StatusType status, ref IVendor refIVendor, bool allowImports)
        /// </summary>
        public FdbReturnCode HaspGetFeatures(StatusType status, ref IVendor refIVendor, bool allowImports)
        {
            // This single-status form builds a list with exactly one element and hands it to the
            // list overload, so all three overloads send the same kind of request.
            List<StatusType> statusList = new List<StatusType>();
            statusList.Add(status);

            return HaspGetFeatures(statusList, ref refIVendor, allowImports);
        }

        /// <summary>
        /// Implements HaspSrmDB::HASPValidateFeatureIdentifier()
        /// </summary>
        public FdbReturnCode HASPValidateFeatureIdentifier(uint inFeatureIdentifier, int inVendorID,
            out uint outNextFeatureIdentifier)
        {

            // Checks run in order: an identifier of 0 gives FDB_INVALID_INPUT, then a vendor ID of
            // zero or less gives FDB_INVALID_VENDOR_ID. Only then is the server asked.
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;

            Hash reqHash = new Hash();
            Hash respHash = null;

            // The out value starts as the requested identifier and is replaced only when the
            // server reports it taken. Every early return, and an available identifier, leave the
            // caller with what it passed in.
            outNextFeatureIdentifier = inFeatureIdentifier;
            if (inFeatureIdentifier > 0)
            {

                Rescd = FdbReturnCode.FDB_INVALID_VENDOR_ID;
                if (inVendorID > 0)
                {

                    reqHash.Add("VendorID", inVendorID.ToString());
                    reqHash.Add("FeatureIdentifier", inFeatureIdentifier.ToString());

                    Rescd = InvokeCommand("HASPDefine", "HASPDefineValidateFeatureIdentifier", reqHash, out respHash);

                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        // Only an Available of 0 counts as taken; any other value keeps
                        // HASPSRMDB_OK. Example: asking for 10 when the server answers Available 0
                        // and NextAvailable 12 returns FDB_FEATURE_IDENTIFIER_NOT_AVAILABLE with
                        // the out value 12.
                        int available = respHash.GetValueInt("Available");

                        if (available == 0)
                        {

                            Rescd = FdbReturnCode.FDB_FEATURE_IDENTIFIER_NOT_AVAILABLE;

                            // At UInt32.MaxValue, NextAvailable is not read, so the out value
                            // stays UInt32.MaxValue while the code is still
                            // FDB_FEATURE_IDENTIFIER_NOT_AVAILABLE.
                            if (inFeatureIdentifier != UInt32.MaxValue)
                            {

                                outNextFeatureIdentifier = respHash.GetValueUnsignedInt("NextAvailable");

                            }
                        }
                    }
                }
            }

            return Rescd;
        }

        #endregion Features

        #region Product

        /// <summary>
        /// Implements HaspSrmDB::HASPValidateProductScope()
        /// </summary>
        public FdbReturnCode HASPValidateProductScope(int inProductScope, int inVendorID,
            out int outNextProductScope)
        {

            // Unlike the feature identifier check, zero is an accepted scope here; only a negative
            // scope gives FDB_INVALID_INPUT.
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;

            Hash reqHash = new Hash();
            Hash respHash = null;

            outNextProductScope = inProductScope;
            if (inProductScope >= 0)
            {

                Rescd = FdbReturnCode.FDB_INVALID_VENDOR_ID;
                if (inVendorID > 0)
                {

                    reqHash.Add("VendorID", inVendorID.ToString());
                    reqHash.Add("ProductScope", inProductScope.ToString());

                    Rescd = InvokeCommand("HASPDefine", "HASPDefineValidateProductScope", reqHash, out respHash);

                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        // NextAvailable is read on every successful call, even when the requested
                        // scope is free, so the out value can differ from the input while the code
                        // is OK.
                        outNextProductScope = respHash.GetValueInt("NextAvailable");
                        int available = respHash.GetValueInt("Available");

                        // A taken scope is reported only for positive input. Example: scope 0 with
                        // Available 0 and NextAvailable 4 returns HASPSRMDB_OK and 4, while scope
                        // 3 with the same answer returns FDB_PRODUCT_SCOPE_NOT_AVAILABLE and 4.
                        if (available == 0 && inProductScope > 0)
                        {
                            Rescd = FdbReturnCode.FDB_PRODUCT_SCOPE_NOT_AVAILABLE;
                        }
                    }
                }
            }

            return Rescd;
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspInsertProduct(IProduct inIProduct, IVendor refIVendor)
        /// </summary>
        public FdbReturnCode HaspInsertProduct(ref IProduct refIProduct, ref IVendor refIVendor)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;

            if ((refIProduct != null) && (refIVendor != null))
            {
                Vendor actualVendor = refIVendor as Vendor;
                Product actualProduct = refIProduct as Product;

                if ((actualVendor != null) && (actualProduct != null))
                {
                    Hash reqHash = new Hash();
                    Hash respHash = null;

                    // The vendor ID is set on the product first. The request is then built from
                    // the product's own parameters plus its features, channels, memories and
                    // memory segments as separate data sets.
                    actualProduct.VendorID = refIVendor.VendorID;
                    AddProductParametersToHash(refIProduct, ref reqHash);


                    DataSet featuresDs;
                    CreateProductFeaturesDS(actualProduct, out featuresDs);
                    reqHash.Add("FeaturesDS", featuresDs);

                    DataSet dataSetChannels;
                    // ChannelsDS is attached only when the product has a channel action list.
                    // Insert mode builds that data set from channel IDs alone, without actions.
                    if (CreateDistributionChannelsDs(true, actualProduct, out dataSetChannels))
                    {
                        reqHash.Add("ChannelsDS", dataSetChannels);
                    }

                    DataSet dataSetMemories;
                    // MemoriesDS and MemorySegmentsDS are attached only when CreateMemoriesDS
                    // returns OK. Rescd is then replaced by the insert command's result, which is
                    // sent in either case.
                    Rescd = CreateMemoriesDS(actualProduct, out dataSetMemories);
                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        reqHash.Add("MemoriesDS", dataSetMemories);
                        DataSet dataSetMemorySegments;
                        CreateMemorySegmentsDS(actualProduct, out dataSetMemorySegments);
                        // The segments data set can come back null; the key is then left out of
                        // the request.
                        if (dataSetMemorySegments != null)
                        {
                            reqHash.Add("MemorySegmentsDS", dataSetMemorySegments);
                        }
                    }

                    Rescd = InvokeCommand("HASPDefine", "HASPDefineInsertProduct", reqHash, out respHash);

                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        // On success the product's sub-objects are cleared and rebuilt from the
                        // response, so local data matches what the server stored. The product
                        // joins the vendor's list whatever code ExtractProductData returns.
                        actualProduct.DeleteProductObjects();
                        Rescd = ExtractProductData(ref refIProduct, respHash, refIVendor);
                        actualVendor.AddProduct(actualProduct);

                    }

                    // The server's general uniqueness error is reported as a product-name error.
                    // This applies only when the command itself failed that way.
                    if (Rescd == FdbReturnCode.FDB_SERVER_PARAMETER_IS_NOT_UNIQUE)
                    {
                        Rescd = FdbReturnCode.FDB_PRODUCT_NAME_IS_NOT_UNIQUE;
                    }
                }
            }
            return Rescd;
        }

        /// <summary>
        /// Creates the data set of the product's distribution channels
        /// </summary>

        private static bool CreateDistributionChannelsDs(bool insert, Product product,
            out DataSet distributionChannelsDs)
        {

            // When the product or its DistributionChannelsActions list is null, the out value
            // stays null and false is returned. Callers use that result to leave ChannelsDS out of
            // the request.
            distributionChannelsDs = null;
            if (product != null && product.DistributionChannelsActions != null)
            {
                ArrayList distributionChannelsList = new ArrayList();

                Hash distributionChannelsHash = new Hash();
                // The header hash has one key in insert mode and two in update mode. Each channel
                // then adds one value per key to the flat list, in the same order.
                distributionChannelsHash.Add("ChannelID", (UInt32)0);

                if (!insert)
                    distributionChannelsHash.Add("Action", (UInt32)1);

                // Example in update mode with actions for channels 3 and 8: the list becomes "3",
                // action of 3, "8", action of 8. In insert mode it is just "3", "8". An empty
                // action list still builds a data set with no values and returns true.
                foreach (ActionObject distributionChannelAction in product.DistributionChannelsActions)
                {
                    distributionChannelsList.Add(distributionChannelAction.distributionChanel.ID.ToString());
                    if (!insert)
                        distributionChannelsList.Add(distributionChannelAction.Action);
                }

                distributionChannelsDs = new DataSet(distributionChannelsHash, distributionChannelsList);

                return true;

            }

            return false;

        }
        //CreateDistributionChannelsDs


        /// <summary>
        /// Implements IHaspSrmDB::HaspUpdateProduct(IProduct inIProduct, IVendor refIVendor)
        /// </summary>
        public FdbReturnCode HaspUpdateProduct(ref IProduct refIProduct, ref IVendor refIVendor)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Product actualProduct;
            Hash reqHash = new Hash();

            if ((refIProduct != null) && (refIVendor != null))
            {
                actualProduct = refIProduct as Product;
                if (actualProduct != null)
                {

                    // Updating requires edit mode, entered through HaspBeginUpdateProduct;
                    // otherwise FDB_PRODUCT_NOT_IN_EDIT_MODE is returned before any request is
                    // built. Unlike insert, the vendor is only null-checked, not cast.
                    Rescd = FdbReturnCode.FDB_PRODUCT_NOT_IN_EDIT_MODE;
                    if (actualProduct.EditMode)
                    {

                        AddProductParametersToHash(refIProduct, ref reqHash);

                        // The request carries the same product fields as an insert plus ProductID,
                        // which names the row to change.
                        reqHash.Add("ProductID", refIProduct.ID.ToString());

                        DataSet dataSetFeatures;
                        CreateProductFeaturesDS(actualProduct, out dataSetFeatures);
                        reqHash.Add("FeaturesDS", dataSetFeatures);

                        DataSet dataSetChannels;
                        // Update mode adds an Action value after each channel ID, so the server
                        // receives the pending per-channel actions rather than only the current
                        // channel list.
                        if (CreateDistributionChannelsDs(false, actualProduct, out dataSetChannels))
                        {
                            reqHash.Add("ChannelsDS", dataSetChannels);
                        }

                        DataSet dataSetMemories;
                        // As with insert, CreateMemoriesDS only decides whether the memory data
                        // sets are attached. Its code is replaced by the update command's result,
                        // and the update is sent regardless.
                        Rescd = CreateMemoriesDS(actualProduct, out dataSetMemories);
                        if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                        {
                            reqHash.Add("MemoriesDS", dataSetMemories);

                            DataSet dataSetMemorySegments;
                            CreateMemorySegmentsDS(actualProduct, out dataSetMemorySegments);
                            if (dataSetMemorySegments != null)
                            {
                                reqHash.Add("MemorySegmentsDS", dataSetMemorySegments);
                            }
                        }

                        Hash respHash;
                        Rescd = InvokeCommand("HASPDefine", "HASPDefineUpdateProduct", reqHash, out respHash);
                        if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                        {
                            // Success reloads the product's sub-objects from the response. The
                            // product stays in edit mode; HaspEndUpdateProduct must be called to
                            // leave it and drop the pending actions.
                            actualProduct.DeleteProductObjects();
                            Rescd = ExtractProductData(ref refIProduct, respHash, refIVendor);
                        }

                        if (Rescd == FdbReturnCode.FDB_SERVER_PARAMETER_IS_NOT_UNIQUE)
                        {
                            Rescd = FdbReturnCode.FDB_PRODUCT_NAME_IS_NOT_UNIQUE;
                        }
                    }
                }
            }

            return Rescd;
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspDeleteProduct(IProduct inIProduct,ref IVendor refIVendor)
        /// </summary>
        public FdbReturnCode HaspDeleteProduct(IProduct inIProduct, ref IVendor refIVendor)
        {

            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Vendor actualVendor = null;
            Product actualProduct = null;

            Hash reqHash = new Hash();
            Hash respHash = null;

            if ((inIProduct != null) && (refIVendor != null))
            {
                actualVendor = refIVendor as Vendor;
                actualProduct = inIProduct as Product;

                if ((actualVendor != null) && (actualProduct != null))
                {

                    // Only ProductID is sent. The vendor is needed just to remove the product from
                    // its local list.
                    reqHash.Add("ProductID", inIProduct.ID.ToString());

                    Rescd = InvokeCommand("HASPDefine", "HASPDefineDeleteProduct", reqHash, out respHash);

                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        // The product is removed from the vendor only after the server succeeds. A
                        // not-found answer becomes FDB_PRODUCT_DOES_NOT_EXIST and leaves the
                        // vendor's list alone.
                        actualVendor.RemoveProduct(actualProduct);
                    }

                    if (Rescd == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                    {
                        Rescd = FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST;
                    }

                }

            }
            return Rescd;

        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspDeleteProductScope(IProduct inIProduct,ref IVendor refIVendor)
        /// </summary>
        public FdbReturnCode HaspDeleteProductScope(int inIProductScope, ref IVendor refIVendor)
        {

            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Vendor actualVendor = null;

            Hash reqHash = new Hash();
            Hash respHash = null;

            // The scope must be positive and the vendor must be the concrete class. The vendor's
            // own ID, together with the scope, keys the delete.
            if ((inIProductScope > 0) && (refIVendor != null))
            {
                actualVendor = refIVendor as Vendor;

                if (actualVendor != null)
                {

                    reqHash.Add("VendorID", actualVendor.VendorID.ToString());
                    reqHash.Add("ProductScope", inIProductScope.ToString());

                    Rescd = InvokeCommand("HASPDefine", "HASPDefineDeleteProductScope", reqHash, out respHash);

                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        // Locally, RemoveProductScope runs only after the server confirms the
                        // delete.
                        actualVendor.RemoveProductScope(inIProductScope);
                    }

                    if (Rescd == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                    {
                        // A missing scope is reported with the product-level code
                        // FDB_PRODUCT_DOES_NOT_EXIST.
                        Rescd = FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST;
                    }

                }

            }
            return Rescd;

        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspObsoleteProduct(ref IProduct refIProduct)
        /// </summary>
        public FdbReturnCode HaspObsoleteProduct(ref IProduct refIProduct)
        {

            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Product actualProduct = null;

            Hash reqHash = new Hash();
            Hash respHash = null;

            if (refIProduct != null)
            {

                actualProduct = refIProduct as Product;

                if (actualProduct != null)
                {

                    // Only ProductID is sent. Status becomes OBSOLETE locally after success, and
                    // not-found becomes FDB_PRODUCT_DOES_NOT_EXIST with the local status
                    // unchanged.
                    reqHash.Add("ProductID", refIProduct.ID.ToString());

                    Rescd = InvokeCommand("HASPDefine", "HASPDefineObsoleteProduct", reqHash, out respHash);
                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        actualProduct.Status = StatusType.OBSOLETE;
                    }

                    if (Rescd == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                    {
                        Rescd = FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST;
                    }

                }
            }
            return Rescd;
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspUnObsoleteProduct(ref IProduct refIProduct)
        /// </summary>
        public FdbReturnCode HaspUnObsoleteProduct(ref IProduct refIProduct)
        {

            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Product actualProduct = null;

            Hash reqHash = new Hash();
            Hash respHash = null;

            if (refIProduct != null)
            {

                actualProduct = refIProduct as Product;

                if (actualProduct != null)
                {

                    // The request is the same as in HaspObsoleteProduct; only the command name and
                    // the status set on success differ.
                    reqHash.Add("ProductID", refIProduct.ID.ToString());

                    Rescd = InvokeCommand("HASPDefine", "HASPDefineUnobsoleteProduct", reqHash, out respHash);

                    // Update the status only if the call was succesfull
                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                        actualProduct.Status = StatusType.USED;

                    if (Rescd == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                    {
                        Rescd = FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST;
                    }
                }
            }
            return Rescd;
        }

        /// <summary>
        /// Implements HaspSrmDB::HaspGetProducts()
        /// </summary>		
        public FdbReturnCode HaspGetProducts(ref IVendor refIVendor, bool inAllowImports)
        {
            // StatusType.NONE goes to the single-status overload, which wraps it in a list and
            // reaches the list overload.
            return HaspGetProducts(StatusType.NONE, ref refIVendor, inAllowImports);
        }

        /// <summary>
        /// Implements HaspSrmDB::HaspGetProducts()
        /// </summary>
        public FdbReturnCode HaspGetProducts(List<StatusType> statusList, ref IVendor refIVendor, bool inAllowImports)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Hash reqHash = new Hash();

            if (refIVendor != null)
            {
                Vendor actualVendor = refIVendor as Vendor;
                if (actualVendor != null)
                {

                    reqHash.Add("VendorID", refIVendor.VendorID.ToString());

                    // The request carries VendorID, the Status filter when StatusFilterToString
                    // gives a non-empty string, and HideAuto inverted from inAllowImports ("0"
                    // when imports are allowed).
                    string strStatus = StatusFilterToString(statusList);
                    if (strStatus != String.Empty)
                    {
                        reqHash.Add("Status", strStatus);
                    }

                    if (inAllowImports)
                    {
                        reqHash.Add("HideAuto", "0");
                    }
                    else
                    {
                        reqHash.Add("HideAuto", "1");
                    }


                    Hash respHash;
                    Rescd = InvokeCommand("HASPDefine", "HASPDefineGetProductsList", reqHash, out respHash);

                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {

                        // The vendor's products are replaced only on success with a ProductsDS
                        // present. Otherwise the existing products stay on the vendor.
                        DataSet productsDs = respHash.GetValueDataSet("ProductsDS");

                        if (productsDs != null)
                        {
                            //first - deleting all products from list
                            actualVendor.DeleteProducts();

                            //second - we have to insert all products to the vendro's list of products     
                            AddProductsToVendor(productsDs, ref refIVendor);
                        }
                    }

                }

            }

            return Rescd;
        }

        /// <summary>
        /// Implements HaspSrmDB::HaspGetProducts()
        /// </summary>		
        public FdbReturnCode HaspGetProducts(StatusType filterStatus, ref IVendor refIVendor, bool inAllowImports)
        {
            List<StatusType> statusList = new List<StatusType>();
            statusList.Add(filterStatus);

            return HaspGetProducts(statusList, ref refIVendor, inAllowImports);
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspGetProductData(ref IProduct refIProduct, IVendor refIVendor)
        /// </summary>
        public FdbReturnCode HaspGetProductData(ref IProduct refIProduct, IVendor inIVendor)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Product actualIProduct = null;
            Hash reqHash = new Hash();

            if ((inIVendor != null) && (refIProduct != null))
            {

                // The vendor is only null-checked here and is then passed on to
                // ExtractProductData.
                actualIProduct = refIProduct as Product;
                if (actualIProduct != null)
                {

                    reqHash.Add("ProductID", refIProduct.ID.ToString());
                    // This asks the server to include the product's sub-data, which
                    // ExtractProductData then loads into the product.
                    reqHash.Add("ReturnSubData", "1");

                    Hash respHash;
                    Rescd = InvokeCommand("HASPDefine", "HASPDefineGetProductData", reqHash, out respHash);

                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        // The sub-objects are cleared first, so what the response holds replaces
                        // the product's earlier data rather than being added to it.
                        actualIProduct.DeleteProductObjects();
                        Rescd = ExtractProductData(ref refIProduct, respHash, inIVendor);
                    }

                    if (Rescd == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                    {
                        Rescd = FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST;
                    }

                }

            }
            return Rescd;
        }

        /// <summary>
        /// Implements HaspSrmDB::HaspGetProductData()
        /// </summary>
        public FdbReturnCode HaspGetProductData(int productID, out IProduct product)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            product = null;
            Hash reqHash = new Hash();
            Hash respHash = null;

            // The product ID must be positive, and the out value stays null unless the command
            // succeeds. ReturnSubData is not sent, so only the product's own fields are read,
            // through ExtractProductFromHash.
            if (productID > 0)
            {
                reqHash.Add("ProductID", productID.ToString());
                Rescd = InvokeCommand("HASPDefine", "HASPDefineGetProductData", reqHash, out respHash);

                if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                {
                    Product incomingProduct = new Product();
                    ExtractProductFromHash(respHash, out incomingProduct);
                    // The returned code is the command's own. The out product is set whenever the
                    // command succeeded.
                    product = incomingProduct;
                }
            }

            return (Rescd);
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspGetProductData(int productID, bool fullData, out Product outProduct)
        /// </summary>
        public FdbReturnCode HaspGetProductData(int productID, bool fullData, out IProduct outProduct)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            outProduct = null;
            Hash reqHash = new Hash();
            Hash respHash = null;

            if (productID > 0)
            {
                reqHash.Add("ProductID", productID.ToString());
                // ReturnSubData is sent only when fullData is true. Without it, just the product
                // fields are read from the response.
                if (fullData)
                {
                    reqHash.Add("ReturnSubData", "1");
                }

                Rescd = InvokeCommand("HASPDefine", "HASPDefineGetProductData", reqHash, out respHash);
                if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                {
                    Product incomingProduct;
                    // Here the extraction result is kept and decides whether sub-data is parsed.
                    // outProduct is still assigned below whenever the command succeeded, so
                    // callers should check the returned code as well.
                    Rescd = ExtractProductFromHash(respHash, out incomingProduct);

                    // Only insert subdata (features, memories and channels) if prduct was sucessfully read into incomingProduct
                    if (fullData && Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        DataSet dataSetProductFeatures = respHash.GetValueDataSet("FeaturesDS");
                        if (dataSetProductFeatures != null)
                        {
                            uint rows = dataSetProductFeatures.Rows();
                            if (rows > 0)
                            {
                                // Both the row count and Eof() bound the loop, so it stops at
                                // whichever end comes first. MoveNext advances the cursor at the
                                // end of each pass.
                                for (int i = 0; i < rows && dataSetProductFeatures.Eof() == 0; i++)
                                {
                                    Feature feature = new Feature();
                                    feature.ID = dataSetProductFeatures.GetValueInt("FeatureID");
                                    // FeatureIdentifier is read as an int and cast to uint.
                                    feature.Identifier = (uint)dataSetProductFeatures.GetValueInt("FeatureIdentifier");
                                    feature.Name = PrilerenGetValueString("Name", dataSetProductFeatures);
                                    feature.Description = PrilerenGetValueString("Description", dataSetProductFeatures);

                                    // Each row becomes a new Feature wrapped in a ProductFeature
                                    // tied to this product's ID. IsExcludable is true only for the
                                    // exact string "1".
                                    ProductFeature productFeature = new ProductFeature(feature);
                                    productFeature.ProductID = productID;
                                    productFeature.IsExcludable =
                                        (PrilerenGetValueString("IsExcludable", dataSetProductFeatures) == "1" ? true : false);
                                    productFeature.License = PrilerenGetValueString("LicenseData", dataSetProductFeatures);

                                    // If AddProductFeature rejects a feature, the loop stops and
                                    // that code is kept in Rescd. Features added before it stay on
                                    // the product.
                                    Rescd = incomingProduct.AddProductFeature(productFeature);
                                    if (Rescd != FdbReturnCode.HASPSRMDB_OK)
                                        break;
                                    dataSetProductFeatures.MoveNext();
                                }
                            }
                        }

                        DataSet dataSetProductMemories = respHash.GetValueDataSet("MemoriesDS");
                        if (dataSetProductMemories != null)
                        {
                            // Memory segments are read only when the memories were added with
                            // HASPSRMDB_OK, and only when the response has a MemorySegmentsDS.
                            Rescd = AddMemoriesToProduct(dataSetProductMemories, ref incomingProduct);
                            if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                            {
                                DataSet dataSetMemorySegments = respHash.GetValueDataSet("MemorySegmentsDS");
                                if (dataSetMemorySegments != null)
                                {
                                    Rescd = AddMemorySegmentsToMemory(dataSetMemorySegments, incomingProduct);
                                }
                            }
                        }

                        DataSet dataSetChannels = respHash.GetValueDataSet("ChannelsDS");
                        if (dataSetChannels != null)
                        {
                            // Channels do not change Rescd; the code at this point comes from the
                            // feature and memory steps above.
                            uint rows = dataSetChannels.Rows();

                            if (rows > 0)
                            {
                                // The channel list is created only when the response has at least
                                // one channel row. Otherwise DistributionChannels is left as
                                // ExtractProductFromHash set it.
                                incomingProduct.DistributionChannels = new List<IDistributionChanel>();
                                for (int i = 0; i < rows && dataSetChannels.Eof() == 0; i++)
                                {
                                    DistributionChanel distributionChannel = new DistributionChanel();
                                    // ChannelID and StatusID are read through
                                    // PrilerenGetValuePositiveInt, and the status integer is cast
                                    // straight to StatusType.
                                    distributionChannel.ID = PrilerenGetValuePositiveInt("ChannelID", dataSetChannels);
                                    distributionChannel.Name = PrilerenGetValueString("ChannelName", dataSetChannels);
                                    distributionChannel.Description = PrilerenGetValueString("Description", dataSetChannels);
                                    distributionChannel.CreationDate = PrilerenGetValueString("CreationDate", dataSetChannels);
                                    distributionChannel.Status = (StatusType)
                                        (PrilerenGetValuePositiveInt("StatusID", dataSetChannels));
                                    distributionChannel.AddNewProducts = false;
                                    // AddNewProducts is true only when AutoProduct reads exactly
                                    // 1; every other value leaves it false.
                                    if (PrilerenGetValuePositiveInt("AutoProduct", dataSetChannels) == 1)
                                        distributionChannel.AddNewProducts = true;

                                    incomingProduct.DistributionChannels.Add(distributionChannel);

                                    dataSetChannels.MoveNext();
                                }

                            }
                        }
                    }

                    // The product is handed out for every successful command, even when extraction
                    // or a sub-data step returned an error code.
                    outProduct = incomingProduct;

                }

            }

            return Rescd;
        }


        /// <summary>
        /// Implements IHaspSrmDB::HaspGetProductData(string productName, int vendorID, int productScope, out Product product)
        /// </summary>
        public FdbReturnCode HaspGetProductData(string productName, int vendorID, int productScope, out IProduct product)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            product = null;
            Hash reqHash = new Hash();
            Hash respHash = null;

            // All three lookup keys must be set: a null or empty name, or a vendor ID or scope of
            // zero or less, returns FDB_INVALID_INPUT without a request.
            if ((productName != null && productName != "") && (vendorID > 0 && productScope > 0))
            {
                reqHash.Add("ProductName", productName);
                reqHash.Add("VendorID", vendorID.ToString());
                reqHash.Add("ProductScope", productScope.ToString());

                Rescd = InvokeCommand("HASPDefine", "HASPDefineGetProductData", reqHash, out respHash);

                if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                {
                    Product incomingProduct = new Product();
                    ExtractProductFromHash(respHash, out incomingProduct);
                    // The returned code is the command's own. The product is handed out whenever
                    // the command succeeded, built only from its own fields.
                    product = incomingProduct;
                }
            }

            return (Rescd);
        }
        //HaspGetProductData


        /// <summary>
        /// Implements IHaspSrmDB::HaspBeginUpdateProduct(ref IProduct refIProduct)
        /// </summary>
        public FdbReturnCode HaspBeginUpdateProduct(ref IProduct refIProduct)
        {

            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Product actualIProduct = null;
            if (refIProduct != null)
            {
                actualIProduct = refIProduct as Product;
                if (actualIProduct != null)
                {

                    // A product already in edit mode gives FDB_PRODUCT_LOCKED_IN_EDIT, so edit
                    // mode cannot be entered twice.
                    Rescd = FdbReturnCode.FDB_PRODUCT_LOCKED_IN_EDIT;
                    if (!actualIProduct.EditMode)
                    {

                        // Edit mode is switched on only if SetDeleteActions succeeds; otherwise
                        // that code is returned and the product stays out of edit mode. No request
                        // is sent to the server.
                        Rescd = actualIProduct.SetDeleteActions();
                        if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                        {
                            actualIProduct.SetEditMode(true);
                        }

                    }

                }
            }
            return Rescd;

        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspEndUpdateProduct(ref IProduct refIProduct)
        /// </summary>
        public FdbReturnCode HaspEndUpdateProduct(ref IProduct refIProduct)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Product actualIProduct = null;

            if (refIProduct != null)
            {

                actualIProduct = refIProduct as Product;
                if (actualIProduct != null)
                {

                    // Ending an update requires edit mode; otherwise FDB_PRODUCT_NOT_IN_EDIT_MODE
                    // is returned and nothing changes.
                    Rescd = FdbReturnCode.FDB_PRODUCT_NOT_IN_EDIT_MODE;
                    if (actualIProduct.EditMode)
                    {

                        // Both steps are local only; no server call is made. Pending actions not
                        // yet sent through HaspUpdateProduct are discarded, and HASPSRMDB_OK is
                        // returned after both steps.
                        actualIProduct.SetEditMode(false);
                        actualIProduct.DeleteProductActions();

                        Rescd = FdbReturnCode.HASPSRMDB_OK;
                    }
                }
            }
            return Rescd;
        }

        #endregion Product

        #region Order
        /// <summary>
        /// Implements IHaspSrmDB::HaspInsertOrder(ref IOrder refIOrder, IVendor refIVendor)
        /// </summary>
        public FdbReturnCode HaspInsertOrder(ref IOrder refIOrder, ref IVendor refIVendor)
        {
            // The order methods send their commands to the "HASPOrder" module instead of
            // "HASPDefine".
            FdbReturnCode rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Vendor actualVendor = null;
            Order actualOrder = null;

            if ((refIOrder != null) && (refIVendor != null))
            {
                actualVendor = refIVendor as Vendor;
                actualOrder = refIOrder as Order;


                if ((actualOrder != null) && (actualVendor != null))
                {
                    Hash reqHash = new Hash();
                    Hash respHash = null;

                    actualOrder.VendorID = refIVendor.VendorID;
                    // Building the order parameters can fail on its own. Its code is then returned
                    // and nothing is sent.
                    rescd = AddOrderParametersToHash(refIOrder, ref reqHash);

                    if (rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        DataSet productsDs = null;
                        // The products, license data and excluded-features data sets are always
                        // attached, in that order, without checking for null.
                        CreateOrderProductsDS(actualOrder, out productsDs);
                        reqHash.Add("ProductsDS", productsDs);

                        DataSet licenseDs = null;
                        CreateOrderLicenseDataDS(actualOrder, out licenseDs);
                        reqHash.Add("LicenseDataDS", licenseDs);

                        DataSet excludedFeaturesDs;
                        CreateOrderExcludedFeaturesDataDS(actualOrder, out excludedFeaturesDs);
                        reqHash.Add("ExcludedFeaturesDS", excludedFeaturesDs);                        

                        rescd = InvokeCommand("HASPOrder", "HASPOrderInsertOrder", reqHash, out respHash);

                        if (rescd == FdbReturnCode.HASPSRMDB_OK)
                        {
                            // Success clears the order's sub-objects, refills them from the
                            // response and then adds the order to the vendor's list.
                            actualOrder.DeleteOrderObjects();
                            ExtractOrderData(ref refIOrder, respHash, refIVendor);
                            actualVendor.AddOrder(actualOrder);
                        }

                    }

                }
            }

            return rescd;
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspUpdateOrder(ref IOrder refIOrder, ref IVendor refIVendor)
        /// </summary>
        public FdbReturnCode HaspUpdateOrder(ref IOrder refIOrder, ref IVendor refIVendor)
        {
            FdbReturnCode rescd = FdbReturnCode.FDB_INVALID_INPUT;
            if ((refIOrder != null) && (refIVendor != null))
            {
                Vendor actualVendor = refIVendor as Vendor;
                Order actualOrder;
                actualOrder = refIOrder as Order;


                if ((actualOrder != null) && (actualVendor != null))
                {
                    Hash reqHash = new Hash();

                    actualOrder.VendorID = refIVendor.VendorID;
                    rescd = AddOrderParametersToHash(refIOrder, ref reqHash);

                    if (rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        // OrderID is added after the shared order parameters and names the row to
                        // change.
                        reqHash.Add("OrderID", refIOrder.ID.ToString());

                        // Drop "ADD + DELETE" pairs of the same product.
                        SubstituteProductActions(actualOrder);

                        Hash respHash;
                        DataSet productsDs;
                        // The products data set is built after SubstituteProductActions, so the
                        // cancelling add and delete pairs never reach the server.
                        CreateOrderProductsDS(actualOrder, out productsDs);
                        reqHash.Add("ProductsDS", productsDs);

                        DataSet licenseDs;
                        CreateOrderLicenseDataDS(actualOrder, out licenseDs);
                        reqHash.Add("LicenseDataDS", licenseDs);

                        DataSet excludedFeaturesDs;
                        CreateOrderExcludedFeaturesDataDS(actualOrder, out excludedFeaturesDs);
                        reqHash.Add("ExcludedFeaturesDS", excludedFeaturesDs);

                        rescd = InvokeCommand("HASPOrder", "HASPOrderUpdateOrder", reqHash, out respHash);

                        if (rescd == FdbReturnCode.HASPSRMDB_OK)
                        {
                            actualOrder.DeleteOrderObjects();
                            ExtractOrderData(ref refIOrder, respHash, refIVendor);
                        }

                    }

                    // This check sits outside the parameter test, so it only translates a server
                    // answer. A parameter-building error passes through unchanged.
                    if (rescd == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                    {
                        rescd = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
                    }
                }
            }

            return rescd;
        }

        /// <summary>
        /// Scans the order's product actions and removes each pair made of an "Add" and a "Delete"
        /// for the same ProductID, in either order. Other actions and unpaired entries stay, and
        /// their relative order is kept.
        /// </summary>
        private static void SubstituteProductActions(Order order)
        {
            // Entries are collected first and removed only after both loops, so the indices the
            // loops use stay valid during the scan.
            List<ActionObject> recordsToErase = new List<ActionObject>();
            for (int i = 0; i < order.OrderProductActions.Count; i++)
            {
                ActionObject firstOrderProduct = order.OrderProductActions[i];
                for (int j = i + 1; j < order.OrderProductActions.Count; j++)
                {
                    ActionObject secondOrderProduct = order.OrderProductActions[j];
                    if ((firstOrderProduct.Action == "Delete" && secondOrderProduct.Action == "Add")
                        || (firstOrderProduct.Action == "Add" && secondOrderProduct.Action == "Delete"))
                    {
                        // The Contains checks keep each action in at most one pair. Example: [Add
                        // P1, Delete P1, Add P1] pairs the first two at i=0, j=1. At i=1 the
                        // Delete is already taken, so the last Add survives alone.
                        if (firstOrderProduct.orderProduct.ProductID == secondOrderProduct.orderProduct.ProductID && !recordsToErase.Contains(firstOrderProduct) && !recordsToErase.Contains(secondOrderProduct))
                        {
                            recordsToErase.Add(firstOrderProduct);
                            recordsToErase.Add(secondOrderProduct);
                        }
                    }
                }
            }

            foreach (ActionObject ao in recordsToErase)
            {
                // List.Remove takes out the first entry equal to each collected object.
                order.OrderProductActions.Remove(ao);
            }
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspDeleteOrder(System.Collections.Generic.List<IOrder> inIOrdersList,
        /// ref IVendor refIVendor)
        /// </summary>
        public FdbReturnCode HaspDeleteOrder(System.Collections.Generic.List<IOrder> inIOrdersList, ref IVendor refIVendor)
        {

            FdbReturnCode rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Vendor vendor = null;
            Order order = null;

            List<Order> orderList = new List<Order>();

            Hash reqOrdersHash = new Hash();
            Hash respOrdersHash = null;

            DataSet dsOrders = null;

            // Only the vendor is checked here. Each list entry that is null or not an Order is
            // skipped without any code.
            if (refIVendor != null)
            {
                vendor = refIVendor as Vendor;
                if (vendor != null)
                {

                    foreach (IOrder refOrder in inIOrdersList)
                    {
                        if (refOrder != null)
                        {
                            order = refOrder as Order;
                            if (order != null)
                            {
                                // An order whose CanBeDeleted is false sets FDB_ORDER_NOT_FREE and
                                // is kept out of the list that is sent.
                                if (order.CanBeDeleted)
                                {
                                    orderList.Add(order);
                                }
                                else
                                {
                                    rescd = FdbReturnCode.FDB_ORDER_NOT_FREE;
                                }
                            }
                        }
                    }


                    // All collected orders go into one OrdersDS and are deleted through a single
                    // command.
                    rescd = CreateDeletedOrderDS(orderList, out dsOrders);

                    if (rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        reqOrdersHash.Add("OrdersDS", dsOrders);
                        rescd = InvokeCommand("HASPOrder", "HASPOrderDeleteOrder", reqOrdersHash, out respOrdersHash);

                        if (rescd == FdbReturnCode.HASPSRMDB_OK)
                        {
                            // Remove deleted orders from the vendor's list of orders
                            foreach (Order deletedOrder in orderList)
                            {
                                // Only the orders that were sent are removed locally, and only
                                // after the server accepts the whole batch.
                                vendor.RemoveOrder(deletedOrder);
                            }

                        }

                        if (rescd == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                        {
                            rescd = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
                        }
                    }
                }
            }

            return rescd;
        }

        /// <summary>
        /// Implements IHaspSrmDB::HaspObsoleteOrder(ref IOrder refIOrder)
        /// </summary>
        public FdbReturnCode HaspObsoleteOrder(ref IOrder refIOrder)
        {
            FdbReturnCode Rescd = FdbReturnCode.FDB_INVALID_INPUT;
            Order actualOrder = null;

            Hash reqHash = new Hash();
            Hash respHash = null;

            if (refIOrder != null)
            {

                actualOrder = refIOrder as Order;

                if (actualOrder != null)
                {

                    // Only OrderID is sent. On success the local status becomes
                    // OrderStatusType.OBSOLETE, and not-found becomes FDB_ORDER_DOES_NOT_EXIST.
                    reqHash.Add("OrderID", refIOrder.ID.ToString());

                    Rescd = InvokeCommand("HASPOrder", "HASPOrderObsoleteOrder", reqHash, out respHash);
                    if (Rescd == FdbReturnCode.HASPSRMDB_OK)
                    {
                        actualOrder.Status = OrderStatusType.OBSOLETE;
                    }
                    if (Rescd == FdbReturnCode.FDB_SERVER_NO_DATA_FOUND)
                    {
                        Rescd = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
                    }

                }
            }

            return Rescd;
        }
        #endregion Order

    }
    //HaspSrmDB
}
