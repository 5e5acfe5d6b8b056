/*
 * Library is the session helper shared by the three test classes: it opens a database through
 * Srm.Db, loads vendor 1 with its products, and stamps the orders it builds with a fresh Reference
 * so reads can be narrowed to one test. LibraryOrderTests drives order creation, paged and
 * filtered listing, edit mode, finalizing and obsoleting, and the error codes of misuse. Orders
 * are built with NewOrder, stored by Insert with their products added first, and optionally
 * finalized. Results are read from the vendor's cached order list through Orders or from an out
 * list through Listed, both filtered to this Reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;

namespace HaspBss.Tests
{
    /// <summary>
    /// The library as a vendor-center program uses it: a session as "admin" with vendor 1 (Demo
    /// Vendor) and its products loaded. The orders it makes carry one reference of its own.
    /// </summary>
    internal class Library
    {
        public const FdbReturnCode OK = FdbReturnCode.HASPSRMDB_OK;
        /// <summary>
        /// Each Library, and so each test, works through its own database object.
        /// </summary>
        public readonly HaspSrmDB Db = Srm.Db();
        /// <summary>
        /// "N" formats the Guid as 32 hex digits without hyphens; order and customer searches match
        /// on it, so each test sees its own rows.
        /// </summary>
        public readonly string Reference = Guid.NewGuid().ToString("N");
        /// <summary>
        /// A field rather than readonly because the library calls take the vendor by ref; its
        /// cached orders and products are read after each load.
        /// </summary>
        public IVendor Vendor;

        public Library()
        {
            List<IVendor> vendors;
            Assert.Equal(OK, Db.HaspGetVendors(out vendors));
            // Single throws unless exactly one vendor has ID 1; its products are loaded once here
            // so Product can pick from them.
            Vendor = vendors.Single(v => v.VendorID == 1);
            Assert.Equal(OK, Db.HaspGetProducts(ref Vendor, true));
        }

        public IProduct Product(int id)
        {
            List<IProduct> products;
            Vendor.GetProducts(out products);
            // Single throws if the loaded products hold no product, or several, with this ID.
            return products.Single(p => p.ID == id);
        }

        public IOrder NewOrder(string description, OrderType type, int priority)
        {
            IOrder order = Db.HaspGetNewOrder();
            order.Description = description;
            order.OrderRef = Reference;
            order.Type = type;
            // Every order asks for 2 keys and 2 activations; InsertOrder reads KeyCount 2 back.
            order.KeyCount = 2;
            order.MaxActivations = 2;
            order.Priority = priority;
            return order;
        }

        public IOrder Insert(string description, OrderType type, int priority, params int[] productIDs)
        {
            return Insert(NewOrder(description, type, priority), productIDs);
        }

        public IOrder Insert(IOrder order, params int[] productIDs)
        {
            foreach (int id in productIDs)
            {
                IProduct product = Product(id);
                // Products are added to the unsaved order, each with 1 as second argument; a
                // stored order would first need HaspBeginUpdateOrder.
                Assert.Equal(OK, Db.HaspAddProductToOrder(ref product, 1, ref order));
            }
            // Storing the order fills order.ID, which the tests expect to be above 0.
            Assert.Equal(OK, Db.HaspInsertOrder(ref order, ref Vendor));
            return order;
        }

        public IOrder Finalized(string description, params int[] productIDs)
        {
            IOrder order = Insert(description, OrderType.BURN, 0, productIDs);
            // The order is stored as NEW and moves to FINALIZE here; OrderMistakes shows that an
            // order without products cannot be finalized.
            Assert.Equal(OK, Db.HaspFinalizeOrder(ref order));
            return order;
        }

        /// <summary>
        /// Paging data that keeps the orders of this reference.
        /// </summary>
        public PagingData Paging(uint pageSize = 0, uint startRow = 0)
        {
            // Searching "OrderExternalData" for this Reference limits paged loads to this test's
            // orders; the defaults of 0 return every match in these tests.
            return new PagingData { SearchString = Reference, SearchFields = "OrderExternalData", PageSize = pageSize, StartRow = startRow };
        }

        /// <summary>
        /// The vendor's cached orders of this reference.
        /// </summary>
        public string[] Orders()
        {
            List<IOrder> orders;
            // Reads what the last order load or change left on Vendor.
            Vendor.GetOrders(out orders);
            return Listed(orders);
        }

        public string[] Listed(IEnumerable<IOrder> orders)
        {
            // Keeps orders with this Reference, each as description and status, e.g. "b FINALIZE",
            // in list order.
            return orders.Where(o => o.OrderRef == Reference).Select(o => o.Description + " " + o.Status).ToArray();
        }
    }

    public class LibraryOrderTests
    {
        private const FdbReturnCode OK = FdbReturnCode.HASPSRMDB_OK;
        private readonly Library _lib = new Library();

        private HaspSrmDB Db { get { return _lib.Db; } }

        private IOrder[] Seeded()
        {
            // a is a NEW burn of 101 at priority 1, b a burn of 106 finalized at priority 0, c a
            // provisional NEW order of 103 at priority 3; GetOrdersPages sorts on these
            // priorities.
            IOrder[] orders = { _lib.Insert("a", OrderType.BURN, 1, 101), _lib.Finalized("b", 106), _lib.Insert("c", OrderType.PROVISIONAL, 3, 103) };
            return orders;
        }

        [Fact]
        public void GetOrders()
        {
            Seeded();
            List<IOrder> orders;
            // Without status list or paging the provisional c is not returned.
            Assert.Equal(OK, Db.HaspGetOrders(ref _lib.Vendor));
            Assert.Equal(new[] { "a NEW", "b FINALIZE" }, _lib.Orders());
            Assert.Equal(OK, Db.HaspGetOrders(new List<OrderStatusType> { OrderStatusType.FINALIZE }, ref _lib.Vendor));
            Assert.Equal(new[] { "b FINALIZE" }, _lib.Orders());
            PagingData paging = _lib.Paging();
            // c is NEW too but is not returned, so only a matches and TotalRows counts 1.
            Assert.Equal(OK, Db.HaspGetOrders(new List<OrderStatusType> { OrderStatusType.NEW, OrderStatusType.COMPLETE }, ref _lib.Vendor, ref paging));
            Assert.Equal(new[] { "a NEW" }, _lib.Orders());
            Assert.Equal(1u, paging.TotalRows);
            // NONE is every status, provisional orders included.
            paging = _lib.Paging();
            Assert.Equal(OK, Db.HaspGetOrders(ref _lib.Vendor, ref paging));
            Assert.Equal(new[] { "a NEW", "b FINALIZE", "c NEW" }, _lib.Orders());
            // Searching by vendor ID and Reference fills the out list, not the cache, with a and
            // b.
            Assert.Equal(OK, Db.HaspGetOrders(1, _lib.Reference, out orders));
            Assert.Equal(new[] { "a NEW", "b FINALIZE" }, _lib.Listed(orders));
        }

        [Fact]
        public void GetOrdersPages()
        {
            IOrder[] orders = Seeded();
            PagingData paging = _lib.Paging(2, 2);
            // Ascending by priority the rows are b (0), a (1), c (3); a page of 2 from StartRow 2
            // gives a and c out of 3 rows.
            paging.OrderBy = "Priority";
            Assert.Equal(OK, Db.HaspGetOrders(ref _lib.Vendor, ref paging));
            Assert.Equal(new[] { "a NEW", "c NEW" }, _lib.Orders());
            Assert.Equal("3 2", paging.TotalRows + " " + paging.StartRow);
            // The page that holds an order, the highest priority first.
            paging = _lib.Paging(2);
            paging.OrderBy = "Priority";
            paging.IsDescending = 1;
            // Descending the rows are c, a, b; b is row 3, on page 2 of size 2, so StartRow
            // becomes 3 and CurrentPage 2.
            paging.ContainId = orders[1].ID;
            Assert.Equal(OK, Db.HaspGetOrders(ref _lib.Vendor, ref paging));
            Assert.Equal(new[] { "b FINALIZE" }, _lib.Orders());
            Assert.Equal("3 3 2", paging.TotalRows + " " + paging.StartRow + " " + paging.CurrentPage);
            // A page past the last row is empty.
            paging = _lib.Paging(2, 7);
            Assert.Equal(OK, Db.HaspGetOrders(ref _lib.Vendor, ref paging));
            Assert.Empty(_lib.Orders());
            Assert.Equal(3u, paging.TotalRows);
        }

        [Fact]
        public void GetOrdersByFilter()
        {
            Seeded();
            _lib.Insert("empty", OrderType.BURN, 0);
            List<IOrder> orders;
            PagingData paging = new PagingData();
            // HIDE_PROVISIONAL drops c and HIDE_EMPTY drops "empty", which has no products; the
            // empty status list filters no status.
            Assert.Equal(OK, Db.HaspGetOrdersByFilter(ref _lib.Vendor, ObjectFilter.HIDE_PROVISIONAL | ObjectFilter.HIDE_EMPTY, _lib.Reference,
                new List<OrderStatusType>(), ref paging, out orders));
            Assert.Equal(new[] { "a NEW", "b FINALIZE" }, _lib.Listed(orders));
            // A fresh PagingData carries no search string; the Reference argument narrows the
            // search instead.
            paging = new PagingData { PageSize = 1, StartRow = 2 };
            // The non-empty NEW orders are a and c, so TotalRows is 2 and the single row from
            // StartRow 2 is c.
            Assert.Equal(OK, Db.HaspGetOrdersByFilter(1, ObjectFilter.HIDE_EMPTY, _lib.Reference, OrderStatusType.NEW, ref paging, out orders));
            Assert.Equal(new[] { "c NEW" }, _lib.Listed(orders));
            Assert.Equal(2u, paging.TotalRows);
        }

        [Fact]
        public void GetOrdersQueue()
        {
            // "new" stays NEW at the highest priority, 9; low (1) and high (7) are finalized next.
            _lib.Insert("new", OrderType.BURN, 9, 101);
            IOrder low = _lib.Insert("low", OrderType.BURN, 1, 101), high = _lib.Insert("high", OrderType.BURN, 7, 106);
            Assert.Equal(OK, Db.HaspFinalizeOrder(ref low));
            Assert.Equal(OK, Db.HaspFinalizeOrder(ref high));
            List<IOrder> orders;
            // The default queue lists finalized orders highest priority first: high before low.
            Assert.Equal(OK, Db.HaspGetOrdersQueue(ref _lib.Vendor));
            Assert.Equal(new[] { "high FINALIZE", "low FINALIZE" }, _lib.Orders());
            Assert.Equal(OK, Db.HaspGetOrdersQueue(1, out orders));
            Assert.Equal(new[] { "high FINALIZE", "low FINALIZE" }, _lib.Listed(orders));
            Assert.Equal(OK, Db.HaspGetOrdersQueue(OrderStatusType.NEW, ref _lib.Vendor));
            Assert.Equal(new[] { "new NEW" }, _lib.Orders());
            // With both statuses the queue sorts by priority across them: 9, 7, 1.
            Assert.Equal(OK, Db.HaspGetOrdersQueue(new List<OrderStatusType> { OrderStatusType.NEW, OrderStatusType.FINALIZE }, ref _lib.Vendor));
            Assert.Equal(new[] { "new NEW", "high FINALIZE", "low FINALIZE" }, _lib.Orders());
        }

        [Fact]
        public void InsertOrder()
        {
            IOrder order = _lib.Insert("desk", OrderType.BURN, 4, 101, 106), read;
            Assert.True(order.ID > 0);
            // Products keep the order in which they were added.
            Assert.Equal(new[] { 101, 106 }, order.Products.Select(p => p.ID).ToArray());
            Assert.Equal(OK, Db.HaspGetOrderData(order.ID, out read));
            // KeyCount 2 comes from NewOrder and VendorID 1 from the session's vendor.
            Assert.Equal(string.Join(" ", order.ID, "desk", OrderType.BURN, OrderStatusType.NEW, 2, 4, _lib.Reference, 1),
                string.Join(" ", read.ID, read.Description, read.Type, read.Status, read.KeyCount, read.Priority, read.OrderRef, read.VendorID));
        }

        [Fact]
        public void GetOrderData()
        {
            // The new order object carries only the stored ID; reading it with the vendor fills
            // its products in added order, 106 then 101, with their names.
            IOrder order = Db.HaspGetNewOrder(_lib.Insert("a", OrderType.BURN, 0, 106, 101).ID);
            Assert.Equal(OK, Db.HaspGetOrderData(ref order, _lib.Vendor));
            Assert.Equal(new[] { "106 HL Toolkit", "101 Office Suite" }, order.Products.Select(p => p.ID + " " + p.Name).ToArray());
            Assert.NotEqual("", order.CreationDate);
        }

        [Fact]
        public void UpdateOrder()
        {
            IOrder order = _lib.Insert("a", OrderType.BURN, 0, 101, 106), read;
            Assert.Equal(OK, Db.HaspBeginUpdateOrder(ref order));
            IProduct kept = _lib.Product(106), added = _lib.Product(102);
            // 106 is given again and 102 added; 101 is not, so the update drops it and leaves 106,
            // 102.
            Assert.Equal(OK, Db.HaspAddProductToOrder(ref kept, 1, ref order));
            Assert.Equal(OK, Db.HaspAddProductToOrder(ref added, 2, ref order));
            order.Description = "b";
            Assert.Equal(OK, Db.HaspUpdateOrder(ref order, ref _lib.Vendor));
            Assert.Equal(new[] { 106, 102 }, order.Products.Select(p => p.ID).ToArray());
            Assert.Equal(OK, Db.HaspGetOrderData(order.ID, out read));
            Assert.Equal("b", read.Description);
        }

        [Fact]
        public void BeginAndEndUpdateOrder()
        {
            IOrder order = _lib.Insert("a", OrderType.BURN, 0, 101);
            IProduct product = _lib.Product(106);
            Assert.Equal(FdbReturnCode.FDB_ORDER_NOT_IN_EDIT_MODE, Db.HaspAddProductToOrder(ref product, 2, ref order));
            // Both product and excluded-feature changes are refused outside edit mode.
            Assert.Equal(FdbReturnCode.FDB_ORDER_NOT_IN_EDIT_MODE, Db.HaspAddExcludeFeatureToOrder(101, 2, ref order, true));
            Assert.Equal(OK, Db.HaspBeginUpdateOrder(ref order));
            // A second begin on an order already in edit is refused rather than nested.
            Assert.Equal(FdbReturnCode.FDB_ORDER_LOCKED_IN_EDIT, Db.HaspBeginUpdateOrder(ref order));
            Assert.Equal(OK, Db.HaspAddProductToOrder(ref product, 2, ref order));
            // Ending edit mode discards the 106 added during it.
            Assert.Equal(OK, Db.HaspEndUpdateOrder(ref order));
            Assert.Equal(FdbReturnCode.FDB_ORDER_NOT_IN_EDIT_MODE, Db.HaspEndUpdateOrder(ref order));
            // Ended without an update, the order keeps its products.
            Assert.Equal(OK, Db.HaspUpdateOrder(ref order, ref _lib.Vendor));
            Assert.Equal(new[] { 101 }, order.Products.Select(p => p.ID).ToArray());
        }

        [Fact]
        public void DeleteOrder()
        {
            _lib.Insert("kept", OrderType.BURN, 0, 101);
            _lib.Insert("new", OrderType.BURN, 0);
            _lib.Finalized("finalized", 101);
            PagingData paging = _lib.Paging();
            Assert.Equal(OK, Db.HaspGetOrders(ref _lib.Vendor, ref paging));
            List<IOrder> orders;
            _lib.Vendor.GetOrders(out orders);
            // Only new orders are deleted; a finalized one is left.
            Assert.Equal(OK, Db.HaspDeleteOrder(orders.Where(o => o.Description != "kept").ToList(), ref _lib.Vendor));
            Assert.Equal(new[] { "kept NEW", "finalized FINALIZE" }, _lib.Orders());
            Assert.Equal(OK, Db.HaspGetOrders(ref _lib.Vendor, ref paging));
            Assert.Equal(new[] { "kept NEW", "finalized FINALIZE" }, _lib.Orders());
        }

        [Fact]
        public void FinalizeOrder()
        {
            IOrder order = _lib.Insert("a", OrderType.BURN, 0, 101);
            List<int> keys;
            // No keys were added to the order, so the out list of unfit keys is empty.
            Assert.Equal(OK, Db.HaspFinalizeOrder(ref order, out keys));
            Assert.Equal(OrderStatusType.FINALIZE, order.Status);
            Assert.Empty(keys);
            // Unfinalizing returns the order to NEW, and it can be finalized again.
            Assert.Equal(OK, Db.HaspUnFinalizeOrder(ref order));
            Assert.Equal(OrderStatusType.NEW, order.Status);
            Assert.Equal(OK, Db.HaspFinalizeOrder(ref order));
            Assert.Equal(OK, Db.HaspGetOrders(new List<OrderStatusType> { OrderStatusType.FINALIZE }, ref _lib.Vendor));
            Assert.Equal(new[] { "a FINALIZE" }, _lib.Orders());
        }

        [Fact]
        public void FinalizeUpdateOrderWithUnfitKeys()
        {
            // An update order of an HASP HL-only product cannot go on HASP SL keys.
            IOrder order = _lib.Insert("update", OrderType.UPDATE, 0, 106);
            ulong hl = Keys.NewID(), sl = Keys.NewID(), sl2 = Keys.NewID();
            IKeyInfo info;
            foreach (ulong key in new[] { hl, sl, sl2 })
            {
                // hl is checked in with KeyType 2, sl and sl2 with KeyType 4.
                Assert.Equal(OK, Db.HASPUpdateKeyInfo(Keys.C2V(key, "KeyType=" + (key == hl ? 2 : 4)), false, out info));
            }
            // Keys are assigned to the order by identifier only, each wrapped in a new Key.
            Assert.Equal(OK, Db.HASPAddKeysToOrder(order.ID, new[] { hl, sl, sl2 }.Select(k => (IKey)new Key { KeyIdentifier = k }).ToList()));
            List<int> unfit;
            // Finalizing fails and lists sl and sl2 as unfit while hl passes; the order stays NEW.
            Assert.Equal(FdbReturnCode.FDB_SERVER_KEYS_NOT_MATCHING_ORDER, Db.HaspFinalizeOrder(ref order, out unfit));
            Assert.Equal(new[] { (int)sl, (int)sl2 }, unfit.ToArray());
            Assert.Equal(OrderStatusType.NEW, order.Status);
        }

        [Fact]
        public void ObsoleteOrder()
        {
            IOrder order = _lib.Finalized("a", 101);
            Assert.Equal(OK, Db.HaspObsoleteOrder(ref order));
            Assert.Equal(OrderStatusType.OBSOLETE, order.Status);
            Assert.Equal(OK, Db.HaspGetOrders(new List<OrderStatusType> { OrderStatusType.OBSOLETE }, ref _lib.Vendor));
            Assert.Equal(new[] { "a OBSOLETE" }, _lib.Orders());
            Assert.Equal(OK, Db.HaspUnObsoleteOrder(ref order));
            // Unobsoleting returns the order to NEW, not to the FINALIZE it had before.
            Assert.Equal(OrderStatusType.NEW, order.Status);
            Assert.Equal(OK, Db.HaspGetOrders(ref _lib.Vendor));
            Assert.Equal(new[] { "a NEW" }, _lib.Orders());
        }

        [Fact]
        public void OrderMistakes()
        {
            IOrder order = _lib.Insert("a", OrderType.BURN, 0), unknown = Db.HaspGetNewOrder(999999);
            Assert.Equal(FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST, Db.HaspObsoleteOrder(ref unknown));
            Assert.Equal(FdbReturnCode.FDB_ORDER_DOES_NOT_EXIST, Db.HaspUnObsoleteOrder(ref unknown));
            // An order that was never obsolete cannot be unobsoleted.
            Assert.Equal(FdbReturnCode.FDB_SERVER_WRONG_INPUT_PARAMETER, Db.HaspUnObsoleteOrder(ref order));
            Assert.Equal(FdbReturnCode.FDB_SERVER_COULD_NOT_FINALIZE_ORDER_NO_PRODUCTS, Db.HaspFinalizeOrder(ref order));
            // The order is already NEW, so there is nothing to unfinalize.
            Assert.Equal(FdbReturnCode.FDB_SERVER_ORDER_AT_INITIAL_STATE, Db.HaspUnFinalizeOrder(ref order));
            Assert.Equal(OrderStatusType.NEW, order.Status);
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, Db.HaspGetOrderData(ref unknown, _lib.Vendor));
            // Vendor ID 0 is refused as invalid input; the out list is discarded.
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, Db.HaspGetOrdersQueue(0, out _));
            // A fresh vendor object matches no stored vendor.
            IVendor unknownVendor = Db.HaspGetNewVendor();
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, Db.HaspGetOrdersQueue(ref unknownVendor));
            Assert.Equal(OK, Db.HaspObsoleteOrder(ref order));
            // An order already obsolete cannot be obsoleted again.
            Assert.Equal(FdbReturnCode.FDB_SERVER_WRONG_INPUT_PARAMETER, Db.HaspObsoleteOrder(ref order));
        }
    }
}
