using System;
using System.Diagnostics.CodeAnalysis;
namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// Represents a generic feature.
    /// </summary>
    /// <remarks>
    /// HASP stores a feature as 4 bytes value; the new feature definition schema let the customers to
    /// assign a human readable alias to his features. The feature identifier specified in
    /// this interface is the alias, while the HaspLicenseGenerator will process the corresponding
    /// value supplied in the license request file.
    /// </remarks>
    public interface IFeature
    {
        /// <summary>
        /// Get the database identifier.
        /// </summary>
        int ID { get; }

        /// <summary>
        /// Get the vendor identifier.
        /// </summary>
        int VendorID { get; }

        /// <summary>
        /// Gets or sets the data format version
        /// </summary>
        FeatureVersions Version { get; set; }

        /// <summary>
        /// Gets or sets the feature identifier.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId="long", Justification = "Attribute naming conventions on Aladdin FDB Server.")]
        uint Identifier { get; set; }

        /// <summary>
        /// Gets the actual feature status.
        /// </summary>
        /// <remarks>
        /// Possible values are defined by "StatusType" enumeration:
        /// - StatusType.NONE: unknown status (i.e. there is an error on this feature).
        /// - StatusType.READY: feature is ready and can be used in new product definitions.
        /// - StatusType.USED: feature is embedded in at least one product.
        /// - StatusType.OBSOLETE: feature cannot be used in new products.
        /// </remarks>
        StatusType Status { get; }

        /// <summary>
        /// Gets or sets the feature name.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Gets or sets the feature description.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Gets or sets the test flag.
        /// </summary>
        bool Test { get; set; }

        /// <summary>
        /// Gets the AutoCreated flag.
        /// </summary>
        /// <remarks>
        /// If IsAutoCreated is "true", this interface (or any side operation related to it like porting
        /// or updating) will not be able to make edit, remove or update operations onto this object.
        /// Such transactions will fail with an error code.
        /// If IsAutoCreated is "false", the attached interface represent a non-default object. All
        /// operations are allowed.
        /// </remarks>
        bool AutoCreated { get; }

        
    }
}
