/*
 * Tests the production calls of the HaspBss service. Keys.FinalizedOrder builds and finalizes an
 * order, which is then produced for a key given by its ID or by a C2V string. Keys.Describe turns
 * the returned V2C into one readable line for comparison. StatusOf reads an order's status back by
 * its reference. The tests also cover pending updates per key, format and clone-clearing updates,
 * the executable built from a V2C, and the inputs each call rejects.
 */
using System.Linq;
using System.Text;
using Aladdin.HaspBss;
using Xunit;

namespace HaspBss.Tests
{
    public class ProductionTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test logs in once and reuses
        /// this service.
        /// </summary>
        private readonly Aladdin.HaspBss.HaspBss _service = Srm.LogIn();

        /// <summary>
        /// Expected feature parts of the described V2C: Toolkit for product 106, Trial for
        /// provisional product 103.
        /// </summary>
        private const string Toolkit = "Feature4=Type=>SecurePerpetual";
        private const string Trial = "Feature1=Type=>SecureTrial,Days=>14";

        /// <summary>
        /// Asserts the status and hands back the V2C, so a test can pass the method group of either
        /// C2V produce call and chain on its result. When a failure is expected, the method returns
        /// whatever the call left in v2c.
        /// </summary>
        private string Produced(HaspBssStatus expected, ProduceCall call, int orderID, string input)
        {
            string v2c;
            Assert.Equal(expected, call(orderID, input, out v2c));
            return v2c;
        }

        /// <summary>
        /// Fits ProduceOrderByC2V and ProduceOrderByC2VAndRemovePendingOrders, which both take an
        /// order ID and a C2V string.
        /// </summary>
        private delegate HaspBssStatus ProduceCall(int orderID, string input, out string v2c);

