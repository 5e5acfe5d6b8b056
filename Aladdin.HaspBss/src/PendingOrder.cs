namespace Aladdin.HaspBss
{
    /// <summary>
    /// Information about a specific pending order. This class implements the Aladdin.HaspBss.PendingOrder data structure, 
    /// as required by the BSS Server Web Service API, section "Key extended info".
    /// </summary>
    public class PendingOrder
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public PendingOrder() { }

        /// <summary>
        /// Constructor.
        /// </summary>
        internal PendingOrder(int id, string description, string reference)
        {
            // The values are kept exactly as supplied. A null description or reference is not
            // replaced with an empty string.
            _id = id;
            _description = description;
            _reference = reference;
        }

        /// <summary>
        /// Gets the ID of the pending order.
        /// </summary>
        public int ID { get { return _id; } set { } }

        /// <summary>
        /// Gets a textual description of the pending order.
        /// </summary>
        public string Description { get { return _description; } set { } }

        /// <summary>
        /// Gets the reference that was supplied for the order when the user placed it.
        /// </summary>
        public string Reference { get { return _reference; } set { } }

        #region Fields

        /// <summary>
        /// Fields.
        /// </summary>
        private readonly         string _description;
        /// <summary>
        /// Pending orders built by deserialization always have ID 0, because the setters ignore the
        /// incoming value.
        /// </summary>
        private readonly         int _id;
        private readonly         string _reference;

        #endregion
    }
}
