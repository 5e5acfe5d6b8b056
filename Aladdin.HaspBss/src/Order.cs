/*
 * Carries one order's identifying, counting and date data, filled in one step by the internal
 * constructor. The public constructor leaves numbers at zero, strings null, the confirmation flag
 * false and the enums at their zero value. Most values can be changed later through setters, but
 * status and creation date are readonly fields fixed by the internal constructor.
 */
namespace Aladdin.HaspBss
{
    public class Order
    {
        #region Private Fields

        /// <summary>
        /// Dates are kept as the strings given, with no parsing or format check, so their format is
        /// whatever the constructor received.
        /// </summary>
        private readonly string _creationDate;
        private readonly OrderStatus _status;
        private int _customerID;
        private string _description;
        private int _id;
        /// <summary>
        /// The key count and activation limit are stored as given, with no range or sign check.
        /// </summary>
        private int _maxActivations;
        private int _numberOfKeys;
        private bool _needConfirmation;
        private string _productionDate;
        private string _reference;
        private OrderType _type;

        #endregion

        #region Constructors

        public Order()
        {
        }

        /// <summary>
        /// Copies each argument into its field without validation; the enum arguments arrive
        /// already typed, so no name translation happens here as it does in FreeParameter.
        /// </summary>
        internal Order(int inID, string inDescription, string inReference, OrderType inType, int inNumberOfKeys,
                       int inMaxActivations, string inCreationDate, string inProductionDate, int customerID,
                       OrderStatus status, bool needConfirmation)
        {
            _id = inID;
            _description = inDescription;
            _reference = inReference;
            _type = inType;
            _numberOfKeys = inNumberOfKeys;
            _maxActivations = inMaxActivations;
            _creationDate = inCreationDate;
            _productionDate = inProductionDate;
            _customerID = customerID;
            _status = status;
            _needConfirmation = needConfirmation;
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

        public OrderStatus Status
        {
            get
            {
                return _status;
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
                _description = value;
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
                _reference = value;
            }
        }

        public OrderType Type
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

        public int NumberOfKeys
        {
            get
            {
                return _numberOfKeys;
            }
            set
            {
                _numberOfKeys = value;
            }
        }

        public int MaxActivations
        {
            get
            {
                return _maxActivations;
            }
            set
            {
                _maxActivations = value;
            }
        }

        /// <summary>
        /// The confirmation flag is stored and returned as given; this class attaches no behavior
        /// to it.
        /// </summary>
        public bool NeedConfirmation
        {
            get
            {
                return _needConfirmation;
            }
            set
            {
                _needConfirmation = value;
            }
        }

        public string CreationDate
        {
            get
            {
                return _creationDate;
            }
            set
            {
            }
        }

        public string ProductionDate
        {
            get
            {
                return _productionDate;
            }
            set
            {
            }
        }

        /// <summary>
        /// Only the customer's number is stored; no customer object is linked or checked here.
        /// </summary>
        public int CustomerID
        {
            get
            {
                return _customerID;
            }
            set
            {
                _customerID = value;
            }
        }

        #endregion
    }
}
