/*
 * Tests key updates: making keys known to the server, producing orders onto them, and
 * acknowledging, cancelling and removing their pending orders. CheckedIn makes a new key ID known
 * by sending a C2V through HASPUpdateKeyInfo; Finalized builds and finalizes an order of product
 * 106; Produced produces such an order for a key. The helpers run in that order, check in,
 * finalize, produce, and Pending then reads the key back as pending and acknowledged order
 * descriptions. Describe flattens keys for whole-list comparisons.
 */
using System.Collections.Generic;
using System.Linq;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;

namespace HaspBss.Tests
{
    public class LibraryKeyTests
    {
        private const FdbReturnCode OK = FdbReturnCode.HASPSRMDB_OK;
        private readonly Library _lib = new Library();

        private HaspSrmDB Db { get { return _lib.Db; } }

        /// <summary>
        /// A HASP HL Pro key of vendor 1 that the server has seen.
        /// </summary>
        private ulong CheckedIn()
        {
            // Tests that check in two keys rely on each call giving a new ID.
            ulong key = Keys.NewID();
            IKeyInfo info;
            // Only the result code matters here; the key info is discarded.
            Assert.Equal(OK, Db.HASPUpdateKeyInfo(Keys.C2V(key, "KeyType=2"), false, out info));
            return key;
        }

        /// <summary>
        /// A finalized order of product 106; with needsAcknowledge it goes on no key that has
        /// updates pending.
        /// </summary>
        private IOrder Finalized(string description, bool needsAcknowledge = false, int customerID = -1)
        {
            IOrder order = _lib.NewOrder(description, OrderType.BURN, 0);
            order.Acknowledge = needsAcknowledge;
            // -1, the default, leaves the order without a customer; GetCustomerKeysList shows such
            // an order is not listed for a customer.
            order.CustomerID = customerID;
            _lib.Insert(order, 106);
            Assert.Equal(OK, Db.HaspFinalizeOrder(ref order));
            return order;
        }

        private FdbReturnCode Produce(IOrder order, ulong key)
        {
            string v2c;
            // The result code is returned unchecked so tests can expect failures; the produced V2C
            // is discarded.
            return Db.HASPProduceOrder(order.ID, Keys.C2V(key), false, out v2c);
        }

        private IOrder Produced(string description, ulong key, bool needsAcknowledge = false, int customerID = -1)
        {
            IOrder order = Finalized(description, needsAcknowledge, customerID);
            Assert.Equal(OK, Produce(order, key));
            return order;
        }

        private string Pending(ulong key)
        {
            IKeyInfo info;
            Assert.Equal(OK, Db.HASPUpdateKeyInfo(Keys.C2V(key), false, out info));
            // Descriptions are joined with ", ", pending before " / " and acknowledged after, so "
            // / first" means nothing pending and first acknowledged, and "second / first" means
            // second waits while first is acknowledged.
            return string.Join(", ", info.PendingOrders.Select(o => o.Description)) + " / " + string.Join(", ", info.AcknowledgedOrders.Select(o => o.Description));
        }

        private static string[] Describe(IEnumerable<IKey> keys)
        {
            // Each key shows identifier, key type, batch code, order description and customer
            // name; an order without a customer leaves a trailing space, e.g. key + " 2 DEMOMA
            // second ".
            return keys.Select(k => k.KeyIdentifier + " " + k.KeyType + " " + k.BatchCode + " " + k.OrderDescription + " " + k.CustomerName).ToArray();
        }

        [Fact]
        public void UpdateAcknowledge()
        {
            ulong key = CheckedIn();
            // Both orders need acknowledging; first is produced on the key, second only finalized.
            IOrder first = Produced("first", key, true), second = Finalized("second", true);
            // While first is produced but not acknowledged, no further order can go on the key.
            Assert.Equal(FdbReturnCode.FDB_SERVER_UNACKNOWLEDGED_ORDERS_EXIST_AND_MUST_BE_BURNED_FIRST, Produce(second, key));
            // Acknowledging with the key's C2V moves first from pending to acknowledged and frees
            // the key for second.
            Assert.Equal(OK, Db.HASPUpdateAcknowledge(first.ID, Keys.C2V(key)));
            Assert.Equal(" / first", Pending(key));
            Assert.Equal(OK, Produce(second, key));
            Assert.Equal("second / first", Pending(key));
        }

        [Fact]
        public void CancelKeyUpdate()
        {
            ulong key = CheckedIn();
            IOrder first = Produced("first", key);
            Produced("second", key);
            // Cancelling takes first off the key, leaving second pending; a second cancel finds
            // the key no longer holds first.
            Assert.Equal(OK, Db.HASPCancelKeyUpdate(first.ID, key));
            Assert.Equal("second / ", Pending(key));
            Assert.Equal(FdbReturnCode.FDB_SERVER_KEY_AND_ORDER_MISMATCH, Db.HASPCancelKeyUpdate(first.ID, key));
        }

