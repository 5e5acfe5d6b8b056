/*
 * Immutable records that pair a product ID with a feature ID. ExcludableFeature adds the product
 * and feature names, an exclusion flag and a license string. Its constructor fixes all of these,
 * and read-only properties expose them.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public class ExcludedFeature
    {
        /// <summary>
        /// The only constructor assigns both fields, replacing these -1 defaults, so a created
        /// object never shows them.
        /// </summary>
        private readonly int _featureID = -1;
        private readonly int _productID = -1;

        public ExcludedFeature(int productID, int featureID)
        {
            _productID = productID;
            _featureID = featureID;
        }

        public int ProductID
        {
            get { return _productID; }
        }

        public int FeatureID
        {
            get { return _featureID; }
        }
    }

    public class ExcludableFeature : ExcludedFeature
    {
        private readonly string _featureName;
        private readonly bool _isExcluded;
        private readonly string _licenseStr;
        private readonly string _productName;

        /// <summary>
        /// The IDs are stored in the base class. IsExcluded is kept as given and is not derived
        /// from anything here.
        /// </summary>
        public ExcludableFeature(int productID, string productName, int featureID,
                                 string featureName, bool isExcluded,
                                 string licenseStr)
            : base(productID, featureID)
        {
            _productName = productName;
            _featureName = featureName;
            _isExcluded = isExcluded;
            _licenseStr = licenseStr;
        }

        public string ProductName
        {
            get { return _productName; }
        }

        public string FeatureName
        {
            get { return _featureName; }
        }

        public bool IsExcluded
        {
            get { return _isExcluded; }
        }

        public string LicenseStr
        {
            get { return (_licenseStr); }
        }
    }
}
