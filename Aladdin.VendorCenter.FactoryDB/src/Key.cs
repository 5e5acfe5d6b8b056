/*
 * Holds the order, customer and hardware details of one key record. Most properties are plain
 * get/set pairs. CustomerID, CustomerName and ProductionComment have guarded setters that silently
 * ignore some inputs and keep the old value.
 */
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class Key : BaseClass, IKey
    {
        private string _orderName = string.Empty;
        private string _batchCode = string.Empty;
        private string _color = string.Empty;
        private string _orderDescription = string.Empty;
        /// <summary>
        /// Starts at -1, while CustomerID starts at 0 because it has no initializer.
        /// </summary>
        private int _orderID = -1;
        private string _creationDate = string.Empty;
        private int _customerID;
        private string _customerName = string.Empty;
        private int _keyType;
        private ulong _keyIdentifier;
        private string _productionComment = string.Empty;

        public string BatchCode
        {
            get { return _batchCode; }
            set { _batchCode = value; }
        }

        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public string OrderDescription
        {
            get { return _orderDescription; }
            set { _orderDescription = value; }
        }

        public int OrderID
        {
            get { return _orderID; }
            set { _orderID = value; }
        }

        public string CreationDate
        {
            get { return _creationDate; }
            set { _creationDate = value; }
        }

        /// <summary>
        /// Only positive values are stored. Setting -5 or 0 leaves the old value (0 on a new
        /// object), and setting 7 stores 7.
        /// </summary>
        public int CustomerID
        {
            get { return _customerID; }
            set { if (value.CompareTo(0) > 0) _customerID = value; }
        }

        /// <summary>
        /// A null assignment is ignored, so this property starts as the empty string and never
        /// returns null.
        /// </summary>
        public string CustomerName
        {
            get { return _customerName; }
            set { if (value != null) _customerName = value; }
        }

        public int KeyType
        {
            get { return _keyType; }
            set { _keyType = value; }
        }

        public ulong KeyIdentifier
        {
            get { return _keyIdentifier; }
            set { _keyIdentifier = value; }
        }

        public string ProductionComment
        {
            get { return _productionComment; }
            // Same null guard as CustomerName, so the comment is never null.
            set { if (value != null) _productionComment = value; }
        }
       
    }
}
