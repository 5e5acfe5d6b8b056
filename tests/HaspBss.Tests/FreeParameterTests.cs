/*
 * Runs free-parameter and free-memory-segment calls against a live order. Each test gets its own
 * logged-in service and a new one-key order holding products 101 and 106, because xUnit builds a
 * fresh class instance for every test. Parameters and Segments flatten what the server returns
 * into space-joined lines, so one string comparison covers every field. Segment builds a segment
 * with the same ID, offset and size as the one the order exposes. Successful set calls are checked
 * by reading back, and refused calls are checked to leave the stored segment unchanged.
 */
using System;
using System.Linq;
using Aladdin.HaspBss;
using Xunit;

namespace HaspBss.Tests
{
    public class FreeParameterTests
    {
        private readonly Aladdin.HaspBss.HaspBss _service = Srm.LogIn();
        private readonly int _orderID;

        public FreeParameterTests()
        {
            // A new GUID gives each order its own Reference, so orders from separate tests do not
            // share one.
            Order order = new Order { Description = "free terms", Reference = Guid.NewGuid().ToString("N"), Type = OrderType.HASP_HL, NumberOfKeys = 1 };
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.InsertOrder(1, ref order));
            // The expected parameter and segment lines in the tests below come from these two
            // products.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.AddProductsToOrder(order.ID, 1, new[] { new Product { ID = 101 }, new Product { ID = 106 } }));
            _orderID = order.ID;
        }

