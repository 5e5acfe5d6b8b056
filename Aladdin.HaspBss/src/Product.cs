/*
 * Carries one product's identity, description, status, lock type, product type, base product ID
 * and clone protection value, filled by the internal constructor. Name, description, reference,
 * status, base product ID and clone protection are readonly fields set only there; ID, lock type
 * and type can be reassigned later.
 */
using Aladdin.HaspBss;

namespace Aladdin.HaspBss
{
    public class Product
    {
        #region Private Fields

        /// <summary>
        /// Identifies a base product by number only; no Product object is linked.
        /// </summary>
        private readonly int _baseProductID;
        /// <summary>
        /// Kept as a plain int with no interpretation in this class.
        /// </summary>
        private readonly int _cloneProtection;
        private readonly string _description;
        private readonly string _name;
        private readonly string _reference;
        private readonly ProductStatus _status;
        private int _id;
        /// <summary>
        /// Uses the same ProductLockType enum that FreeParameter checks seat limits, detaching and
        /// virtual machine access against.
        /// </summary>
        private ProductLockType _lockType;
        private ProductType _type;

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every field at its default: zero, null or the enum's zero value.
        /// </summary>
        public Product()
        {
        }

        /// <summary>
        /// Copies each argument into its field as given, with no validation.
        /// </summary>
        internal Product(int inID, string inName, string inDescription, string inReference, ProductStatus status,
                         ProductLockType lockType, ProductType type, int baseProductID, int cloneProtection)
        {
            _id = inID;
            _name = inName;
            _description = inDescription;
            _reference = inReference;
            _status = status;
            _lockType = lockType;
            _type = type;
            _baseProductID = baseProductID;
            _cloneProtection = cloneProtection;
        }

        #endregion

        #region Properties

        public int ID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
            }
        }

        public string Reference
        {
            get
            {
                return _reference;
            }
            set
            {
            }
        }

        public ProductStatus Status
        {
            get
            {
                return _status;
            }
            set
            {
            }
        }

        public ProductLockType LockType
        {
            get
            {
                return _lockType;
            }
            set
            {
                _lockType = value;
            }
        }

        public ProductType Type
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

        public int BaseProductID
        {
            get
            {
                return _baseProductID;
            }
            set
            {
            }
        }

        public int CloneProtection
        {
            get
            {
                return _cloneProtection;
            }
            set
            {
            }
        }

        #endregion
    }
}
