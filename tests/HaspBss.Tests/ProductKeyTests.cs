/*
 * Exercises product keys of the licensing service. It covers generating keys for a finalized
 * product-key order, reading them and their properties, enabling and disabling them, raising their
 * activations, and activating a key with a C2V to get a V2C. Generated runs GenerateProductKeys
 * and then GetProductKeys, and splits the CRLF-ended text into keys. Properties flattens a key to
 * "enabled max left order customer": "True 2 1 <id> -1" means enabled, 2 activations allowed, 1
 * left. Each successful Activate takes one from "left"; the failed ones in ProductKeyMistakes
 * leave it unchanged.
 */
using System;
using System.Linq;
using Aladdin.HaspBss;
using Xunit;

namespace HaspBss.Tests
{
    public class ProductKeyTests
    {
        private readonly Aladdin.HaspBss.HaspBss _service = Srm.LogIn();

        /// <summary>
        /// The last line Keys.Describe shows for a V2C of product 106, after the counter, order ID
        /// and clean flag.
        /// </summary>
        private const string Toolkit = "Feature4=Type=>SecurePerpetual";

        /// <summary>
        /// A finalized product-key order of the HL Toolkit: 2 product keys of 2 activations each.
        /// </summary>
        private Order ProductKeyOrder()
        {
            return Keys.FinalizedOrder(_service, OrderType.PRODUCT_KEYS, false, 106);
        }

        private string[] Generated(Order order)
        {
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GenerateProductKeys(order.ID));
            string productKeys;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetProductKeys(order.ID, out productKeys));
            // RemoveEmptyEntries drops the empty item after the final CRLF, so an order of 2 keys
            // yields 2 strings.
            return productKeys.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Enabled, max activations, activations left, order and customer of a product key.
        /// </summary>
        private string Properties(string productKey)
        {
            bool enabled;
            int max, left, orderID, customerID;
            // All five values come from one call, so they describe the key at a single moment.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetProductKeyProperties(productKey, out enabled, out max, out left, out orderID, out customerID));
            return enabled + " " + max + " " + left + " " + orderID + " " + customerID;
        }

        private string Activated(HaspBssStatus expected, string productKey, string c2v)
        {
            string v2c;
            // Returns the V2C even when the status is a failure, so callers can check it is empty.
            Assert.Equal(expected, _service.Activate(productKey, c2v, out v2c));
            return v2c;
        }