        private string[] Parameters()
        {
            FreeParameter[] parameters;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetOrderFreeParameters(_orderID, out parameters));
            // Empty fields still add a separator, so an unset Value shows as two spaces and a null
            // License as a trailing space. A license prints as Type=Value.
            return parameters.Select(p => string.Join(" ", p.ProductID, p.FeatureID, p.FeatureName, p.Type, p.Value, p.Status, p.LockType,
                p.License == null ? "" : p.License.Type + "=" + p.License.Value)).ToArray();
        }

        private string[] Segments()
        {
            FreeMemorySegment[] segments;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.GetOrderFreeMemorySegments(_orderID, out segments));
            // Sub-segments print as offset/size/data, joined by commas. With none, the line ends
            // in a space after the segment name.
            return segments.Select(s => string.Join(" ", s.ID, s.Type, s.Offset, s.Size, s.Name,
                string.Join(",", s.SubSegments.Select(x => x.Offset + "/" + x.Size + "/" + x.Data)))).ToArray();
        }

        private static FreeMemorySegment Segment(params FreeMemorySubSegment[] subSegments)
        {
            // The segment covers offsets 16 up to 16 + 32 = 48. Sub-segment offsets are absolute
            // within that range, since offset 40 with size 2 is accepted.
            return new FreeMemorySegment { ID = 32, Offset = 16, Size = 32, SubSegments = subSegments };
        }

        [Fact]
        public void GetOrderFreeParameters()
        {
            // A new order lists product 101's feature 2 once and its feature 3 twice, one line per
            // term type. Product 106's feature 4 appears as a license parameter bound to
            // HASP_HL_ONLY with a NONE license. All four start EMPTY.
            Assert.Equal(new[] {
                "101 2 Spell Checker EXECUTIONS  EMPTY HASP_HL_OR_HASP_SL ",
                "101 3 Charts DAYS  EMPTY HASP_HL_OR_HASP_SL ",
                "101 3 Charts CONCURRENT_INSTANCES  EMPTY HASP_HL_OR_HASP_SL ",
                "106 4 Toolkit LICENSE_PROPERTIES  EMPTY HASP_HL_ONLY NONE=" }, Parameters());
        }

        [Fact]
        public void SetOrderFreeParameters()
        {
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.SetOrderFreeParameters(_orderID, new[] {
                new FreeParameter { ProductID = 101, FeatureID = 2, Type = FreeParameterType.EXECUTIONS, Value = "10" },
                new FreeParameter { ProductID = 101, FeatureID = 3, Type = FreeParameterType.DAYS, Value = "45" },
                new FreeParameter { ProductID = 101, FeatureID = 3, Type = FreeParameterType.CONCURRENT_INSTANCES, Value = "Unlimited", LockType = ProductLockType.HASP_HL_OR_HASP_SL },
                new FreeParameter { ProductID = 106, FeatureID = 4, Type = FreeParameterType.LICENSE_PROPERTIES, LockType = ProductLockType.HASP_HL_ONLY,
                    License = new LicenseProperties { Type = LicenseType.DATE, Value = "2030-06-30", ConcurrencyCount = "" } } }));
            // Every status turns from EMPTY to FILLED. The license parameter keeps an empty Value
            // and shows its license type and value after the =.
            Assert.Equal(new[] {
                "101 2 Spell Checker EXECUTIONS 10 FILLED HASP_HL_OR_HASP_SL ",
                "101 3 Charts DAYS 45 FILLED HASP_HL_OR_HASP_SL ",
                "101 3 Charts CONCURRENT_INSTANCES Unlimited FILLED HASP_HL_OR_HASP_SL ",
                "106 4 Toolkit LICENSE_PROPERTIES  FILLED HASP_HL_ONLY DATE=2030-06-30" }, Parameters());
        }

        [Fact]
        public void GetOrderFreeMemorySegments()
        {
            // Before any set call the segment has no sub-segments, hence the trailing space.
            Assert.Equal(new[] { "32 READ_WRITE 16 32 Customer data " }, Segments());
        }

        [Fact]
        public void SetOrderFreeMemorySegments()
        {
            // "QUJD" is four base64 characters without padding, so 3 bytes, and "SGVsbG8h" decodes
            // to 6 bytes, matching the sizes given.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.SetOrderFreeMemorySegments(_orderID, new[] { Segment(
                new FreeMemorySubSegment { Offset = 16, Size = 3, Data = "QUJD" }, new FreeMemorySubSegment { Offset = 20, Size = 6, Data = "SGVsbG8h" }) }));
            Assert.Equal(new[] { "32 READ_WRITE 16 32 Customer data 16/3/QUJD,20/6/SGVsbG8h" }, Segments());
            // Setting a segment again replaces its sub-segments.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, _service.SetOrderFreeMemorySegments(_orderID, new[] { Segment(
                new FreeMemorySubSegment { Offset = 40, Size = 2, Data = "QUI=" }) }));
            // "QUI=" decodes to 2 bytes, matching Size = 2.
            Assert.Equal(new[] { "32 READ_WRITE 16 32 Customer data 40/2/QUI=" }, Segments());
        }

        [Fact]
        public void FreeValueMistakes()
        {
            // The server turns down 5000 as a concurrent-instances value for this feature.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_FREE_PARAMETER_VALUE, _service.SetOrderFreeParameters(_orderID, new[] {
                new FreeParameter { ProductID = 101, FeatureID = 3, Type = FreeParameterType.CONCURRENT_INSTANCES, Value = "5000", LockType = ProductLockType.HASP_HL_ONLY } }));
            // The same 5000 is refused as a license concurrency count, with a status of its own.
            Assert.Equal(HaspBssStatus.HASP_BA_DEFINED_LICENSE_CONTAINS_INVALID_CONCURRENCY_COUNT, _service.SetOrderFreeParameters(_orderID, new[] {
                new FreeParameter { ProductID = 106, FeatureID = 4, Type = FreeParameterType.LICENSE_PROPERTIES, LockType = ProductLockType.HASP_HL_ONLY,
                    License = new LicenseProperties { Type = LicenseType.PERPETUAL, IsConcurrencyEnabled = true,
                        ConcurrencyType = ConcurrencyInstanceType.STATION, ConcurrencyCount = "5000" } } }));
            // The Value names a calendar day that does not exist, and the call is refused.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_FREE_PARAMETER_VALUE, _service.SetOrderFreeParameters(_orderID, new[] {
                new FreeParameter { ProductID = 101, FeatureID = 2, Type = FreeParameterType.DATE, Value = "2030-02-30" } }));
            // A LICENSE_PROPERTIES parameter sent without a License object.
            Assert.Equal(HaspBssStatus.HASP_BA_DEFINED_LICENSE_PARAMETERS_MISSING, _service.SetOrderFreeParameters(_orderID, new[] {
                new FreeParameter { ProductID = 106, FeatureID = 4, Type = FreeParameterType.LICENSE_PROPERTIES } }));

            // The sub-segment would end at 40 + 9 = 49, past the segment's end at 48.
            Assert.Equal(HaspBssStatus.HASP_BA_FREE_MEMORY_SUBSEGMENT_OUT_OF_SEGMENT_BOUNDARIES, _service.SetOrderFreeMemorySegments(_orderID, new[] { Segment(
                new FreeMemorySubSegment { Offset = 40, Size = 9, Data = "AAAAAAAAAAAA" }) }));
            // "QUJD" decodes to 3 bytes, not the 2 declared.
            Assert.Equal(HaspBssStatus.HASP_BA_FREE_MEMORY_SUBSEGMENT_DATA_SIZE_ISNT_EQUAL_TO_SIZE, _service.SetOrderFreeMemorySegments(_orderID, new[] { Segment(
                new FreeMemorySubSegment { Offset = 16, Size = 2, Data = "QUJD" }) }));
            // Data that is not base64 gets its own status.
            Assert.Equal(HaspBssStatus.HASP_BA_FREE_MEMORY_SUBSEGMENT_DATA_ISNT_CORRECT, _service.SetOrderFreeMemorySegments(_orderID, new[] { Segment(
                new FreeMemorySubSegment { Offset = 16, Size = 2, Data = "not base64" }) }));
            // A segment sent with no sub-segments is refused.
            Assert.Equal(HaspBssStatus.HASP_BA_FREE_MEMORY_NO_SUBSEGMENTS_DEFINED, _service.SetOrderFreeMemorySegments(_orderID, new[] { Segment() }));
            // A segment the order's products do not leave free is refused by the server.
            Assert.Equal(HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB, _service.SetOrderFreeMemorySegments(_orderID, new[] {
                new FreeMemorySegment { ID = 31, Offset = 0, Size = 8, SubSegments = new[] { new FreeMemorySubSegment { Offset = 0, Size = 3, Data = "QUJD" } } } }));
            // None of the refused segment calls above changed what is stored.
            Assert.Equal(new[] { "32 READ_WRITE 16 32 Customer data " }, Segments());
        }
    }
}
