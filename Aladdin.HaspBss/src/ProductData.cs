using System;

namespace Aladdin.HaspBss
{
	/// <summary>
    /// Used to store and submit data regarding a specific Sentinel product.
    /// </summary>
    public class ProductData
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public ProductData() {}

        /// <summary>
        /// Ctor.
        /// </summary>
        internal ProductData(Product product, Feature[] features, MemorySegment[] secureMemoryRW, MemorySegment[] secureMemoryRO)
		{
			// The arrays are kept by reference. Null is accepted for the features and for either
			// memory list.
			_product		        = product;
			_features		        = features;
            _secureMemoryRW         = secureMemoryRW;
            _secureMemoryRO         = secureMemoryRO;
		}

        /// <summary>
        /// Gets the product information.
        /// </summary>
        public Product ProductProperties { get { return _product; } set { } }

        /// <summary>
        /// Gets the product features.
        /// </summary>
        public Feature[] Features { get { return _features; } set { } }

        /// <summary>
        /// Gets the read-write Secure Memory.
        /// </summary>
        public MemorySegment[] SecureMemoryRW { get { return _secureMemoryRW; } set { } }

        /// <summary>
        /// Gets the read-only Secure Memory.
        /// </summary>
        public MemorySegment[] SecureMemoryRO { get { return _secureMemoryRO; } set { } }

        #region Fields

        /// <summary>
        /// The empty setters keep these properties in the serialized output while ignoring incoming
        /// values.
        /// </summary>
        private readonly Feature[] _features;
        private readonly Product _product;
		private readonly MemorySegment[] _secureMemoryRO;
		private readonly MemorySegment[] _secureMemoryRW;

        #endregion
    }
}