        [Fact]
        public void GenerateProductKeys()
        {
            Order order = ProductKeyOrder();
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GenerateProductKeys(order.ID));
            Order[] orders;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetAllOrders(1, order.Reference, out orders));
            // Generating keys moves the order's status to PK_GENERATED.
            Assert.Equal(OrderStatus.PK_GENERATED, orders.Single().Status);
        }

        [Fact]
        public void GetProductKeys()
        {
            Order order = ProductKeyOrder();
            string productKeys;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetProductKeys(order.ID, out productKeys));
            // Before generation the call still succeeds, with an empty string.
            Assert.Equal("", productKeys);
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GenerateProductKeys(order.ID));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetProductKeys(order.ID, out productKeys));
            // One line per key of the order, each ended by CRLF.
            string[] lines = productKeys.Split(new[] { "\r\n" }, StringSplitOptions.None);
            // Two keys each ended by CRLF split into three parts, the last one empty.
            Assert.Equal(3, lines.Length);
            Assert.Equal("", lines[2]);
            // The two non-empty lines are distinct, so each key of the order is different.
            Assert.Equal(2, lines.Take(2).Distinct().Count(k => k.Length > 0));
            Assert.Equal(new[] { "True 2 2 " + order.ID + " -1", "True 2 2 " + order.ID + " -1" }, lines.Take(2).Select(Properties).ToArray());
        }

        [Fact]
        public void GetKeysByProductKey()
        {
            string productKey = Generated(ProductKeyOrder())[0];
            ulong basic = Keys.NewID(), pro = Keys.NewID();
            // The C2V key type decides the reported type: KeyType=1 lists as Basic and KeyType=2
            // as Pro.
            Activated(HaspBssStatus.HASP_BA_OK, productKey, Keys.C2V(basic, "KeyType=1"));
            Activated(HaspBssStatus.HASP_BA_OK, productKey, Keys.C2V(pro, "KeyType=2"));
            Key[] keys;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetKeysByProductKey(productKey, out keys));
            // Both keys activated by the same product key are listed, in the order they were
            // activated.
            Assert.Equal(new[] { basic + " HASP HL Basic", pro + " HASP HL Pro" }, keys.Select(k => k.HaspID + " " + k.Type).ToArray());
        }

        [Fact]
        public void GetProductKeyProperties()
        {
            Order order = ProductKeyOrder();
            string productKey = Generated(order)[1];
            Assert.Equal("True 2 2 " + order.ID + " -1", Properties(productKey));
            Activated(HaspBssStatus.HASP_BA_OK, productKey, Keys.C2V(Keys.NewID()));
            // One activation lowers "left" from 2 to 1, while max stays 2.
            Assert.Equal("True 2 1 " + order.ID + " -1", Properties(productKey));
        }

        [Fact]
        public void IncreaseProductKeyActivations()
        {
            Order order = ProductKeyOrder();
            string productKey = Generated(order)[0];
            Activated(HaspBssStatus.HASP_BA_OK, productKey, Keys.C2V(Keys.NewID()));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.IncreaseProductKeyActivations(productKey));
            // After one activation, max and left were 2 and 1. The increase raises both by one, to
            // 3 and 2.
            Assert.Equal("True 3 2 " + order.ID + " -1", Properties(productKey));
        }

        [Fact]
        public void DisableProductKey()
        {
            Order order = ProductKeyOrder();
            string[] productKeys = Generated(order);
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.DisableProductKey(productKeys[0], order.ID));
            // Only the first key is disabled; the second key of the same order is untouched.
            Assert.Equal(new[] { "False 2 2 " + order.ID + " -1", "True 2 2 " + order.ID + " -1" }, productKeys.Select(Properties).ToArray());
            // A disabled key refuses activation.
            Activated(HaspBssStatus.HASP_BA_INVALID_INPUT, productKeys[0], Keys.C2V(Keys.NewID()));
        }

        [Fact]
        public void EnableProductKey()
        {
            Order order = ProductKeyOrder();
            string productKey = Generated(order)[0];
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.DisableProductKey(productKey, order.ID));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.EnableProductKey(productKey, order.ID));
            Assert.Equal("True 2 2 " + order.ID + " -1", Properties(productKey));
            // After re-enabling, the key activates again and returns a non-empty V2C.
            Assert.NotEmpty(Activated(HaspBssStatus.HASP_BA_OK, productKey, Keys.C2V(Keys.NewID())));
        }

        [Fact]
        public void Activate()
        {
            Order order = ProductKeyOrder();
            string productKey = Generated(order)[0];
            ulong first = Keys.NewID(), second = Keys.NewID();
            // A fresh key gets UpdateCounter=1, the order's ID, Clean=0 and the product 106
            // feature line.
            Assert.Equal(first + ": UpdateCounter=1; OrderID=" + order.ID + "; Clean=0; " + Toolkit,
                Keys.Describe(Activated(HaspBssStatus.HASP_BA_OK, productKey, Keys.C2V(first))));
            Assert.Equal(second + ": UpdateCounter=1; OrderID=" + order.ID + "; Clean=0; " + Toolkit,
                Keys.Describe(Activated(HaspBssStatus.HASP_BA_OK, productKey, Keys.C2V(second))));
            // Both activations are used up.
            Assert.Equal("", Activated(HaspBssStatus.HASP_BA_INVALID_INPUT, productKey, Keys.C2V(Keys.NewID())));
            // Both activations are spent, so left is 0 while max stays 2.
            Assert.Equal("True 2 0 " + order.ID + " -1", Properties(productKey));
        }

        [Fact]
        public void ProductKeyMistakes()
        {
            // A second order supplies a real key that belongs to another order.
            Order order = ProductKeyOrder(), other = ProductKeyOrder();
            string productKey = Generated(order)[0], otherKey = Generated(other)[0];
            Order hl = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106);
            Order notFinalized = new Order { Description = "not finalized", Reference = "x", Type = OrderType.PRODUCT_KEYS, NumberOfKeys = 1, MaxActivations = 1 };
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.InsertOrder(1, ref notFinalized));
            string productKeys;
            bool enabled;
            int max, left, orderID, customerID;
            Key[] keys;

            // Orders that have no product keys to make or give, and keys made twice.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.GenerateProductKeys(0));
            // An HL order is refused for product keys with its own status, both when generating
            // and when reading them.
            Assert.Equal(HaspBssStatus.HASP_BA_CANNOT_GENERATE_PRODUCT_KEYS_FOR_NON_PRODUCT_KEYS_ORDER, _service.GenerateProductKeys(hl.ID));
            Assert.Equal(HaspBssStatus.HASP_BA_CANNOT_GET_PRODUCT_KEYS_FOR_NON_PRODUCT_KEYS_ORDER, _service.GetProductKeys(hl.ID, out productKeys));
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.GenerateProductKeys(notFinalized.ID));
            // Generating again for an order that already has keys is refused. The next read shows
            // its two keys neither replaced nor doubled.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.GenerateProductKeys(order.ID));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetProductKeys(order.ID, out productKeys));
            Assert.Equal(2, productKeys.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Length);

            // An unknown product key.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.GetProductKeyProperties("no-such-key", out enabled, out max, out left, out orderID, out customerID));
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.GetKeysByProductKey("no-such-key", out keys));
            // On failure the out array is empty, not null.
            Assert.Empty(keys);
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.IncreaseProductKeyActivations("no-such-key"));
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.EnableProductKey("no-such-key", order.ID));
            // An empty key is refused like an unknown one.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.DisableProductKey("", order.ID));
            Activated(HaspBssStatus.HASP_BA_INVALID_INPUT, "no-such-key", Keys.C2V(Keys.NewID()));

            // A product key of another order, or an order that does not exist.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.DisableProductKey(otherKey, order.ID));
            // An unknown order gets its own status, even with a valid key.
            Assert.Equal(HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST, _service.EnableProductKey(productKey, 999999));

            // Activate on a disabled key, with no C2V, or on a HASP SL key for an HL-only product:
            // none uses an activation.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.DisableProductKey(productKey, order.ID));
            Activated(HaspBssStatus.HASP_BA_INVALID_INPUT, productKey, Keys.C2V(Keys.NewID()));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.EnableProductKey(productKey, order.ID));
            Activated(HaspBssStatus.HASP_BA_INVALID_INPUT, productKey, "not a C2V");
            Activated(HaspBssStatus.HASP_BA_INVALID_INPUT, productKey, Keys.C2V(Keys.NewID(), "KeyType=4"));
            // The key still has 2 of 2 activations after the three refused attempts.
            Assert.Equal("True 2 2 " + order.ID + " -1", Properties(productKey));

            // An order that needs confirmation is refused for a key with a pending update.
            string confirmedKey = Generated(Keys.FinalizedOrder(_service, OrderType.PRODUCT_KEYS, true, 106))[0];
            ulong pending = Keys.NewID();
            // Activating this key ID through the other order's product key gives it UpdateCounter
            // 1.
            Activated(HaspBssStatus.HASP_BA_OK, otherKey, Keys.C2V(pending));
            Activated(HaspBssStatus.HASP_BA_INVALID_INPUT, confirmedKey, Keys.C2V(pending));
            // The first activation is refused because the C2V carries the default counter. The
            // second one, declaring UpdateCounter=1, succeeds.
            Assert.NotEmpty(Activated(HaspBssStatus.HASP_BA_OK, confirmedKey, Keys.C2V(pending, "UpdateCounter=1")));
        }
    }
}
