namespace Aladdin.HaspBss
{
	/// <summary>
    /// Used by the BSS Applets to return the different features supported by a Sentinel protection key.
	/// </summary>
	public class Feature
    {
        /// <summary>
        /// This internal constructor is the only place these fields are assigned. The public
        /// constructor below gives ID 0, IsExcludable false and a null License.
        /// </summary>
        internal Feature(int id, string name, string description, bool isExcludable, LicenseProperties licenseProperties)
        {
            _id = id;
            _name = name;
            _description = description;
            _isExcludable = isExcludable;
            _licenseProperties = licenseProperties;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Feature() {}

        /// <summary>
        /// Gets the ID of the feature.
        /// </summary>
        public int ID { get { return _id; } set { } }

        /// <summary>
        /// Gets the name of the feature.
        /// </summary>
        public string Name { get { return _name; } set { } }

        /// <summary>
        /// Gets the description of the feature.
        /// </summary>
        public string Description { get { return _description; } set { } }

        /// <summary>
        /// Gets the license properties of the feature.
        /// </summary>
        public LicenseProperties License { get { return _licenseProperties; } set { } }

        /// <summary>
        /// Gets whether this feature can be excluded.
        /// </summary>
        public bool IsExcludable { get { return _isExcludable; } set { } }

        #region Fields

        /// <summary>
        /// These fields are readonly behind empty setters, so a Feature received from a client
        /// carries defaults only.
        /// </summary>
        private readonly string _description;
        private readonly int _id;
        private readonly bool _isExcludable;
        private readonly LicenseProperties _licenseProperties;
        private readonly string _name;

        #endregion
    }
}
