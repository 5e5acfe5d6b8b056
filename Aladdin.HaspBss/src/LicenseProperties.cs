/*
 * Holds the license terms that a FreeParameter of type LICENSE_PROPERTIES checks and serializes:
 * the license type and its value, the concurrency switch, count and type, and the detaching and
 * access flags. It does no checking itself; all rules live in FreeParameter.
 */
namespace Aladdin.HaspBss
{
    public class LicenseProperties
    {
        #region Private Fields

        /// <summary>
        /// Kept as text: the word "unlimited" in any case means no limit, and anything else is read
        /// as a decimal number. FreeParameter calls ToLower on it, so it is expected to be non-null
        /// before validation.
        /// </summary>
        private string _concurrencyCount;
        private ConcurrencyInstanceType _concurrencyType;
        private bool _isAccessibilityNetwork;
        private bool _isAccessibilityRemoteDesktop;
        private bool _isAccessibilityVirtualMachine;
        private bool _isConcurrencyEnabled;
        private bool _isDetachingAllowed;
        private LicenseType _type;
        /// <summary>
        /// Raw text for the license type: an execution count, a day count or a yyyy-MM-dd date. A
        /// successful FreeParameter validation overwrites it with the normalized form, or with null
        /// for PERPETUAL.
        /// </summary>
        private string _value;

        #endregion

        #region Properties

        /// <summary>
        /// Both enums start at NONE, so a new instance fails validation until Type is set, and
        /// fails the concurrency rule if concurrency is enabled without a ConcurrencyType.
        /// </summary>
        public LicenseProperties()
        {
            _type = LicenseType.NONE;
            _concurrencyType = ConcurrencyInstanceType.NONE;
        }

        public LicenseType Type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }

        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public bool IsConcurrencyEnabled
        {
            get
            {
                return _isConcurrencyEnabled;
            }
            set
            {
                _isConcurrencyEnabled = value;
            }
        }

        public string ConcurrencyCount
        {
            get
            {
                return _concurrencyCount;
            }
            set
            {
                _concurrencyCount = value;
            }
        }

        public ConcurrencyInstanceType ConcurrencyType
        {
            get
            {
                return _concurrencyType;
            }
            set
            {
                _concurrencyType = value;
            }
        }

        public bool IsDetachingAllowed
        {
            get
            {
                return _isDetachingAllowed;
            }
            set
            {
                _isDetachingAllowed = value;
            }
        }

        public bool IsAccessibilityRemoteDesktop
        {
            get
            {
                return _isAccessibilityRemoteDesktop;
            }
            set
            {
                _isAccessibilityRemoteDesktop = value;
            }
        }

        public bool IsAccessibilityNetwork
        {
            get
            {
                return _isAccessibilityNetwork;
            }
            set
            {
                _isAccessibilityNetwork = value;
            }
        }

        public bool IsAccessibilityVirtualMachine
        {
            get
            {
                return _isAccessibilityVirtualMachine;
            }
            set
            {
                _isAccessibilityVirtualMachine = value;
            }
        }

        #endregion
    }
}