        /// <summary>
        /// Lists the batch 1 orders with this reference. Single fails the test unless exactly one
        /// order matches.
        /// </summary>
        private OrderStatus StatusOf(Order order)
        {
            Order[] orders;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetAllOrders(1, order.Reference, out orders));
            return orders.Single().Status;
        }

        [Fact]
        public void ProduceOrderByHaspID()
        {
            Order order = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106);
            ulong key = Keys.NewID();
            string v2c;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ProduceOrderByHaspID(order.ID, key, out v2c));
            // The first update for a new key has UpdateCounter=1 and Clean=0, followed by the
            // toolkit feature.
            Assert.Equal(key + ": UpdateCounter=1; OrderID=" + order.ID + "; Clean=0; " + Toolkit, Keys.Describe(v2c));
            // After one key the order is SUPPLIED; the next test produces a second key and gets
            // COMPLETE.
            Assert.Equal(OrderStatus.SUPPLIED, StatusOf(order));
        }

        [Fact]
        public void CleanAndProduceOrderByHaspID()
        {
            Order order = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106);
            ulong key = Keys.NewID();
            string v2c;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ProduceOrderByHaspID(order.ID, key, out v2c));
            // The clean variant produces the same order for another new key and marks its update
            // with Clean=1.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.CleanAndProduceOrderByHaspID(order.ID, Keys.NewID(), out v2c));
            Assert.EndsWith("Clean=1; " + Toolkit, Keys.Describe(v2c));
            // Both keys of the order are made.
            Assert.Equal(OrderStatus.COMPLETE, StatusOf(order));
        }

        [Fact]
        public void ProduceProvisionalOrder()
        {
            Order order = Keys.FinalizedOrder(_service, OrderType.PROVISIONAL, false, 103);
            string v2c;
            // No key ID is passed, so only the part of the description after the key ID is
            // compared.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ProduceProvisionalOrder(order.ID, out v2c));
            Assert.EndsWith(": UpdateCounter=1; OrderID=" + order.ID + "; Clean=0; " + Trial, Keys.Describe(v2c));
        }

        [Fact]
        public void ProduceOrderByC2V()
        {
            Order order = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106);
            ulong key = Keys.NewID();
            // Text after the C2V, here two spaces and 42, comes back as PublisherData=42 after the
            // features.
            string v2c = Produced(HaspBssStatus.HASP_BA_OK, _service.ProduceOrderByC2V, order.ID, Keys.C2V(key) + "  42");
            Assert.Equal(key + ": UpdateCounter=1; OrderID=" + order.ID + "; Clean=0; " + Toolkit + "; PublisherData=42", Keys.Describe(v2c));
        }

        [Fact]
        public void ProduceOrderByC2VAndRemovePendingOrders()
        {
            ulong key = Keys.NewID();
            Order first = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106);
            Order confirmed = Keys.FinalizedOrder(_service, OrderType.HASP_HL, true, 106);
            // The same default C2V is sent again below, so the key still reports the first update
            // as unapplied.
            Produced(HaspBssStatus.HASP_BA_OK, _service.ProduceOrderByC2V, first.ID, Keys.C2V(key));
            // An order that needs confirmation waits for the key's pending update ...
            Produced(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.ProduceOrderByC2V, confirmed.ID, Keys.C2V(key));
            // ... unless the pending update is removed.
            string v2c = Produced(HaspBssStatus.HASP_BA_OK, _service.ProduceOrderByC2VAndRemovePendingOrders, confirmed.ID, Keys.C2V(key));
            // UpdateCounter=2: the removed pending update had already taken counter 1.
            Assert.Equal(key + ": UpdateCounter=2; OrderID=" + confirmed.ID + "; Clean=0; " + Toolkit, Keys.Describe(v2c));
        }

        [Fact]
        public void GetPendingOrders()
        {
            ulong key = Keys.NewID();
            // Orders for products 106 and 101 are produced on one key from the same C2V, so both
            // stay pending.
            Order first = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106), second = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 101);
            Produced(HaspBssStatus.HASP_BA_OK, _service.ProduceOrderByC2V, first.ID, Keys.C2V(key));
            Produced(HaspBssStatus.HASP_BA_OK, _service.ProduceOrderByC2V, second.ID, Keys.C2V(key));
            PendingOrder[] pending;
            // Pending orders come back in the order they were produced.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetPendingOrders(Keys.C2V(key), out pending));
            Assert.Equal(new[] { first.ID + " " + first.Reference, second.ID + " " + second.Reference },
                pending.Select(p => p.ID + " " + p.Reference).ToArray());
            // The key reports the first update applied.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetPendingOrders(Keys.C2V(key, "UpdateCounter=1"), out pending));
            // A C2V that reports UpdateCounter=1 counts the first update as applied, so only the
            // second order is still pending.
            Assert.Equal(new[] { second.ID }, pending.Select(p => p.ID).ToArray());
        }

        [Fact]
        public void GenerateFormatUpdateFile()
        {
            ulong key = Keys.NewID();
            string v2c;
            // A C2V with UpdateCounter=0 yields a format update with counter 1 and no order ID.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GenerateFormatUpdateFile(Keys.C2V(key, "UpdateCounter=0"), out v2c));
            Assert.Equal(key + ": UpdateCounter=1; Format=1", Keys.Describe(v2c));
        }

        [Fact]
        public void ClearClonedHaspSLKey()
        {
            ulong key = Keys.NewID();
            string v2c;
            // The extra C2V lines report key type 4 with a clone detected, and the answer is a
            // terminate update.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ClearClonedHaspSLKey(Keys.C2V(key, "KeyType=4\nCloneDetected=1"), out v2c));
            Assert.Equal(key + ": UpdateCounter=1; Terminate=1", Keys.Describe(v2c));
        }

        [Fact]
        public void GetExecutableFromV2C()
        {
            Order order = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106);
            ulong key = Keys.NewID();
            string v2c;
            byte[] exe;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ProduceOrderByHaspID(order.ID, key, out v2c));
            // The V2C of a real production is turned into an executable, and its bytes are read as
            // UTF-8 text.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetExecutableFromV2C(v2c, out exe));
            string program = Encoding.UTF8.GetString(exe);
            // The program is expected to be a shell script that names the key and vendor and
            // contains the V2C unchanged.
            Assert.StartsWith("#!/bin/sh\n# Applies a license update to HASP key " + key + " of vendor 37515.", program);
            Assert.Contains(v2c, program);
        }

        [Fact]
        public void ProductionMistakes()
        {
            // This order is inserted but never finalized, so the produce call on it further down
            // is refused.
            Order order = new Order { Description = "not finalized", Reference = "x", Type = OrderType.HASP_HL, NumberOfKeys = 1 };
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.InsertOrder(1, ref order));
            Order finalized = Keys.FinalizedOrder(_service, OrderType.HASP_HL, false, 106);
            string v2c;
            byte[] exe;
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.ProduceOrderByC2V(finalized.ID, "not a C2V", out v2c));
            // Key ID 0 is rejected as input.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.ProduceOrderByHaspID(finalized.ID, 0, out v2c));
            // An order that was never finalized fails with plain invalid input, not with a status
            // of its own.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.ProduceOrderByHaspID(order.ID, Keys.NewID(), out v2c));
            // The C2V's vendor is not the order's.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.ProduceOrderByC2V(finalized.ID, Keys.C2V(Keys.NewID(), "", "41020"), out v2c));
            // A finalized HASP_HL order is refused by the provisional call with a dedicated
            // status.
            Assert.Equal(HaspBssStatus.HASP_BA_NOT_PROVISIONAL_ORDER, _service.ProduceProvisionalOrder(finalized.ID, out v2c));
            // Only a cloned HASP SL key is cleared.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.ClearClonedHaspSLKey(Keys.C2V(Keys.NewID(), "KeyType=1\nCloneDetected=1"), out v2c));
            // Clearing also fails when the C2V reports no clone at all.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.ClearClonedHaspSLKey(Keys.C2V(Keys.NewID(), "KeyType=4"), out v2c));
            // A string that is not a V2C is rejected, and exe is left empty rather than null.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.GetExecutableFromV2C("<hasp_info/>", out exe));
            Assert.Empty(exe);
        }
    }
}