        [Fact]
        public void RemovePendingOrders()
        {
            ulong key = CheckedIn();
            IOrder first = Produced("first", key);
            Produced("second", key);
            Produced("third", key);
            Assert.Equal(OK, Db.HASPUpdateAcknowledge(first.ID, Keys.C2V(key)));
            // The pending second and third are removed; the acknowledged first stays.
            Assert.Equal(OK, Db.HASPRemovePendingOrders(Keys.C2V(key)));
            Assert.Equal(" / first", Pending(key));
        }

        [Fact]
        public void GetKeyData()
        {
            ulong key = CheckedIn();
            Produced("first", key);
            Produced("second", key);
            IKey found;
            Assert.Equal(OK, Db.HASPGetKeyData(key, out found));
            // The key's data shows the latest produced order, second, not first.
            Assert.Equal(new[] { key + " 2 DEMOMA second " }, Describe(new[] { found }));
        }

        [Fact]
        public void GetClientKeysList()
        {
            ulong key = CheckedIn(), other = CheckedIn();
            Produced("first", key);
            Produced("second", key);
            Produced("elsewhere", other);
            IKey client;
            List<IKey> keys;
            Assert.Equal(OK, Db.HASPGetKeyData(key, out client));
            // client.ID, taken from the key's data, gives one entry per order produced on that
            // key; "elsewhere" on the other key is not listed.
            Assert.Equal(OK, Db.HASPGetClientKeysList(client.ID, out keys));
            Assert.Equal(new[] { key + " 2 DEMOMA first ", key + " 2 DEMOMA second " }, Describe(keys));
        }

        [Fact]
        public void GetCustomerKeysList()
        {
            ICustomer customer = Db.HaspGetNewCustomer();
            customer.Name = "Keyholder " + _lib.Reference;
            Assert.Equal(OK, Db.HaspInsertCustomer(ref customer, ref _lib.Vendor));
            ulong key = CheckedIn(), other = CheckedIn();
            // The inner Produced puts first on key for the customer, and Produce then puts the
            // same order on other, so one order yields two listed keys.
            Assert.Equal(OK, Produce(Produced("first", key, false, customer.ID), other));
            // Without a customer this order stays out of the customer's list.
            Produced("no customer", key);
            List<IKey> keys;
            Assert.Equal(OK, Db.HASPGetCustomerKeysList(customer.ID, out keys));
            Assert.Equal(new[] { key + " 2 DEMOMA first " + customer.Name, other + " 2 DEMOMA first " + customer.Name }, Describe(keys));
        }

        [Fact]
        public void KeyUpdateMistakes()
        {
            ulong key = CheckedIn(), unknown = Keys.NewID();
            IOrder order = Produced("first", key, true), elsewhere = Finalized("not on the key");
            IKey found;
            List<IKey> keys;
            // Acknowledged with a C2V of another vendor, of an unknown key or of an order the key has not.
            Assert.Equal(FdbReturnCode.FDB_SERVER_VENDOR_IDENTIFIER_IN_C2V_AND_KEY_MISTMACH, Db.HASPUpdateAcknowledge(order.ID, Keys.C2V(key, "", "41020")));
            Assert.Equal(FdbReturnCode.FDB_SERVER_FAILED_EXTRACT_C2V_UNKNOWN_KEY, Db.HASPUpdateAcknowledge(order.ID, Keys.C2V(unknown)));
            // elsewhere was finalized but never produced on this key.
            Assert.Equal(FdbReturnCode.FDB_SERVER_KEY_AND_ORDER_MISMATCH, Db.HASPUpdateAcknowledge(elsewhere.ID, Keys.C2V(key)));
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, Db.HASPUpdateAcknowledge(order.ID, string.Empty));
            Assert.Equal(FdbReturnCode.FDB_SERVER_KEY_NOT_FOUND, Db.HASPCancelKeyUpdate(order.ID, unknown));
            Assert.Equal(FdbReturnCode.FDB_SERVER_FAILED_EXTRACT_C2V_UNKNOWN_KEY, Db.HASPRemovePendingOrders(Keys.C2V(unknown)));
            Assert.Equal(FdbReturnCode.FDB_SERVER_WRONG_DATA_FORMAT, Db.HASPRemovePendingOrders("not a C2V"));
            // None of the failed calls changed the key: first is still pending and unacknowledged.
            Assert.Equal("first / ", Pending(key));
            Assert.Equal(FdbReturnCode.FDB_KEY_DONT_EXIST, Db.HASPGetKeyData(unknown, out found));
            // When the key does not exist the out key is null.
            Assert.Null(found);
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, Db.HASPGetClientKeysList(999999, out keys));
            Assert.Equal(FdbReturnCode.FDB_CUSTOMER_DOES_NOT_EXIST, Db.HASPGetCustomerKeysList(999999, out keys));
        }
    }
}
