/*
 * Exercises the order workflow of the licensing service on batch 1. It covers inserting orders,
 * adding products, finalizing, unfinalizing and deleting, the four order lists, and feature
 * exclusion. Each test instance draws a new GUID reference, and every order it inserts carries it.
 * The list calls filter on that reference, so each test sees only its own orders. Call asserts a
 * list call's status and returns its orders, and Listed reduces them to "description status"
 * strings such as "a NEW" or "b FINALIZE".
 */
using System;
using System.Linq;
using Aladdin.HaspBss;
using Xunit;

namespace HaspBss.Tests
{
    public class OrderTests
    {
        /// <summary>
        /// Each test logs in anew, because xUnit builds a new instance per test.
        /// </summary>
        private readonly Aladdin.HaspBss.HaspBss _service = Srm.LogIn();
        /// <summary>
        /// Orders from other tests on the same server carry other references, so the list
        /// assertions can name exact contents.
        /// </summary>
        private readonly string _reference = Guid.NewGuid().ToString("N");

        private Order Insert(OrderType type, string description, params int[] productIDs)
        {
            // Orders default to 2 keys and 3 activations. InsertOrder takes the order by ref so it
            // can write back the assigned ID that later calls use.
            Order order = new Order { Description = description, Reference = _reference, Type = type, NumberOfKeys = 2, MaxActivations = 3 };
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.InsertOrder(1, ref order));
            // With no product IDs the order stays empty. DeleteOrder and OrderMistakes rely on
            // such orders.
            if (productIDs.Length > 0)
            {
                // Product type follows order type: provisional orders get provisional products,
                // all others base. Adding a provisional product to an HL order gives the collision
                // status checked in OrderMistakes.
                Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.AddProductsToOrder(order.ID, 1, productIDs.Select(id =>
                    new Product { ID = id, Type = type == OrderType.PROVISIONAL ? ProductType.PROVISIONAL : ProductType.BASE }).ToArray()));
            }
            return order;
        }

        private string[] Listed(Func<string, Order[]> list)
        {
            return list(_reference).Select(o => o.Description + " " + o.Status).ToArray();
        }

        /// <summary>
        /// Asserts the status before returning the out array, so a failed list call stops the test
        /// instead of yielding null.
        /// </summary>
        private Order[] Call(HaspBssStatus expected, OrdersCall call, string reference)
        {
            Order[] orders;
            Assert.Equal(expected, call(1, reference, out orders));
            return orders;
        }

        /// <summary>
        /// Matches GetNewOrders, GetAllOrders, GetProductionOrders and GetProvisionalOrders, so
        /// their method groups can be passed to Call.
        /// </summary>
        private delegate HaspBssStatus OrdersCall(int batch, string reference, out Order[] orders);

        [Fact]
        public void InsertOrder()
        {
            Order order = new Order { Description = "desk", Reference = _reference, Type = OrderType.HASP_HL, NumberOfKeys = 5, NeedConfirmation = true };
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.InsertOrder(1, ref order));
            // A positive ID shows InsertOrder filled in the server's ID through ref.
            Assert.True(order.ID > 0);
            // A new order lists as NEW, and its type, key count and NeedConfirmation come back as
            // inserted.
            Assert.Equal(new[] { order.ID + " desk HASP_HL 5 NEW True" },
                Call(HaspBssStatus.HASP_BA_OK, _service.GetAllOrders, _reference)
                    .Select(o => o.ID + " " + o.Description + " " + o.Type + " " + o.NumberOfKeys + " " + o.Status + " " + o.NeedConfirmation).ToArray());
        }

        [Fact]
        public void GetNewOrders()
        {
            Insert(OrderType.HASP_HL, "a", 101);
            Insert(OrderType.UPDATE, "b");
            // Finalized "c" leaves the new list, while "b" stays in it even though it has no
            // products.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.FinalizeOrder(Insert(OrderType.HASP_HL, "c", 106).ID));
            Assert.Equal(new[] { "a NEW", "b NEW" }, Listed(r => Call(HaspBssStatus.HASP_BA_OK, _service.GetNewOrders, r)));
        }

        [Fact]
        public void GetAllOrders()
        {
            Insert(OrderType.HASP_HL, "a", 101);
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.FinalizeOrder(Insert(OrderType.PRODUCT_KEYS, "b", 102).ID));
            Insert(OrderType.PROVISIONAL, "provisional");
            // The provisional order is missing from this list, while both the NEW and the
            // finalized order appear.
            Assert.Equal(new[] { "a NEW", "b FINALIZE" }, Listed(r => Call(HaspBssStatus.HASP_BA_OK, _service.GetAllOrders, r)));
        }

        [Fact]
        public void GetProductionOrders()
        {
            Insert(OrderType.HASP_HL, "a", 101);
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.FinalizeOrder(Insert(OrderType.HASP_HL, "b", 106).ID));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.FinalizeOrder(Insert(OrderType.PRODUCT_KEYS, "c", 101).ID));
            // Only finalized orders appear, whether HL or product-key type; "a" is still NEW and
            // left out.
            Assert.Equal(new[] { "b FINALIZE", "c FINALIZE" }, Listed(r => Call(HaspBssStatus.HASP_BA_OK, _service.GetProductionOrders, r)));
        }

        [Fact]
        public void GetProvisionalOrders()
        {
            Insert(OrderType.HASP_HL, "a", 101);
            Insert(OrderType.PROVISIONAL, "b", 103);
            Insert(OrderType.PROVISIONAL, "c", 107);
            // Only the two provisional orders appear; the HL order "a" is left out.
            Assert.Equal(new[] { "b NEW", "c NEW" }, Listed(r => Call(HaspBssStatus.HASP_BA_OK, _service.GetProvisionalOrders, r)));
        }

        [Fact]
        public void DeleteOrder()
        {
            Order kept = Insert(OrderType.HASP_HL, "kept");
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.DeleteOrder(Insert(OrderType.HASP_HL, "new").ID));
            Order finalized = Insert(OrderType.HASP_HL, "finalized", 101);
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.FinalizeOrder(finalized.ID));
            // A finalized order can be deleted as well as a new one.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.DeleteOrder(finalized.ID));
            Assert.Equal(new[] { "kept NEW" }, Listed(r => Call(HaspBssStatus.HASP_BA_OK, _service.GetAllOrders, r)));
        }

        [Fact]
        public void FinalizeOrder()
        {
            Order order = Insert(OrderType.HASP_HL, "a", 101, 106);
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.FinalizeOrder(order.ID));
            Assert.Equal(new[] { "a FINALIZE" }, Listed(r => Call(HaspBssStatus.HASP_BA_OK, _service.GetProductionOrders, r)));
        }

        [Fact]
        public void UnfinalizeOrder()
        {
            Order order = Insert(OrderType.HASP_HL, "a", 101);
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.FinalizeOrder(order.ID));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.UnfinalizeOrder(order.ID));
            Assert.Equal(new[] { "a NEW" }, Listed(r => Call(HaspBssStatus.HASP_BA_OK, _service.GetNewOrders, r)));
        }

        [Fact]
        public void AddProductsToOrder()
        {
            Order order = Insert(OrderType.HASP_HL, "a", 101, 106);
            // Product 101 is already on the order, so only 102 is added, after the existing ones:
            // the list becomes 101, 106, 102.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.AddProductsToOrder(order.ID, 1, new[] { new Product { ID = 102 }, new Product { ID = 101 } }));
            Product[] products;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetOrderProducts(order.ID, 1, out products));
            Assert.Equal(new[] { 101, 106, 102 }, products.Select(p => p.ID).ToArray());
        }

        [Fact]
        public void GetOrderProducts()
        {
            Order order = Insert(OrderType.HASP_HL, "a", 106, 101);
            Product[] products;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetOrderProducts(order.ID, 1, out products));
            // Products come back in the order they were added, 106 before 101, not sorted by ID.
            Assert.Equal(new[] { "106 HL Toolkit HASP_HL_ONLY", "101 Office Suite HASP_HL_OR_HASP_SL" },
                products.Select(p => p.ID + " " + p.Name + " " + p.LockType).ToArray());
        }

        [Fact]
        public void GetOrderExcludableFeatures()
        {
            Order order = Insert(OrderType.HASP_HL, "a", 101, 106);
            ExcludeFeature[] features;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetOrderExcludableFeatures(order.ID, out features));
            // Features are grouped by product in the order added, and none is excluded on a fresh
            // order.
            Assert.Equal(new[] { "101 Office Suite 2 Spell Checker False EXECUTIONS", "101 Office Suite 3 Charts False DAYS", "106 HL Toolkit 4 Toolkit False PERPETUAL" },
                features.Select(f => f.ProductID + " " + f.ProductName + " " + f.FeatureID + " " + f.FeatureName + " " + f.IsExcluded + " " + f.License.Type).ToArray());
        }

        [Fact]
        public void ExcludeFeaturesFromOrder()
        {
            Order order = Insert(OrderType.HASP_HL, "a", 101, 106);
            ExcludeFeature[] features;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ExcludeFeaturesFromOrder(order.ID, new[] {
                new ExcludeFeature { ProductID = 101, FeatureID = 2 }, new ExcludeFeature { ProductID = 106, FeatureID = 4 } }));
            // The first call excludes 2 and 4, the second 3 and 4. The result "2 False, 3 True, 4
            // True" shows each call replaces the excluded set rather than adding to it.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ExcludeFeaturesFromOrder(order.ID, new[] {
                new ExcludeFeature { ProductID = 101, FeatureID = 3 }, new ExcludeFeature { ProductID = 106, FeatureID = 4 } }));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetOrderExcludableFeatures(order.ID, out features));
            Assert.Equal(new[] { "2 False", "3 True", "4 True" }, features.Select(f => f.FeatureID + " " + f.IsExcluded).ToArray());
        }

        [Fact]
        public void OrderMistakes()
        {
            Order order = Insert(OrderType.HASP_HL, "a");
            Product[] products;
            // A provisional product cannot go into an HL order.
            Assert.Equal(HaspBssStatus.HASP_BA_COLLISION_BETWEEN_ORDER_AND_PRODUCTS_TYPES,
                _service.AddProductsToOrder(order.ID, 1, new[] { new Product { ID = 103, Type = ProductType.PROVISIONAL } }));
            // Batch 0 and an unused batch 99 are both refused, whatever the other arguments.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_BATCH_ID, _service.AddProductsToOrder(order.ID, 0, new Product[0]));
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_BATCH_ID, _service.GetNewOrders(99, null, out _));
            Assert.Equal(HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST, _service.GetOrderProducts(999999, 1, out products));
            Assert.Equal(HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST, _service.DeleteOrder(999999));
            Assert.Equal(HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST, _service.UnfinalizeOrder(999999));
            // FinalizeOrder reports an unknown order with a different code from DeleteOrder and
            // UnfinalizeOrder.
            Assert.Equal(HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB, _service.FinalizeOrder(999999));
            // An order with no products cannot be finalized.
            Assert.NotEqual(HaspBssStatus.HASP_BA_OK, _service.FinalizeOrder(order.ID));
            // None of the failed calls changed or removed the order.
            Assert.Equal(new[] { "a NEW" }, Listed(r => Call(HaspBssStatus.HASP_BA_OK, _service.GetAllOrders, r)));
        }
    }
}
