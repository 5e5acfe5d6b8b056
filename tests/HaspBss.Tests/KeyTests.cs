/*
 * Exercises the key calls of a logged-in service. Keys become known by checking in C2V text built
 * by Keys.C2V, orders come from Keys.FinalizedOrder or UpdateOrder, and Produced writes an order
 * onto a new key. Most tests compare flattened strings from KeysOf and Features, so key type
 * names, feature lists and license text are checked in one assert. Each test makes its own random
 * key IDs and new orders.
 */
using System;
using System.Linq;
using Aladdin.HaspBss;
using Xunit;

namespace HaspBss.Tests
{
    public class KeyTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test logs in anew.
        /// </summary>
        private readonly Aladdin.HaspBss.HaspBss _service = Srm.LogIn();

        /// <summary>
        /// A key of the Demo Vendor that the server has seen, with the key type (2: HASP HL Pro, 4: HASP SL).
        /// </summary>
        private ulong CheckedIn(int keyType, string more = "")
        {
            ulong key = Keys.NewID();
            // The payload starts with the KeyType line, and more adds further lines. For example,
            // CheckedIn(4, "Fingerprint2=4242") sends KeyType=4, a newline, then
            // Fingerprint2=4242.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.CheckInC2V(Keys.C2V(key, "KeyType=" + keyType + "\n" + more)));
            return key;
        }

