/*
 * Extends the Key record with state read from a key: memory contents as strings, counters, flags,
 * and lists of features, acknowledged orders and pending orders. The three lists are created once
 * and exposed through getters only. Callers can therefore change them directly, or go through the
 * Add methods, which refuse null and duplicates. The Add methods report the outcome as an
 * FdbReturnCode instead of throwing.
 */
using System;
using System.Collections.Generic;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class KeyInfo : Key, IKeyInfo
    {
        /// <summary>
        /// The lists are readonly and never replaced, so a reference handed out by a property stays
        /// the live list for the object's whole life.
        /// </summary>
        private readonly List<AcknowledgedOrder> _acknowledgedOrders = new List<AcknowledgedOrder>();
        /// <summary>
        /// The element type is IKeyFeature, but AddKeyFeature only accepts a KeyFeature. Any other
        /// implementation can enter only through the KeyFeatures property.
        /// </summary>
        private readonly List<IKeyFeature> _keyFeatures = new List<IKeyFeature>();
        private readonly List<PendingOrder> _pendingOrders = new List<PendingOrder>();
        private string _classicMemory = string.Empty;
        private string _secureMemoryRO = string.Empty;
        private string _secureMemoryRW = string.Empty;
        private bool _acknowledged;
        private int _aladdinCounter;
        private bool _cloneDetected;
        private int _state;
        private int _updateCounter;
        private int _vendorCounter;

        public string ClassicMemory
        {
            get { return _classicMemory; }
            set { _classicMemory = value; }
        }

        public string SecureMemoryRW
        {
            get { return _secureMemoryRW; }
            set { _secureMemoryRW = value; }
        }

        public string SecureMemoryRO
        {
            get { return _secureMemoryRO; }
            set { _secureMemoryRO = value; }
        }

        public int UpdateCounter
        {
            get { return _updateCounter; }
            set { _updateCounter = value; }
        }

        public int AladdinCounter
        {
            get { return _aladdinCounter; }
            set { _aladdinCounter = value; }
        }
        public int VendorCounter
        {
            get { return _vendorCounter; }
            set { _vendorCounter = value; }
        }

        public int State
        {
            get { return _state; }
            set { _state = value; }
        }

        public bool CloneDetected
        {
            get { return _cloneDetected; }
            set { _cloneDetected = value; }
        }

        public bool Acknowledged
        {
            get { return _acknowledged; }
            set { _acknowledged = value; }
        }

        /// <summary>
        /// Returns the live list, so an Add call made on it skips the null and duplicate checks of
        /// AddKeyFeature.
        /// </summary>
        public List<IKeyFeature> KeyFeatures
        {
            get { return _keyFeatures; }
        }

        public List<AcknowledgedOrder> AcknowledgedOrders
        {
            get { return _acknowledgedOrders; }
        }

        public List<PendingOrder> PendingOrders
        {
            get { return _pendingOrders; }
        }

        /// <summary>
        /// The return code starts at FDB_INVALID_INPUT and is narrowed step by step. Null gives
        /// FDB_INVALID_INPUT. An item already present gives FDB_SERVER_PARAMETER_IS_NOT_UNIQUE.
        /// Anything else is appended and gives HASPSRMDB_OK. For example, adding the same instance
        /// twice returns OK and then NOT_UNIQUE, leaving the count at 1.
        /// </summary>
        public FdbReturnCode AddKeyFeature(KeyFeature inKeyFeature)
        {
            FdbReturnCode returnCode = FdbReturnCode.FDB_INVALID_INPUT;

            if (inKeyFeature != null)
            {
                returnCode = FdbReturnCode.FDB_SERVER_PARAMETER_IS_NOT_UNIQUE;

                // List.Contains compares with Equals, which means reference identity unless the
                // element type overrides it. It also scans the whole list, so each add costs time
                // in proportion to the list's length.
                bool contains = _keyFeatures.Contains(inKeyFeature);

                if (!contains)
                {
                    returnCode = FdbReturnCode.HASPSRMDB_OK;

                    _keyFeatures.Add(inKeyFeature);
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Follows the same null and duplicate rules and return codes as AddKeyFeature, applied to
        /// the acknowledged-order list.
        /// </summary>
        public FdbReturnCode AddAcknowledgedOrder(AcknowledgedOrder inAcknowledgedOrder)
        {
            FdbReturnCode returnCode = FdbReturnCode.FDB_INVALID_INPUT;

            if (inAcknowledgedOrder != null)
            {
                returnCode = FdbReturnCode.FDB_SERVER_PARAMETER_IS_NOT_UNIQUE;

                bool contains = _acknowledgedOrders.Contains(inAcknowledgedOrder);

                if (!contains)
                {
                    returnCode = FdbReturnCode.HASPSRMDB_OK;

                    _acknowledgedOrders.Add(inAcknowledgedOrder);
                }
            }

            return returnCode;
        }

        /// <summary>
        /// Follows the same null and duplicate rules and return codes as AddKeyFeature, applied to
        /// the pending-order list.
        /// </summary>
        public FdbReturnCode AddPendingOrder(PendingOrder inPendingOrder)
        {
            FdbReturnCode returnCode = FdbReturnCode.FDB_INVALID_INPUT;

            if (inPendingOrder != null)
            {
                returnCode = FdbReturnCode.FDB_SERVER_PARAMETER_IS_NOT_UNIQUE;

                bool contains = _pendingOrders.Contains(inPendingOrder);

                if (!contains)
                {
                    returnCode = FdbReturnCode.HASPSRMDB_OK;

                    _pendingOrders.Add(inPendingOrder);
                }
            }

            return returnCode;
        }
    }
}
