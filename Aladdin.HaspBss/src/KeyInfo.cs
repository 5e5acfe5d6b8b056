using System;

/// <summary>
/// Classes representing the data structures used by the Web services that are called by the BSS applets.
/// </summary>
namespace Aladdin.HaspBss
{
    /// <summary>
    /// Information about a specific key. This class implements the Aladdin.HaspBss.KeyInfo data structure, 
    /// as required by the BSS Server Web Service API, section "Key extended info".
    /// </summary>
    public class KeyInfo
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeyInfo() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal KeyInfo(ulong haspID, bool cloneDetected, bool acknowledged,
                         string secureMemoryRW, string secureMemoryRO,
                         KeyFeature[] keyFeatures, PendingOrder[] pendingOrders)
        {
            // Only this internal constructor fills the fields. The public parameterless one exists
            // so the XML serializer can create instances, and leaves every field at its default:
            // zero, false or null.
            _haspID             = haspID;
            _cloneDetected      = cloneDetected;
            _secureMemoryRW     = secureMemoryRW;
            _secureMemoryRO     = secureMemoryRO;
            _keyFeatures        = keyFeatures;
            _pendingOrders      = pendingOrders;
            _acknowledged       = acknowledged;
        }

        /// <summary>
        /// Gets the Hasp ID.
        /// </summary>
        public ulong HaspID { get { return _haspID; } set { } }

        /// <summary>
        /// Returns true if cloning was detected.
        /// </summary>
        public bool CloneDetected { get { return _cloneDetected; } set { } }

        /// <summary>
        /// Returns true if the licenses have been acknowledged.
        /// </summary>
        public bool Acknowledged { get { return _acknowledged; } set { } }

        /// <summary>
        /// Gets the read-write Secure Memory data.
        /// </summary>
        public string SecureMemoryRW { get { return _secureMemoryRW; } set { } }

        /// <summary>
        /// Gets the read-only Secure Memory data.
        /// </summary>
        public string SecureMemoryRO { get { return _secureMemoryRO; } set { } }

        /// <summary>
        /// Gets the features.
        /// </summary>
        public KeyFeature[] KeyFeatures { get { return _keyFeatures; } set { } }

        /// <summary>
        /// Gets the pending orders.
        /// </summary>
        public PendingOrder[] PendingOrders { get { return _pendingOrders; } set { } }

        #region Fields

        /// <summary>
        /// Fields.
        /// </summary>
        private readonly         bool _acknowledged;
        /// <summary>
        /// The fields are readonly and the public setters are empty, so after deserialization every
        /// property keeps its default. The setters exist only so the serializer includes these
        /// properties in the output.
        /// </summary>
        private readonly         bool _cloneDetected;
        private readonly         ulong _haspID;
        /// <summary>
        /// The arrays are stored by reference, not copied. A caller that changes an element after
        /// construction changes what is serialized.
        /// </summary>
        private readonly         KeyFeature[] _keyFeatures;
        private readonly         PendingOrder[] _pendingOrders;
        private readonly         string _secureMemoryRO;
        private readonly         string _secureMemoryRW;

        #endregion
    }
}
