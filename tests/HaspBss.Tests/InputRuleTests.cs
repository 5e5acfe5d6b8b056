/*
 * Checks the service's local input rules and how ErrorTranslator.TranslateFdbError maps
 * factory-database codes onto HaspBssStatus. The HaspBssService alias is needed because inside
 * namespace HaspBss.Tests the bare name HaspBss resolves to the namespace, not the service class.
 * The FdbReturnCode alias brings in that one type alone.
 */
using Aladdin.HaspBss;
using FdbReturnCode = Aladdin.VendorCenter.FactoryDB.FdbReturnCode;
using Xunit;
using HaspBssService = Aladdin.HaspBss.HaspBss;

namespace HaspBss.Tests
{
    /// <summary>
    /// The checks that turn a call away before any server is reached.
    /// </summary>
    public class InputRuleTests
    {
        [Fact]
        public void RejectedBeforeTheServer()
        {
            // Initialize is never called, so no login exists, which is what GetBatches reports at
            // the end.
            HaspBssService service = new HaspBssService();

            // An order with zero keys and a product-keys order with zero activations are each
            // refused, with different statuses.
            Order order = new Order { Type = OrderType.HASP_HL, NumberOfKeys = 0 };
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_AMOUNT_OF_KEYS, service.InsertOrder(1, ref order));
            order = new Order { Type = OrderType.PRODUCT_KEYS, MaxActivations = 0 };
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_MAX_ACTIVATIONS, service.InsertOrder(1, ref order));

            // An empty name with a null e-mail is refused as invalid input.
            Customer customer = new Customer { Name = "", EMail = null };
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, service.InsertCustomer(1, ref customer));

            // A colon in the server name and a port that is not numeric are each refused with
            // their own status.
            Assert.Equal(HaspBssStatus.HASP_BA_INVOKER_INET_ERROR_INVALID_SERVER_NAME, service.Initialize("u", "p", "host:1", "80"));
            Assert.Equal(HaspBssStatus.HASP_BA_INVOKER_INET_ERROR_INVALID_PORT, service.Initialize("u", "p", "localhost", "port"));

            Batch[] batches;
            Assert.Equal(HaspBssStatus.HASP_BA_LOCAL_LOGIN_DOESNT_EXIST, service.GetBatches(out batches));
        }

        [Fact]
        public void FactoryDbResultsTranslated()
        {
            Assert.Equal(HaspBssStatus.HASP_BA_OK, ErrorTranslator.TranslateFdbError(FdbReturnCode.FDB_SUCCESS));
            Assert.Equal(HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB,
                ErrorTranslator.TranslateFdbError(FdbReturnCode.FDB_SERVER_PARAMETER_DONT_EXIST_IN_DB));
            Assert.Equal(HaspBssStatus.HASP_BA_SERVER_ORDER_ALREADY_DISTRIBUTED_CANT_DELETE,
                ErrorTranslator.TranslateFdbError(FdbReturnCode.FDB_SERVER_ORDER_ALLREADY_DISTRIBUTED_CANT_DELETE));
            Assert.Equal(HaspBssStatus.HASP_BA_INVOKER_LOGIN_FAILED, ErrorTranslator.TranslateFdbError(FdbReturnCode.FDB_INVOKER_LOGIN_FAILED));
            // A session time-out maps to HASP_BA_INVALID_INPUT.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, ErrorTranslator.TranslateFdbError(FdbReturnCode.FDB_SERVER_SESSION_TIME_RUN_OUT));
        }
    }
}
