/*
 * Tests customer handling of HaspSrmDB through a Library session on vendor 1. Every customer that
 * Insert creates gets a Reference starting with this test's Library.Reference, so server searches
 * through Paging and reads of the vendor's cached list through Cached keep this test's customers
 * apart from any others of vendor 1. HaspLoadCustomers fills that cache and a later load replaces
 * it, so tests load before they read the cache. Describe flattens a customer, items included, into
 * one string so a whole record compares in one assertion.
 */
using System.Collections.Generic;
using System.Linq;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;

namespace HaspBss.Tests
{
    public class LibraryCustomerTests
    {
        private const FdbReturnCode OK = FdbReturnCode.HASPSRMDB_OK;
        /// <summary>
        /// xUnit builds a new instance of the test class for every test, so each test gets its own
        /// Library, Db and Reference.
        /// </summary>
        private readonly Library _lib = new Library();

        private HaspSrmDB Db { get { return _lib.Db; } }

        private static string Describe(ICustomer c)
        {
            return string.Join(" ", new[] { c.Name, c.Status.ToString(), c.Phone, c.eMail, c.Address, c.ZipCode, c.Contact }
                .Concat(c.CustomerItems.Select(i => i.Name + "=" + ((CustomerItem)i).ItemValue)));
        }

        /// <summary>
        /// A new customer of vendor 1 with name=value items; its reference is this test's reference and its name.
        /// </summary>
        private ICustomer Insert(string name, params string[] items)
        {
            ICustomer customer = Db.HaspGetNewCustomer();
            customer.Name = name;
            customer.Phone = "555-0100";
            customer.eMail = name + "@example.com";
            // The name doubles as the suffix of the reference, e.g. Reference + "Alpha"; Cached
            // keeps customers by this prefix.
            customer.Reference = _lib.Reference + name;
            customer.Address = "1 Main St";
            customer.ZipCode = "10001";
            customer.Contact = "Pat";
            foreach (string item in items)
            {
                AddItem(ref customer, item);
            }
            // Items are added to the unsaved customer first, then one insert stores the customer
            // for the vendor and fills customer.ID, which the tests expect to be above 0.
            Assert.Equal(OK, Db.HaspInsertCustomer(ref customer, ref _lib.Vendor));
            return customer;
        }

        /// <summary>
        /// item must be "name=value": Split('=') puts the name at [0] and the value at [1], so
        /// "Seats=5" gives Seats and 5, "a=b=c" gives value b, and a string without '=' makes [1]
        /// throw IndexOutOfRangeException.
        /// </summary>
        private void AddItem(ref ICustomer customer, string item)
        {
            ICustomerItem customerItem = Db.HaspGetNewCustomerItem();
            customerItem.Name = item.Split('=')[0];
            ((CustomerItem)customerItem).ItemValue = item.Split('=')[1];
            // A stored customer refuses this call until HaspBeginUpdateCustomer puts it in edit
            // mode, but a customer not yet inserted accepts items.
            Assert.Equal(OK, Db.HaspAddCustomerItemToCustomer(customerItem, ref customer));
        }

        private PagingData Paging(uint pageSize = 0, uint startRow = 0)
        {
            // Searching "ExternalData" for this test's Reference is what limits the loads below to
            // its own customers, as the asserted lists show; the defaults of 0 return every match
            // in these tests.
            return new PagingData { SearchString = _lib.Reference, SearchFields = "ExternalData", PageSize = pageSize, StartRow = startRow };
        }

        private string[] Cached()
        {
            List<ICustomer> customers;
            Db.HaspGetVendorCustomers(1, out customers);
            // Each cached customer of this test is shown as name and status, e.g. "Beta OBSOLETE",
            // in cache order.
            return customers.Where(c => c.Reference.StartsWith(_lib.Reference)).Select(c => c.Name + " " + c.Status).ToArray();
        }

        [Fact]
        public void InsertCustomer()
        {
            ICustomer customer = Insert("Alpha", "Seats=5", "Region=EU"), read = Db.HaspGetNewCustomer();
            Assert.True(customer.ID > 0);
            Assert.Equal(1, customer.VendorID);
            Assert.Equal("Alpha NORMAL 555-0100 Alpha@example.com 1 Main St 10001 Pat Seats=5 Region=EU", Describe(customer));
            read.ID = customer.ID;
            Assert.Equal(OK, Db.HaspGetCustomerData(ref read));
            Assert.Equal(Describe(customer), Describe(read));
        }