        private Order UpdateOrder()
        {
            // An update order for two keys with no products. Tests add keys and products to it
            // themselves, and it is not finalized here.
            Order order = new Order { Description = "update", Reference = Guid.NewGuid().ToString("N"), Type = OrderType.UPDATE, NumberOfKeys = 2 };
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.InsertOrder(1, ref order));
            return order;
        }

        private ulong Produced(Order order)
        {
            // The key is checked in first, as type 2, and the order is then produced on it from
            // its C2V. The returned V2C is not used.
            ulong key = CheckedIn(2);
            string v2c;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ProduceOrderByC2V(order.ID, Keys.C2V(key), out v2c));
            return key;
        }

        private static string Features(KeyInfo info)
        {
            // Each feature becomes its ID, name, license and base product name, with features
            // joined by "; ".
            return string.Join("; ", info.KeyFeatures.Select(f => f.FeatureID + " " + f.FeatureName + " " + f.License + " " + f.BaseProductName));
        }

        private string[] KeysOf(Order order)
        {
            Key[] keys;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetKeysByOrderID(order.ID, out keys));
            // Each key becomes its ID and type name, in the order the server lists them.
            return keys.Select(k => k.HaspID + " " + k.Type).ToArray();
        }

        [Fact]
        public void AddKeysToOrder()
        {
            Order order = UpdateOrder();
            ulong hl = CheckedIn(2), sl = CheckedIn(4);
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.AddKeysToOrder(order.ID, new[] { new Key { HaspID = hl }, new Key { HaspID = sl } }));
            // Type 2 reads back as HASP HL Pro and type 4 as HASP SL, in the order the keys were
            // added.
            Assert.Equal(new[] { hl + " HASP HL Pro", sl + " HASP SL" }, KeysOf(order));
        }

        [Fact]
        public void RemoveKeysFromOrder()
        {
            Order order = UpdateOrder();
            ulong first = CheckedIn(2), second = CheckedIn(2), third = CheckedIn(4);
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.AddKeysToOrder(order.ID, new[] { new Key { HaspID = first }, new Key { HaspID = second }, new Key { HaspID = third } }));
            // Removing the middle key leaves the other two in their original order.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.RemoveKeysFromOrder(order.ID, new[] { new Key { HaspID = second } }));
            Assert.Equal(new[] { first + " HASP HL Pro", third + " HASP SL" }, KeysOf(order));
        }

        [Fact]
        public void GetKeysByOrderID()
        {
            Order order = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106);
            // Each Produced call checks in a fresh key, so the order ends up on two different
            // keys, listed in production order.
            ulong first = Produced(order), second = Produced(order);
            Assert.Equal(new[] { first + " HASP HL Pro", second + " HASP HL Pro" }, KeysOf(order));
        }

        [Fact]
        public void GetAvailableKeyTypesByOrderID()
        {
            string[] types;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetAvailableKeyTypesByOrderID(Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 101, 106).ID, out types));
            // An order holding products 101 and 106 allows three key types.
            Assert.Equal(new[] { "HASP HL Basic", "HASP HL Pro", "HASP HL Net 10" }, types);
        }

        [Fact]
        public void LocateC2VKey()
        {
            ulong key = CheckedIn(4);
            Key found;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.LocateC2VKey(Keys.C2V(key), 1, out found));
            Assert.Equal(key + " HASP SL", found.HaspID + " " + found.Type);
        }

        [Fact]
        public void CheckInC2V()
        {
            ulong key = Keys.NewID();
            Key found;
            // A key that was never checked in is not found. After checking in with KeyType=1, it
            // is found as HASP HL Basic.
            Assert.Equal(HaspBssStatus.HASP_BA_KEY_DOES_NOT_EXIST, _service.LocateC2VKey(Keys.C2V(key), 1, out found));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.CheckInC2V(Keys.C2V(key, "KeyType=1")));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.LocateC2VKey(Keys.C2V(key), 1, out found));
            Assert.Equal("HASP HL Basic", found.Type);
        }

        [Fact]
        public void CheckInC2VGetKeyInfo()
        {
            Order order = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106, 102);
            ulong key = Produced(order);
            KeyInfo info;
            // Without an UpdateCounter line, the produced order is still pending and
            // unacknowledged. With UpdateCounter=1, the key reports one update, which acknowledges
            // it and empties the pending list.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.CheckInC2VGetKeyInfo(Keys.C2V(key), out info));
            Assert.Equal(key, info.HaspID);
            // Product 102 contributes feature 1 with an expiration-date license, and product 106
            // contributes feature 4 with a perpetual one.
            Assert.Equal("1 Editor Feature 1: Expiration date, 2027-12-31 Office Suite; 4 Toolkit Feature 4: Perpetual HL Toolkit", Features(info));
            Assert.Equal(new[] { order.ID }, info.PendingOrders.Select(p => p.ID).ToArray());
            Assert.False(info.Acknowledged);
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.CheckInC2VGetKeyInfo(Keys.C2V(key, "UpdateCounter=1"), out info));
            Assert.True(info.Acknowledged);
            Assert.Empty(info.PendingOrders);
        }

        [Fact]
        public void SynchronizeDatabaseUsingKeyInfo()
        {
            Order order = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106);
            ulong key = Produced(order);
            KeyInfo info;
            // The key reports more updates than the server made; the server takes the key's word.
            Assert.Equal(HaspBssStatus.HASP_BA_SERVER_INCONSISTENT_COUNTERS, _service.CheckInC2VGetKeyInfo(Keys.C2V(key, "UpdateCounter=3"), out info));
            // The same C2V that CheckInC2VGetKeyInfo refused is accepted here. The key is marked
            // acknowledged, and its features stay those of product 106 alone.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.SynchronizeDatabaseUsingKeyInfo(Keys.C2V(key, "UpdateCounter=3"), out info));
            Assert.True(info.Acknowledged);
            Assert.Equal("4 Toolkit Feature 4: Perpetual HL Toolkit", Features(info));
        }

        [Fact]
        public void GetFingerprintByC2V()
        {
            FingerprintDevice[] devices;
            // The key ID is new and never checked in, so the fingerprint comes from the C2V alone.
            // Fingerprint1 reads back as CPU and Fingerprint3 as Ethernet.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetFingerprintByC2V(Keys.C2V(Keys.NewID(), "KeyType=4\nFingerprint1=1234567\nFingerprint3=89"), out devices));
            Assert.Equal(new[] { "CPU 1234567", "Ethernet 89" }, devices.Select(d => d.Name + " " + d.Value).ToArray());
        }

        [Fact]
        public void GetFingerprintByKeyID()
        {
            ulong key = CheckedIn(4, "Fingerprint2=4242\nFingerprint3=77");
            FingerprintDevice[] devices;
            // Here the fingerprint comes from what the check-in stored, looked up by the key ID as
            // text. Fingerprint2 reads back as Disk.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetFingerprintByKeyID(key.ToString(), out devices));
            Assert.Equal(new[] { "Disk 4242", "Ethernet 77" }, devices.Select(d => d.Name + " " + d.Value).ToArray());
        }

        [Fact]
        public void GetKeyHistoryByKeyID()
        {
            Order first = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106), second = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 102);
            ulong key = Produced(first);
            string v2c;
            // The second order is written onto the same key by its ID, without a C2V.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ProduceOrderByHaspID(second.ID, key, out v2c));
            KeyInfo info;
            // Order ID 0 gives the features from both orders, while first.ID gives only the first
            // order's feature 4.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetKeyHistoryByKeyID(key, 0, out info));
            Assert.Equal("1 Editor Feature 1: Expiration date, 2027-12-31 Office Suite; 4 Toolkit Feature 4: Perpetual HL Toolkit", Features(info));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetKeyHistoryByKeyID(key, first.ID, out info));
            Assert.Equal("4 Toolkit Feature 4: Perpetual HL Toolkit", Features(info));
        }

        [Fact]
        public void GetKeyHistoryByC2V()
        {
            Order order = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106, 102);
            ulong key = Produced(order);
            KeyInfo info;
            // History by C2V with the order's ID shows the features of both of its products, under
            // the key ID taken from the C2V.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetKeyHistoryByC2V(Keys.C2V(key), order.ID, out info));
            Assert.Equal(key + ": 1 Editor Feature 1: Expiration date, 2027-12-31 Office Suite; 4 Toolkit Feature 4: Perpetual HL Toolkit", info.HaspID + ": " + Features(info));
        }

        [Fact]
        public void GetKeyOrdersByKeyID()
        {
            Order first = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106), second = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 101);
            ulong key = Produced(first);
            string v2c;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ProduceOrderByHaspID(second.ID, key, out v2c));
            KeyOrders orders;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetKeyOrdersByKeyID(key, out orders));
            // No format update was made, so FormatType is NONE. Both orders are listed as
            // SUPPLIED, in production order.
            Assert.Equal(key + " NONE", orders.HaspID + " " + orders.FormatType);
            Assert.Equal(new[] { first.ID + " SUPPLIED", second.ID + " SUPPLIED" }, orders.Orders.Select(o => o.ID + " " + o.Status).ToArray());
        }

        [Fact]
        public void GetKeyOrdersByC2V()
        {
            Order order = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106);
            ulong key = Produced(order);
            string v2c;
            // Generating a format update sets FormatType to FORMAT and fills FormatDate, while the
            // produced order stays listed.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GenerateFormatUpdateFile(Keys.C2V(key), out v2c));
            KeyOrders orders;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetKeyOrdersByC2V(Keys.C2V(key), out orders));
            Assert.Equal(key + " FORMAT " + order.ID, orders.HaspID + " " + orders.FormatType + " " + orders.Orders.Single().ID);
            Assert.NotEmpty(orders.FormatDate);
        }

        [Fact]
        public void KeyMistakes()
        {
            Order order = UpdateOrder();
            ulong unknown = Keys.NewID(), hl = CheckedIn(2);
            Key found;
            KeyInfo info;
            KeyOrders orders;
            FingerprintDevice[] devices;
            // An unknown key, an order ID taken to be absent and a key not in the order are each
            // refused with their own status.
            Assert.Equal(HaspBssStatus.HASP_BA_KEY_DOES_NOT_EXIST, _service.AddKeysToOrder(order.ID, new[] { new Key { HaspID = unknown } }));
            Assert.Equal(HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST, _service.AddKeysToOrder(999999, new[] { new Key { HaspID = hl } }));
            Assert.Equal(HaspBssStatus.HASP_BA_KEY_DOES_NOT_EXIST, _service.RemoveKeysFromOrder(order.ID, new[] { new Key { HaspID = hl } }));
            // An update order is finalized only once all its keys are given.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.AddKeysToOrder(order.ID, new[] { new Key { HaspID = hl } }));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.AddProductsToOrder(order.ID, 1, new[] { new Product { ID = 106 } }));
            // NumberOfKeys is 2, but only one key was added.
            Assert.Equal(HaspBssStatus.HASP_BA_KEYS_MISSING_IN_UPDATE_ORDER, _service.FinalizeOrder(order.ID));
            // With 2 instead of 1 as the second argument, the checked-in key is not found.
            Assert.Equal(HaspBssStatus.HASP_BA_KEY_DOES_NOT_EXIST, _service.LocateC2VKey(Keys.C2V(hl), 2, out found));
            // A C2V without a key ID.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.CheckInC2V("<hasp_info><haspscope><hasp><vendor id=\"37515\"/></hasp></haspscope><c2v>QUJD</c2v></hasp_info>"));
            // A vendor ID other than the default of Keys.C2V is refused as invalid input.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.CheckInC2V(Keys.C2V(Keys.NewID(), "", "99999")));
            // hl was checked in with no fingerprint lines, and its fingerprint lookup is refused
            // as invalid input.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.GetFingerprintByKeyID(hl.ToString(), out devices));
            // Key ID 0 is refused as an invalid key ID.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_KEY_ID, _service.GetKeyHistoryByKeyID(0, 0, out info));
            // Text after the C2V's last tag is left out, as its check leaves it out.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetKeyOrdersByC2V(Keys.C2V(hl) + " 42", out orders));
            // A key that was never checked in has no orders to report.
            Assert.Equal(HaspBssStatus.HASP_BA_KEY_DOES_NOT_EXIST, _service.GetKeyOrdersByKeyID(unknown, out orders));
        }
    }
}
