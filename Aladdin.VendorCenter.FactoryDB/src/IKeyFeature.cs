namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// Represents a license key embedded feature.
    /// </summary>
    /// <remarks>
    /// This interface contains a summary about the actual feature license information.
    /// Since a single feature can be shared by multiple products, the same feature may group licensing
    /// informations related to more than one product.
    /// </remarks>
    public interface IKeyFeature
    {
        /// <summary>
        /// FeatureID is the database row; FeatureIdentifier is the 32-bit feature value stored on
        /// the key.
        /// </summary>
        int FeatureID { get; }
        uint FeatureIdentifier { get; }
        string FeatureName { get; }
        string FeatureDescription { get; }
        string LicenseData { get; }
        string ScopeName { get; }
        /// <summary>
        /// Numeric scope, with ScopeName as its display text.
        /// </summary>
        int Scope { get; }
        bool CloneProtection { get; }
        /// <summary>
        /// CloneDetected reports a detected clone; CloneProtection only says the protection is
        /// enabled.
        /// </summary>
        bool CloneDetected { get; }
    }
}