        [Fact]
        public void LoadCustomers()
        {
            List<ICustomer> customers;
            // The fresh session has loaded nothing yet, which reads as FDB_NO_CUSTOMERS rather
            // than OK with an empty list.
            Assert.Equal(FdbReturnCode.FDB_NO_CUSTOMERS, Db.HaspGetVendorCustomers(1, out customers));
            ICustomer beta = Insert("Beta");
            Insert("Alpha");
            Insert("Gamma");
            Assert.Equal(OK, Db.HaspObsoleteCustomer(ref beta));
            // Loading by vendor ID alone keeps obsolete customers and insertion order: Beta,
            // Alpha, Gamma.
            Assert.Equal(OK, Db.HaspLoadCustomers(1));
            Assert.Equal(new[] { "Beta OBSOLETE", "Alpha NORMAL", "Gamma NORMAL" }, Cached());
            PagingData paging = Paging();
            // With true as third argument the load leaves out the obsolete Beta, and the cache now
            // holds only this result.
            Assert.Equal(OK, Db.HaspLoadCustomers(ref paging, 1, true));
            Assert.Equal(new[] { "Alpha NORMAL", "Gamma NORMAL" }, Cached());
            // Sorted by Name the rows are Alpha, Beta, Gamma; a page of 2 from StartRow 2 gives
            // Beta and Gamma, so rows count from 1, and TotalRows still reports all 3 matches.
            paging = Paging(2, 2);
            paging.OrderBy = "Name";
            Assert.Equal(OK, Db.HaspLoadCustomers(ref paging, 1));
            Assert.Equal(new[] { "Beta OBSOLETE", "Gamma NORMAL" }, Cached());
            Assert.Equal("3 2", paging.TotalRows + " " + paging.StartRow);
            // A page past the last row leaves no customers.
            paging = Paging(2, 9);
            Assert.Equal(OK, Db.HaspLoadCustomers(ref paging, 1));
            Assert.Equal(FdbReturnCode.FDB_NO_CUSTOMERS, Db.HaspGetVendorCustomers(1, out customers));
        }

        [Fact]
        public void GetVendorCustomers()
        {
            Insert("Alpha");
            Insert("Beta");
            PagingData paging = Paging();
            Assert.Equal(OK, Db.HaspLoadCustomers(ref paging, 1));
            List<ICustomer> customers;
            Assert.Equal(OK, Db.HaspGetVendorCustomers(1, out customers));
            Assert.Equal(new[] { "Alpha 1", "Beta 1" }, customers.Select(c => c.Name + " " + c.VendorID).ToArray());
            // Only vendor 1 was loaded; vendor 2 returns OK with an empty list, not the
            // FDB_NO_CUSTOMERS of an unloaded cache.
            Assert.Equal(OK, Db.HaspGetVendorCustomers(2, out customers));
            Assert.Empty(customers);
        }

        [Fact]
        public void FindCustomer()
        {
            Insert("Alpha");
            Insert("Alphabet");
            Insert("Beta");
            List<ICustomer> customers;
            // "ALPHA" finds both Alpha and Alphabet, so the name match ignores case and accepts a
            // prefix; the Reference argument keeps the search to this test's customers.
            Assert.Equal(OK, Db.HaspFindCustomer(1, "ALPHA", "", "", "", "", "", _lib.Reference, "", "", "", out customers));
            Assert.Equal(new[] { "Alpha 1", "Alphabet 1" }, customers.Select(c => c.Name + " " + c.VendorID).ToArray());
            // Nulls in place of the empty strings are accepted; "beta@" narrows the result to Beta
            // although all three share zip code 10001.
            Assert.Equal(OK, Db.HaspFindCustomer(1, null, null, null, null, "beta@", null, _lib.Reference, null, "10001", null, out customers));
            Assert.Equal(new[] { "Beta" }, customers.Select(c => c.Name).ToArray());
            // A search with no match returns OK and an empty list.
            Assert.Equal(OK, Db.HaspFindCustomer(1, "Gamma", "", "", "", "", "", _lib.Reference, "", "", "", out customers));
            Assert.Empty(customers);
        }

        [Fact]
        public void UpdateCustomerItems()
        {
            ICustomer customer = Insert("Alpha", "Seats=5", "Region=EU");
            // Item changes on a stored customer need edit mode, started here.
            Assert.Equal(OK, Db.HaspBeginUpdateCustomer(ref customer));
            // Every item is deleted but the ones given again.
            ICustomerItem seats = customer.CustomerItems.Single(i => i.Name == "Seats");
            // Seats is given again and kept; Region is not, so the update drops it.
            Assert.Equal(OK, Db.HaspAddCustomerItemToCustomer(seats, ref customer));
            AddItem(ref customer, "Tier=Gold");
            customer.Phone = "555-0199";
            Assert.Equal(OK, Db.HaspUpdateCustomer(ref customer));
            string updated = "Alpha NORMAL 555-0199 Alpha@example.com 1 Main St 10001 Pat Seats=5 Tier=Gold";
            Assert.Equal(updated, Describe(customer));
            // Reading back shows the server stored the same record the update returned.
            Assert.Equal(OK, Db.HaspGetCustomerData(ref customer));
            Assert.Equal(updated, Describe(customer));
        }

