/*
 * Holds one vendor's scalar fields and three in-memory lists: features, products and orders. The
 * Add methods append an entry only when List.Contains does not already find it, and the Remove
 * methods take out single entries. RemoveProductScope removes products by scope, and the Delete
 * methods clear whole lists. The Get methods hand callers the live lists unless
 * ErrorTranslator.SessionTimeOut is set, so callers and the vendor share the same list objects.
 * AddProduct and DeleteProducts are the only members that change Is2Point50.
 */
using System.Collections.Generic;
using PRILEREN.CCF;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class Vendor : IVendor
    {
        private readonly List<IFeature> _features = new List<IFeature>();
        private readonly List<IOrder> _orders = new List<IOrder>();
        private readonly List<IProduct> _products = new List<IProduct>();
        /// <summary>
        /// Starts at -1, as _daysLeft and _vendorID do. The class stores whatever a caller sets and
        /// never checks the value.
        /// </summary>
        private int _activationsLeft = -1;
        private string _batchCode = string.Empty;
        private int _daysLeft = -1;
        private string _description = string.Empty;
        private string _exVendorCode = string.Empty;

        /// <summary>
        /// Stays true only while every product added has ProductScope 1. It is reset to true only
        /// by DeleteProducts, so RemoveProduct and RemoveProductScope never restore it.
        /// </summary>
        private bool _is2Point50 = true;

        private int _fPThreshold = 0;
        private int _maxReactivation = 0;
        private string _name = string.Empty;
        private string _vendorCode = string.Empty;
        private int _vendorID = -1;
        /// <summary>
        /// This has no initializer, so it starts at 0, unlike _vendorID, which starts at -1.
        /// </summary>
        private int _vendorIdentifier;

        #region IVendor Members

        /// <summary>
        /// The three counts read the lists directly. Unlike GetFeatures and its siblings, they
        /// ignore ErrorTranslator.SessionTimeOut.
        /// </summary>
        public int FeaturesCount
        {
            get { return _features.Count; }
        }

        public int ProductsCount
        {
            get { return _products.Count; }
        }

        public int OrdersCount
        {
            get { return _orders.Count; }
        }

        public int MaxReactivation
        {
            get { return _maxReactivation; }
            set { _maxReactivation = value; }
        }

        public int FPThreshold
        {
            get { return _fPThreshold; }
            set { _fPThreshold = value; }
        }

        public int ActivationsLeft
        {
            get { return (_activationsLeft); }
            set { _activationsLeft = value; }
        }

        public int DaysLeft
        {
            get { return (_daysLeft); }
            set { _daysLeft = value; }
        }

        public string BatchCode
        {
            get { return _batchCode; }
            set { _batchCode = value; }
        }

        public string VendorCode
        {
            get { return _vendorCode; }
            set { _vendorCode = value; }
        }

        public string ExVendorCode
        {
            get { return _exVendorCode; }
            set { _exVendorCode = value; }
        }

        public int VendorIdentifier
        {
            get { return _vendorIdentifier; }
            set { _vendorIdentifier = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public int VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

         public bool Is2Point50
        {
            get { return _is2Point50; }
        }


        /// <summary>
        /// On session timeout the caller gets a new empty list. Otherwise it gets the vendor's own
        /// list, so changes to it alter the vendor.
        /// </summary>
        public void GetFeatures(out List<IFeature> outFeatures)
        {
            outFeatures = new List<IFeature>();
            if (ErrorTranslator.SessionTimeOut) return;
            outFeatures = _features;
        }

        /// <summary>
        /// Follows the same pattern as GetFeatures: the caller gets a fresh empty list on session
        /// timeout and the live _products list otherwise.
        /// </summary>
        public void GetProducts(out List<IProduct> outProducts)
        {
            // An out parameter must be assigned before any return, so the empty list is set first.
            // On timeout it is the list the caller keeps.
            outProducts = new List<IProduct>();
            if (ErrorTranslator.SessionTimeOut) return;
            outProducts = _products;
        }

        /// <summary>
        /// Returns the live _orders list. Orders the caller adds to it bypass AddOrder's duplicate
        /// check.
        /// </summary>
        public void GetOrders(out List<IOrder> outOrders)
        {
            outOrders = new List<IOrder>();
            if (ErrorTranslator.SessionTimeOut) return;
            outOrders = _orders;
        }

        /// <summary>
        /// Returns the first order with the ID, or FDB_ORDER_DOES_NOT_EXIST with null.
        /// </summary>
        public FdbReturnCode GetOrderById(int inOrderId, out IOrder outIOrder)
        {
            // This code is returned unless the loop finds a match. For example, asking for ID 7
            // with no order 7 returns it with outIOrder null.
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST;
            outIOrder = null;
            foreach (var current in _orders)
            {
                // The loop stops at the first match. AddOrder compares whole objects rather than
                // IDs, so two orders can share an ID, and the earlier one wins.
                if (current.ID == inOrderId)
                {
                    outIOrder = current;
                    FDRetCode = FdbReturnCode.HASPSRMDB_OK;
                    break;
                }
            }
            return FDRetCode;
        }

        /// <summary>
        /// outIFeature is null when no feature has the ID. There is no return code.
        /// </summary>
        public void GetFeatureById(int inFeatureId, out IFeature outIFeature)
        {
            outIFeature = null;
            foreach (var current in _features)
            {
                if (current.ID == inFeatureId)
                {
                    outIFeature = current;
                    break;
                }
            }
        }

        /// <summary>
        /// Works like GetFeatureById: the first product with the ID, or null when none has it.
        /// There is no return code.
        /// </summary>
        public void GetProductById(int inProductId, out IProduct outIProduct)
        {
            outIProduct = null;
            foreach (var current in _products)
            {
                if (current.ID == inProductId)
                {
                    outIProduct = current;
                    break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Duplicates are detected by List.Contains, i.e. Equals on Feature, not by ID.
        /// </summary>
        public FdbReturnCode AddFeature(Feature inFeature)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_FEATURE_ALLREADY_EXIST;
            bool exist = _features.Contains(inFeature);
            if (exist == false)
            {
                _features.Add(inFeature);
                FDRetCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return FDRetCode;
        }

        /// <summary>
        /// A duplicate rejected by Contains returns FDB_PRODUCT_ALLREADY_EXIST and leaves
        /// Is2Point50 unchanged.
        /// </summary>
        public FdbReturnCode AddProduct(Product inProduct)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_PRODUCT_ALLREADY_EXIST;

            bool exist = _products.Contains(inProduct);
            if (exist == false)
            {
                // For example, adding a scope-1 product keeps Is2Point50 true. Adding a scope-2
                // product after it sets Is2Point50 to false, and it stays false even after that
                // product is removed.
                _products.Add(inProduct);
                // Any product whose scope is not 1 clears Is2Point50 for the vendor.
                if (inProduct.ProductScope != 1)
                    _is2Point50 = false;

                FDRetCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return FDRetCode;
        }

        /// <summary>
        /// Two distinct Order objects with the same ID pass the Contains check unless Order's
        /// Equals treats them as equal.
        /// </summary>
        public FdbReturnCode AddOrder(Order inOrder)
        {
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_ORDER_ALLREADY_EXIST;

            bool exist = _orders.Contains(inOrder);
            if (exist == false)
            {
                _orders.Add(inOrder);
                FDRetCode = FdbReturnCode.HASPSRMDB_OK;
            }
            return FDRetCode;
        }

        /// <summary>
        /// Returns OK even when the feature was not in the list.
        /// </summary>
        public FdbReturnCode RemoveFeature(Feature inFeature)
        {
            _features.Remove(inFeature);
            return FdbReturnCode.HASPSRMDB_OK;
        }

        /// <summary>
        /// Returns OK whether or not the product was present. Is2Point50 is not recomputed.
        /// </summary>
        public FdbReturnCode RemoveProduct(Product inProduct)
        {

            _products.Remove(inProduct);
            return FdbReturnCode.HASPSRMDB_OK;
        }

        /// <summary>
        /// Restarts the scan after each removal because a List cannot be changed while it is being
        /// enumerated. Returns FDB_NO_PRODUCTS when nothing matched.
        /// </summary>
        public FdbReturnCode RemoveProductScope(int inProductScope)
        {
            bool keepChecking = true;
            FdbReturnCode FDRetCode = FdbReturnCode.FDB_NO_PRODUCTS;

            // Trace with scopes [1,2,1], removing scope 1. Pass one removes the first product.
            // Pass two sees 2, which clears keepChecking, then removes the remaining 1, which sets
            // it again. Pass three sees only 2 and ends the loop. The result is [2] and
            // HASPSRMDB_OK. With [1,1], the Count test stops the loop once the list is empty.
            while (keepChecking && _products.Count > 0)
            {
                // A non-matching product sets keepChecking to false, so a full scan without a
                // match ends the while loop. A match sets keepChecking back to true and breaks, so
                // the scan restarts on the shortened list.
                foreach (Product p in _products)
                {
                    if (p.ProductScope == inProductScope)
                    {
                        _products.Remove(p);
                        FDRetCode = FdbReturnCode.HASPSRMDB_OK;
                        keepChecking = true;
                        break;
                    }
                    else
                        keepChecking = false;
                }
            }

            return FDRetCode;
        }

        /// <summary>
        /// Returns OK even when the order was not in the list.
        /// </summary>
        public FdbReturnCode RemoveOrder(Order inOrder)
        {
            _orders.Remove(inOrder);
            return FdbReturnCode.HASPSRMDB_OK;
        }

        public void DeleteFeatures()
        {
            _features.Clear();
        }

        /// <summary>
        /// Clearing all products restores the initial Is2Point50 value.
        /// </summary>
        public void DeleteProducts()
        {
            _products.Clear();
            _is2Point50 = true;
        }

        public void DeleteOrders()
        {
            _orders.Clear();
        }

        /// <summary>
        /// Clears all three lists and, through DeleteProducts, resets Is2Point50 to true. Lists
        /// handed out earlier by the Get methods are these same objects, so holders of those lists
        /// see them emptied.
        /// </summary>
        public void DeleteVendorObjects()
        {
            DeleteFeatures();
            DeleteProducts();
            DeleteOrders();
        }
    }
}
