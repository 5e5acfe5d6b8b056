/*
 * Holds one free parameter of a product feature. Its three constructors each fill a different
 * subset of fields: IDs taken from a ProductFeature, a full row of values, or IDs plus parameter
 * text. Any field a constructor does not set keeps its initializer: -1 for the IDs, empty strings,
 * and null for _baseProductName and _paramValue. ParamStatus is derived only in the Parameter
 * setter, so it follows the last value assigned through that property.
 */
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class LicenseFreeParameter
    {
        /// <summary>
        /// These -1 values remain when the ProductFeature constructor receives null, so ProductID
        /// and FeatureID then read -1.
        /// </summary>
        private readonly int _featureID = -1;
        private readonly string _featureName = string.Empty;
        private readonly string _paramType = string.Empty;
        private readonly int _productID = -1;
        /// <summary>
        /// Stays EMPTY until Parameter is assigned through its setter.
        /// </summary>
        private FreeParam _freeParam = FreeParam.EMPTY;
        private string _parameter = string.Empty;
        private readonly int _baseProductID;
        private readonly string _baseProductName;
        private readonly bool _fullFreeParams;
        private readonly ProductFeature _productFeature;
        private readonly int _productLockType;
        private string _paramValue;

        /// <summary>
        /// A null argument is allowed and leaves the IDs at -1. A non-null argument must have a
        /// non-null Feature, because its Identifier is read.
        /// </summary>
        public LicenseFreeParameter(ProductFeature inProductFeature)
        {
            _productFeature = inProductFeature;
            if (_productFeature != null)
            {
                _featureID = (Int32)_productFeature.Feature.Identifier;
                _productID = _productFeature.ProductID;
            }
        }

        public LicenseFreeParameter(int productID, int productLockType, int featureID, string featureName, string paramType, string paramValue, int baseProductID, string baseProductName, bool fullFreeParams)
        {
            _productID = productID;
            _productLockType = productLockType;
            _featureID = featureID;
            _featureName = featureName;
            _paramType = paramType;
            _paramValue = paramValue;
            _baseProductID = baseProductID;
            _baseProductName = baseProductName;
            _fullFreeParams = fullFreeParams;
        }

        /// <summary>
        /// Writes _parameter directly instead of through the setter. ParamStatus therefore stays
        /// EMPTY even when inParameter is non-empty.
        /// </summary>
        internal LicenseFreeParameter(int productID, int featureID, string inParameter)
        {
            _productID = productID;
            _featureID = featureID;
            _parameter = inParameter;
        }

        public int ProductID
        {
            get { return _productID; }
        }

        public int FeatureID
        {
            get { return _featureID; }
        }

        public ProductFeature ProductFeature
        {
            get { return _productFeature; }
        }

        public int ProductLockType
        {
            get { return _productLockType; }
        }

        public string Parameter
        {
            get
            {
                return _parameter;
            }
            // For example, "abc" gives FILLED and "" gives EMPTY.
            set
            {
                // Assigning null gives FILLED, because only the empty string counts as EMPTY.
                _parameter = value;
                _freeParam = _parameter != string.Empty ? FreeParam.FILLED : FreeParam.EMPTY;
            }
        }

        public FreeParam ParamStatus
        {
            get
            {
                return _freeParam;
            }
        }

        public string FeatureName
        {
            get { return _featureName; }
        }

        public string ParamType
        {
            get { return _paramType; }
        }

        /// <summary>
        /// A separate value from Parameter. Assigning it leaves ParamStatus unchanged.
        /// </summary>
        public string ParamValue
        {
            get { return _paramValue; }
            set { _paramValue = value; }
        }
        public int BaseProductID
        {
            get { return _baseProductID; }
        }

        public string BaseProductName
        {
            get { return _baseProductName; }
        }

        public bool FullFreeParams
        {
            get { return _fullFreeParams; }
        }

    }
}