        [Fact]
        public void BeginAndEndUpdateCustomer()
        {
            ICustomer customer = Insert("Alpha", "Seats=5");
            // Before HaspBeginUpdateCustomer item changes are refused.
            Assert.Equal(FdbReturnCode.FDB_CUSTOMER_NOT_IN_EDIT_MODE, Db.HaspAddCustomerItemToCustomer(Db.HaspGetNewCustomerItem(), ref customer));
            Assert.Equal(OK, Db.HaspBeginUpdateCustomer(ref customer));
            // A second begin on a customer already in edit is refused rather than nested.
            Assert.Equal(FdbReturnCode.FDB_CUSTOMER_LOCKED_IN_EDIT, Db.HaspBeginUpdateCustomer(ref customer));
            Assert.Equal(OK, Db.HaspEndUpdateCustomer(ref customer));
            // Ending twice is refused, since the first end left edit mode.
            Assert.Equal(FdbReturnCode.FDB_CUSTOMER_NOT_IN_EDIT_MODE, Db.HaspEndUpdateCustomer(ref customer));
            // Ended, the item's delete is not sent.
            Assert.Equal(OK, Db.HaspUpdateCustomer(ref customer));
            Assert.Equal(OK, Db.HaspGetCustomerData(ref customer));
            Assert.Equal("Alpha NORMAL 555-0100 Alpha@example.com 1 Main St 10001 Pat Seats=5", Describe(customer));
        }

        [Fact]
        public void ObsoleteCustomer()
        {
            ICustomer customer = Insert("Alpha");
            // The status changes on the passed object as well as on the server.
            Assert.Equal(OK, Db.HaspObsoleteCustomer(ref customer));
            Assert.Equal(CustomerStatusType.OBSOLETE, customer.Status);
            PagingData paging = Paging();
            Assert.Equal(OK, Db.HaspLoadCustomers(ref paging, 1));
            Assert.Equal(new[] { "Alpha OBSOLETE" }, Cached());
            Assert.Equal(OK, Db.HaspUnobsoleteCustomer(ref customer));
            Assert.Equal(CustomerStatusType.NORMAL, customer.Status);
            Assert.Equal(OK, Db.HaspLoadCustomers(ref paging, 1));
            Assert.Equal(new[] { "Alpha NORMAL" }, Cached());
        }

        [Fact]
        public void DeleteCustomer()
        {
            // Only the ID is kept, to delete through the int overload below.
            int beta = Insert("Beta").ID;
            Insert("Alpha");
            Insert("Gamma");
            PagingData paging = Paging();
            Assert.Equal(OK, Db.HaspLoadCustomers(ref paging, 1));
            List<ICustomer> customers;
            Db.HaspGetVendorCustomers(1, out customers);
            // Deleting the cached Alpha object also removes it from the cached list, so Cached
            // shows the change without a reload.
            Assert.Equal(OK, Db.HaspDeleteCustomer(customers.Single(c => c.Name == "Alpha")));
            Assert.Equal(new[] { "Beta NORMAL", "Gamma NORMAL" }, Cached());
            Assert.Equal(OK, Db.HaspDeleteCustomer(beta));
            // After deleting by ID the test reloads before it checks the cache.
            Assert.Equal(OK, Db.HaspLoadCustomers(ref paging, 1));
            Assert.Equal(new[] { "Gamma NORMAL" }, Cached());
        }

        [Fact]
        public void RemoveCustomerFromOrder()
        {
            ICustomer customer = Insert("Alpha");
            // The order has no products; Insert stores it as it is.
            IOrder order = _lib.NewOrder("for Alpha", OrderType.BURN, 0);
            order.CustomerID = customer.ID;
            _lib.Insert(order);
            // A customer with orders is not deleted.
            Assert.Equal(FdbReturnCode.FDB_SERVER_CUSTOMER_ALLREADY_HAVE_ORDERS, Db.HaspDeleteCustomer(customer));
            Assert.Equal(OK, Db.HaspRemoveCustormerFromOrder(order.ID));
            // Orders are reloaded so the customer name comes from the server.
            PagingData paging = _lib.Paging();
            Assert.Equal(OK, Db.HaspGetOrders(ref _lib.Vendor, ref paging));
            List<IOrder> orders;
            _lib.Vendor.GetOrders(out orders);
            // With the customer removed, the order's customer name reads as empty.
            Assert.Equal("", orders.Single().CustomerName);
            Assert.Equal(OK, Db.HaspDeleteCustomer(customer));
        }

        [Fact]
        public void CustomerMistakes()
        {
            // A customer object whose ID no stored customer has.
            ICustomer unknown = Db.HaspGetNewCustomer(999999);
            List<ICustomer> customers;
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, Db.HaspDeleteCustomer(unknown));
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, Db.HaspDeleteCustomer(999999));
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, Db.HaspObsoleteCustomer(ref unknown));
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, Db.HaspUnobsoleteCustomer(ref unknown));
            // A failed unobsolete leaves the object's status NORMAL.
            Assert.Equal(CustomerStatusType.NORMAL, unknown.Status);
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, Db.HaspFindCustomer(99, "", "", "", "", "", "", "", "", "", "", out customers));
            // Unknown vendor 99 is reported as not in the database, but vendor 0 is refused as
            // invalid input instead.
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, Db.HaspFindCustomer(0, "", "", "", "", "", "", "", "", "", "", out customers));
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, Db.HaspRemoveCustormerFromOrder(999999));
            Assert.Equal(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB, Db.HaspLoadCustomers(99));
        }
    }
}
