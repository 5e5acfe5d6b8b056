/*
 * Tests the product queries of the HaspBss service against the seeded database. Each test logs in
 * through Srm.LogIn and checks the returned status before reading the out value. Describe flattens
 * a product into one space-separated line, so whole lists, including their order, can be compared
 * at once. The last test covers rejected inputs and what the out values hold after them.
 */
using System.Linq;
using Aladdin.HaspBss;
using Xunit;

namespace HaspBss.Tests
{
    public class ProductTests
    {
        /// <summary>
        /// Joins seven properties in a fixed order: ID, name, reference, status, lock type, product
        /// type and base product ID. A base product reports its own ID as base, as in "101 ... BASE
        /// 101", while a modification reports the product it builds on.
        /// </summary>
        private static string Describe(Product p)
        {
            return p.ID + " " + p.Name + " " + p.Reference + " " + p.Status + " " + p.LockType + " " + p.Type + " " + p.BaseProductID;
        }

        [Fact]
        public void GetProducts()
        {
            Product[] products;
            Aladdin.HaspBss.HaspBss service = Srm.LogIn();
            // Provisional, obsolete and featureless products are not for sale.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, service.GetProducts(1, null, out products));
            // The expected list is in ID order, 101, 102, 106; 103 and 107 appear only in the
            // provisional list of the next test.
            Assert.Equal(new[] {
                "101 Office Suite OFFICE READY HASP_HL_OR_HASP_SL BASE 101",
                "102 Office Suite Upgrade OFFICE-UPG READY HASP_HL_OR_HASP_SL MODIFICATION 101",
                "106 HL Toolkit TOOLKIT READY HASP_HL_ONLY BASE 106" }, products.Select(Describe).ToArray());

            Assert.Equal(HaspBssStatus.HASP_BA_OK, service.GetProducts(1, "OFFICE-UPG", out products));
            Assert.Equal(new[] { 102 }, products.Select(p => p.ID).ToArray());
        }

        [Fact]
        public void GetProvisionalProducts()
        {
            Product[] products;
            // Provisional products come from their own call; both expected ones lock to HASP SL
            // only and name themselves as base.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, Srm.LogIn().GetProvisionalProducts(1, null, out products));
            Assert.Equal(new[] {
                "103 Office Trial OFFICE-TRIAL READY HASP_SL_ONLY PROVISIONAL 103",
                "107 Charts Preview CHARTS-PRE READY HASP_SL_ONLY PROVISIONAL 107" }, products.Select(Describe).ToArray());
        }

        [Fact]
        public void GetProductByID()
        {
            Product product;
            Assert.Equal(HaspBssStatus.HASP_BA_OK, Srm.LogIn().GetProductByID(102, out product));
            Assert.Equal("102 Office Suite Upgrade OFFICE-UPG READY HASP_HL_OR_HASP_SL MODIFICATION 101", Describe(product));
        }

        [Fact]
        public void GetProductByName()
        {
            Product product;
            // The name lookup also takes batch 1 and base product 101, and the error test shows
            // that the same name in batch 2 is not found.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, Srm.LogIn().GetProductByName("Office Suite Upgrade", 1, 101, out product));
            Assert.Equal("102 Office Suite Upgrade OFFICE-UPG READY HASP_HL_OR_HASP_SL MODIFICATION 101", Describe(product));
        }

        [Fact]
        public void GetProductDataByID()
        {
            ProductData data;
            // ProductData carries the product's properties, its features and two secure memory
            // lists, read-write and read-only.
            Assert.Equal(HaspBssStatus.HASP_BA_OK, Srm.LogIn().GetProductDataByID(101, out data));
            Assert.Equal("101 Office Suite OFFICE READY HASP_HL_OR_HASP_SL BASE 101", Describe(data.ProductProperties));
            // Each feature is followed by its license fields. A perpetual license has an empty
            // value, which leaves two spaces in its line, and only the days license here carries a
            // concurrency type with a count.
            Assert.Equal(new[] { "1 Editor False PERPETUAL  NONE ", "2 Spell Checker True EXECUTIONS 100 NONE ", "3 Charts True DAYS 30 STATION 5" },
                data.Features.Select(f => f.ID + " " + f.Name + " " + f.IsExcludable + " " + f.License.Type + " " + f.License.Value + " "
                    + f.License.ConcurrencyType + " " + f.License.ConcurrencyCount).ToArray());
            // Read-write entries carry offset and size. The free-memory entry has empty data,
            // which leaves two spaces between its size and flag.
            Assert.Equal(new[] { "31 Serial 0 8 U04tMDAwMDE= False", "32 Customer data 16 32  True" },
                data.SecureMemoryRW.Select(m => m.ID + " " + m.Name + " " + m.Offset + " " + m.Size + " " + m.Data + " " + m.IsFreeMemory).ToArray());
            // Read-only entries are compared only by ID, name and data.
            Assert.Equal(new[] { "33 Edition UFJPMQ==" }, data.SecureMemoryRO.Select(m => m.ID + " " + m.Name + " " + m.Data).ToArray());
        }

        [Fact]
        public void ProductMistakes()
        {
            Product product;
            Product[] products;
            ProductData data;
            Aladdin.HaspBss.HaspBss service = Srm.LogIn();
            // Batch 0 is rejected as an invalid batch ID, and so is the unknown batch 99 in the
            // provisional call.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_BATCH_ID, service.GetProducts(0, null, out products));
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_BATCH_ID, service.GetProvisionalProducts(99, null, out products));
            // After the failure the out array is empty rather than null.
            Assert.Empty(products);
            Assert.Equal(HaspBssStatus.HASP_BA_PRODUCT_DOES_NOT_EXIST, service.GetProductByID(999, out product));
            // ID 0 is reported as invalid input, not as a missing product like 999.
            Assert.Equal(HaspBssStatus.HASP_BA_INVALID_INPUT, service.GetProductByID(0, out product));
            // The name exists in batch 1, yet the lookup in batch 2 fails with
            // parameter-not-in-database rather than product-does-not-exist.
            Assert.Equal(HaspBssStatus.HASP_BA_SERVER_PARAMETER_DOES_NOT_EXIST_IN_DB, service.GetProductByName("Office Suite Upgrade", 2, 101, out product));
            Assert.Equal(HaspBssStatus.HASP_BA_PRODUCT_DOES_NOT_EXIST, service.GetProductDataByID(999, out data));
            // On failure the out ProductData still comes back, with Features null.
            Assert.Null(data.Features);
        }
    }
}
