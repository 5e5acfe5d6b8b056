/*
 * Tests the customer calls of the web-service proxy that Srm.LogIn returns: insert, list by
 * reference, read by ID or by order, update, mark obsolete, restore, and attach to or detach from
 * an order. Each test instance makes its own random reference prefix, and every customer and order
 * it inserts carries that prefix, so listing by reference finds only that test's rows. Insert and
 * InsertOrder assert success and return the object the service filled in through ref, and the
 * tests compare that object with later reads. The last test checks the status codes for unknown
 * IDs and for an ID of zero.
 */
using System;
using System.Linq;
using Aladdin.HaspBss;
using Xunit;

namespace HaspBss.Tests
{
    public class CustomerTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test logs in separately and gets its
        /// own reference below.
        /// </summary>
        private readonly Aladdin.HaspBss.HaspBss _service = Srm.LogIn();
        /// <summary>
        /// Thirty-two hex digits with no dashes. Customers append their name to it, and
        /// GetCustomers shows that this prefix matches all of a test's customers while prefix plus
        /// name matches one.
        /// </summary>
        private readonly string _reference = Guid.NewGuid().ToString("N");

        /// <summary>
        /// Joins the fields into one space-separated string so a single assertion compares them
        /// all; Status comes first and prints as its enum name, such as ACTIVE.
        /// </summary>
        private static string Describe(Customer c)
        {
            return string.Join(" ", c.Status, c.Name, c.Phone, c.Fax, c.EMail, c.Reference, c.Address, c.ZipCode, c.Contact);
        }

        /// <summary>
        /// The reference is the prefix plus the name, for example prefix + "Alpha", which keeps
        /// references distinct within one test. The customer goes by ref so the ID and status the
        /// service assigns come back in it.
        /// </summary>
        private Customer Insert(string name)
        {
            Customer customer = new Customer { Name = name, Phone = "555-0100", Fax = "555-0101", EMail = name + "@example.com",
                Reference = _reference + name, Address = "1 Main St", ZipCode = "10001", Contact = "Pat" };
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.InsertCustomer(1, ref customer));
            return customer;
        }

        /// <summary>
        /// The order's reference is the bare prefix, so in a test that inserts one order,
        /// GetAllOrders with that prefix finds exactly that order.
        /// </summary>
        private Order InsertOrder()
        {
            Order order = new Order { Description = "for a customer", Reference = _reference, Type = OrderType.HASP_HL, NumberOfKeys = 1 };
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.InsertOrder(1, ref order));
            return order;
        }

        [Fact]
        public void InsertCustomer()
        {
            Customer customer = Insert("Alpha");
            // The service fills in the ID through ref. Status reads ACTIVE although Insert never
            // sets it.
            Assert.True(customer.ID > 0);
            Assert.Equal("ACTIVE Alpha 555-0100 555-0101 Alpha@example.com " + _reference + "Alpha 1 Main St 10001 Pat", Describe(customer));
        }

        [Fact]
        public void GetCustomers()
        {
            int[] ids = { Insert("Alpha").ID, Insert("Beta").ID };
            // Gamma is not kept; it only adds a third match to the prefix query.
            Insert("Gamma");
            Customer[] customers;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetCustomers(1, _reference, out customers));
            Assert.Equal(3, customers.Length);
            // Prefix plus Beta matches one reference only, so the result is the single line "ID
            // Beta".
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetCustomers(1, _reference + "Beta", out customers));
            Assert.Equal(new[] { ids[1] + " Beta" }, customers.Select(c => c.ID + " " + c.Name).ToArray());
        }

        [Fact]
        public void GetCustomerByID()
        {
            Customer inserted = Insert("Alpha"), customer;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetCustomerByID(inserted.ID, out customer));
            Assert.Equal(inserted.ID, customer.ID);
            Assert.Equal(Describe(inserted), Describe(customer));
        }

        [Fact]
        public void UpdateCustomer()
        {
            Customer customer = Insert("Alpha"), read;
            // Only Name and Phone change, and the reread checks those two along with status.
            customer.Name = "Alpha Ltd";
            customer.Phone = "555-0199";
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.UpdateCustomer(ref customer));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetCustomerByID(customer.ID, out read));
            Assert.Equal("ACTIVE Alpha Ltd 555-0199", string.Join(" ", read.Status, read.Name, read.Phone));
        }

        [Fact]
        public void ObsoleteCustomer()
        {
            Customer customer;
            // The changed record comes back through out, so no separate read is needed.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ObsoleteCustomer(Insert("Alpha").ID, out customer));
            Assert.Equal("OBSOLETE Alpha", customer.Status + " " + customer.Name);
        }

        [Fact]
        public void RestoreCustomer()
        {
            Customer customer = Insert("Alpha");
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.ObsoleteCustomer(customer.ID, out customer));
            // customer is overwritten by each out call, but its ID is still the inserted one,
            // which this call relies on.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.RestoreCustomer(customer.ID, out customer));
            Assert.Equal("ACTIVE Alpha", customer.Status + " " + customer.Name);
        }

        [Fact]
        public void AddCustomerToOrder()
        {
            Customer customer = Insert("Alpha");
            Order order = InsertOrder();
            Order[] orders;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.AddCustomerToOrder(order.ID, customer.ID));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetAllOrders(1, _reference, out orders));
            // Single throws if more than one order carries the reference, which is why this test
            // inserts just one.
            Assert.Equal(customer.ID, orders.Single().CustomerID);

            // Customer 0 takes the customer off the order again.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.AddCustomerToOrder(order.ID, 0));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetAllOrders(1, _reference, out orders));
            Assert.Equal(0, orders.Single().CustomerID);
        }

        [Fact]
        public void GetCustomerByOrderID()
        {
            Customer customer = Insert("Alpha"), read;
            // Here CustomerID is set when the order is inserted, not through AddCustomerToOrder.
            Order order = new Order { Description = "with a customer", Reference = _reference, Type = OrderType.HASP_HL, NumberOfKeys = 1, CustomerID = customer.ID };
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.InsertOrder(1, ref order));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetCustomerByOrderID(order.ID, out read));
            Assert.Equal(customer.ID + " " + Describe(customer), read.ID + " " + Describe(read));
        }

        [Fact]
        public void CustomerMistakes()
        {
            // Every call below uses 999999 as an ID the test expects the service not to know. The
            // order is otherwise valid, so only its customer is missing.
            Customer customer, nobody = new Customer { ID = 999999, Name = "Nobody" };
            Order order = new Order { Description = "unknown customer", Reference = _reference, Type = OrderType.HASP_HL, NumberOfKeys = 1, CustomerID = 999999 };
            Assert.Equal(HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST, _service.InsertOrder(1, ref order));
            Assert.Equal(HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST, _service.GetCustomerByID(999999, out customer));
            Assert.Equal(HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST, _service.UpdateCustomer(ref nobody));
            Assert.Equal(HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST, _service.ObsoleteCustomer(999999, out customer));
            Assert.Equal(HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST, _service.RestoreCustomer(999999, out customer));
            // The order here is real, so only the customer is unknown.
            Assert.Equal(HaspBssStatus.HASP_BA_CUSTOMER_DOES_NOT_EXIST, _service.AddCustomerToOrder(InsertOrder().ID, 999999));
            Assert.Equal(HaspBssStatus.HASP_BA_ORDER_DOES_NOT_EXIST, _service.GetCustomerByOrderID(999999, out customer));
            // An ID of zero is reported as invalid input, not as a missing customer.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, _service.GetCustomerByID(0, out customer));
        }
    }
}
