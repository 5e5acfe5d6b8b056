namespace Aladdin.HaspBss
{
	/// <summary>
    /// Used by the BSS Applets to return the hardware fingerprint data to the web server.
	/// </summary>
	public class FingerprintDevice
	{
		/// <summary>
        /// Constructor.
		/// </summary>
		public FingerprintDevice() {}

		/// <summary>
		/// Constructor.
		/// </summary>
		internal FingerprintDevice(string name, long value)
		{
			// The name and value are stored unchanged. No check is made on duplicate device names
			// or on a zero value.
			_name		    = name;
			_value		    = value;
        }

        /// <summary>
        /// Gets the device name.
        /// </summary>
        public string Name { get { return _name; } set { } }

        /// <summary>
        /// Gets the device value.
        /// </summary>
        public long Value { get { return _value; } set { } }

        #region Fields

        /// <summary>
        /// Fields.
        /// </summary>
        private readonly string _name;
		/// <summary>
		/// Value is a signed long, so fingerprint values above long.MaxValue cannot be held here.
		/// </summary>
		private readonly long _value;

		#endregion
	}
}
