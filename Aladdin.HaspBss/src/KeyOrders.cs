namespace Aladdin.HaspBss
{
    /// <summary>
    /// Collection of information about the orders of a specific key. This implements the Aladdin.HaspBss.KeyOrders data 
    /// structure, as required by the BSS Server Web Service API, section "Key orders".
    /// </summary>
    public class KeyOrders
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public KeyOrders() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal KeyOrders(ulong inHaspID, KeyFormatType inFormatType,
                           string inFormatDate, Order[] inOrders)
        {
            // The parameters are stored as given, with no checks. A null Orders array or
            // FormatDate string is serialized as absent.
            _haspID         = inHaspID;
            _formatType     = inFormatType;
            _formatDate     = inFormatDate;
            _orders         = inOrders;
        }

        /// <summary>
        /// Gets the Hasp ID.
        /// </summary>
        public ulong HaspID { get { return _haspID; } set { } }

        /// <summary>
        /// Gets the key format type.
        /// </summary>
        public KeyFormatType FormatType { get { return _formatType; } set { } }

        /// <summary>
        /// Gets the format date.
        /// </summary>
        public string FormatDate { get { return _formatDate; } set { } }

        /// <summary>
        /// Gets the orders.
        /// </summary>
        public Order[] Orders { get { return _orders; } set { } }

        #region Fields

        /// <summary>
        /// Fields.
        /// </summary>
        private readonly         string _formatDate;
        /// <summary>
        /// Values sent back by a client never reach these fields, because the setters are empty.
        /// Only data built on the server side survives.
        /// </summary>
        private readonly         KeyFormatType _formatType;
        private readonly         ulong _haspID;
        private readonly         Order[] _orders;

        #endregion
    }
}
