namespace Aladdin.HaspBss
{
    /// <summary>
    /// Information about a specific key feature. This class implements the Aladdin.HaspBss.KeyFeature data structure, 
    /// as required by the BSS Server Web Service API, section "Key extended info".
    /// </summary>
    public class KeyFeature
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeyFeature() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal KeyFeature(uint featureID, string featureName, string license, LicenseProperties licenseProperties,
                             int baseProductID, string baseProductName, bool cloneProtection, bool cloneDetected)
        {
            // This constructor is the only way to set these values. An instance made through the
            // public constructor reports FeatureID 0, CloneProtection false and null strings.
            _featureID          = featureID;
            _featureName        = featureName;
            _license            = license;
            _licenseProperties  = licenseProperties;
            _baseProductID      = baseProductID;
            _baseProductName    = baseProductName;
            _cloneProtection    = cloneProtection;
            _cloneDetected      = cloneDetected;
        }

        /// <summary>
        /// Gets the feature identifier.
        /// </summary>
        public uint FeatureID { get { return _featureID; } set { } }

        /// <summary>
        /// Gets the feature name.
        /// </summary>
        public string FeatureName { get { return _featureName; } set { } }

        /// <summary>
        /// Gets the license.
        /// </summary>
        public string License { get { return _license; } set { } }

        /// <summary>
        /// Gets the license properties.
        /// </summary>
        public LicenseProperties LicenseProperties { get { return _licenseProperties; } set { } }

        /// <summary>
        /// Gets the base product ID.
        /// </summary>
        public int BaseProductID { get { return _baseProductID; } set { } }

        /// <summary>
        /// Gets the base product name.
        /// </summary>
        public string BaseProductName { get { return _baseProductName; } set { } }

        /// <summary>
        /// Gets a value indicating whether clone protection is activated for the feature.
        /// </summary>
        public bool CloneProtection { get { return _cloneProtection; } set { } }

        /// <summary>
        /// Gets a value indicating whether cloning was detected for the feature.
        /// </summary>
        public bool CloneDetected { get { return _cloneDetected; } set { } }

        #region Fields

        /// <summary>
        /// Fields.
        /// </summary>
        private readonly int _baseProductID;
        /// <summary>
        /// BaseProductID is a signed int while FeatureID is a uint, so the two identifiers cover
        /// different ranges. A negative product ID is stored unchanged.
        /// </summary>
        private readonly string _baseProductName;
        private readonly bool _cloneDetected;
        private readonly bool _cloneProtection;
        /// <summary>
        /// Each property pairs a getter with an empty setter. The XML serializer needs the setter
        /// to include the property, and the assigned value is discarded.
        /// </summary>
        private readonly uint _featureID;
        private readonly string _featureName;
        private readonly string _license;
        private readonly LicenseProperties _licenseProperties;

        #endregion
    }
}
