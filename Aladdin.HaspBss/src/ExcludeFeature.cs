namespace Aladdin.HaspBss
{
    /// <summary>
    /// Used by the BSS Applets to manage the excluded features for a product. Implements
    /// the Aladdin.HaspBss.ExcludeFeature data structure, as required by the BSS Server Web Service API, 
    /// section "Exclude feature".
    /// </summary>
    public class ExcludeFeature
    {
        /// <summary>
        /// ProductID and FeatureID are also set here, but unlike the other values they can later be
        /// changed through their setters.
        /// </summary>
        internal ExcludeFeature(int productID, string productName, int featureID, string featureName,
                                 bool isExcluded, LicenseProperties license)
        {
            // Only productID and featureID can change after construction. The names, the exclusion
            // flag and the license stay fixed.
            _productID = productID;
            _productName = productName;
            _featureID = featureID;
            _featureName = featureName;
            _isExcluded = isExcluded;
            _license = license;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExcludeFeature() {}

        /// <summary>
        /// Gets or sets the product ID.
        /// </summary>
        public int ProductID { get { return _productID; } set { _productID = value;} }

        /// <summary>
        /// Gets or sets the feature ID.
        /// </summary>
        public int FeatureID { get { return _featureID; } set { _featureID = value;} }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        public string ProductName { get { return _productName; } set { } }

        /// <summary>
        /// Gets the feature name.
        /// </summary>
        public string FeatureName { get { return _featureName; } set { } }

        /// <summary>
        /// Gets whether this feature is excluded or not.
        /// </summary>
        public bool IsExcluded { get { return _isExcluded; } set { } }

        /// <summary>
        /// Gets the feature license.
        /// </summary>
        public LicenseProperties License { get { return _license; } set { } }

        #region Fields

        /// <summary>
        /// These remain readonly behind empty setters, so a client can only send back the product
        /// and feature identifiers. Any IsExcluded value it sends is dropped.
        /// </summary>
        private readonly string _featureName;
        private readonly bool _isExcluded;
        private readonly LicenseProperties _license;
        private readonly string _productName;
        /// <summary>
        /// These two fields are not readonly, which lets deserialization set them from client
        /// input.
        /// </summary>
        private int _featureID;
        private int _productID;

        #endregion
    }
}
