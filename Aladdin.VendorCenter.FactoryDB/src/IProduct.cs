using System.Collections.Generic;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// An interface representing the entire product.
    /// </summary>
    /// <remarks>
    /// This object stores a list of all features (IFeature) embedded in a product.
    /// Every operation onto embedded features should be performed through the product object.
    /// Operations like update, modify and delete to features stored in FDB could be forbidden:
    /// to evaluate this please check each feature's (IFeature) "Status" attribute.
    /// </remarks>

    public interface IProduct
    {
        /// <summary>
        /// Product definition holding its features, memories and channels.
        /// </summary>
        int ProductFeaturesCount { get; }
        int ID { get; }
        int ProductScope { get; set; }
        /// <summary>
        /// Stored as an int here, while IKeyFeature exposes a bool.
        /// </summary>
        int CloneProtection { get; set; }
        bool AutoCreated { get; }
        bool ForceIntroduced { get; }
        string ProductScopeName { get; set; }
        int VendorID { get; }
        /// <summary>
        /// A ProductLockType value, held as a plain int.
        /// </summary>
        int LockType { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string ExternalData { get; set; }
        bool Test { get; set; }
        StatusType Status { get; set; }
        ProductType Type { get; set; }
        /// <summary>
        /// Report whether any feature has a free parameter or any memory segment is free, so an
        /// order must supply values.
        /// </summary>
        bool HasFreeParams { get; }
        bool HasFreeSegments { get; }
        List<IFeature> Features { get; }
        /// <summary>
        /// Per-product feature settings (license, excludable), kept beside the shared IFeature
        /// list.
        /// </summary>
        List<ProductFeature> ProductFeatures { get; }
        List<IMemory> Memories { get; }
        List<IDistributionChanel> DistributionChannels { get; set; }
        FdbReturnCode SearchFeature(int inFeatureID);
        /// <summary>
        /// Whether an order may exclude the given feature.
        /// </summary>
        bool GetFeatureIsExcludable(int inFeatureID);
        FdbReturnCode GetFeatureLicense(int inFeatureID, out string outLicense);        
        FdbReturnCode SearchForMemory(int inMemoryID, out IMemory outIMemorys);

        /// <summary>
        /// Channel names joined with commas, for display.
        /// </summary>
        string ChannelsCommaSeperatedNames { get; }


    }
}
