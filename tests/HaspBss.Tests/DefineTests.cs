/*
 * Tests feature and product definition through the HaspSrmDB database layer for vendor 2, and
 * checks that a defined product can then be listed, ordered and produced through the web service.
 * The constructor picks vendor 2 from HaspGetVendors. Tests pass a local copy of that vendor by
 * ref to the HaspGet* calls and then read the lists from _vendor itself, so they rely on the call
 * filling that same object. Every name a test creates gets a random mark appended. The Features
 * and Products helpers keep only names that end in it and strip it, which keeps results stable on
 * a shared database. Product edits follow HaspBeginUpdateProduct, then adds, then
 * HaspUpdateProduct or HaspEndUpdateProduct.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;
using Bss = Aladdin.HaspBss;

namespace HaspBss.Tests
{
    /// <summary>
    /// Features and products defined through HaspSrmDB as the seed's "admin", for the seed's vendor 2
    /// (Acme Software): what a test makes is named with its own mark.
    /// </summary>
    public class DefineTests
    {
        /// <summary>
        /// Short alias for the success code so the many assertions stay readable.
        /// </summary>
        private const FdbReturnCode OK = FdbReturnCode.HASPSRMDB_OK;

        private readonly HaspSrmDB _db = Srm.Db();
        /// <summary>
        /// Set once by the constructor and shared by every helper; loaded features and products are
        /// read from this object.
        /// </summary>
        private readonly IVendor _vendor;
        /// <summary>
        /// A leading space plus 32 hex digits. Short removes it, so "Editor" + mark prints as
        /// "Editor".
        /// </summary>
        private readonly string _mark = " " + Guid.NewGuid().ToString("N");

        public DefineTests()
        {
            List<IVendor> vendors;
            Assert.Equal(OK, _db.HaspGetVendors(out vendors));
            // Single throws if vendor 2 is missing or listed twice.
            _vendor = vendors.Single(v => v.VendorID == 2);
        }

        /// <summary>
        /// Removes the mark wherever it occurs, including from ProductScopeName, which takes the
        /// base product's name.
        /// </summary>
        private string Short(string name)
        {
            return name.Replace(_mark, "");
        }

        private IFeature NewFeature(string name)
        {
            uint identifier;
            // The return code is ignored and only the suggested identifier is used.
            // ValidateFeatureIdentifier shows that the call hands back the requested value when it
            // is free, or a later free one when it is taken, so asking from 100 keeps new features
            // clear of the vendor's 10 and 11.
            _db.HASPValidateFeatureIdentifier(100, 2, out identifier);
            IFeature feature = _db.HaspGetNewFeature();
            feature.Name = name + _mark;
            feature.Description = "Does " + name;
            feature.Identifier = identifier;
            IVendor vendor = _vendor;
            // The insert fills ID and VendorID into the feature through ref, which InsertFeature
            // checks.
            Assert.Equal(OK, _db.HaspInsertFeature(ref feature, ref vendor));
            return feature;
        }

        /// <summary>
        /// The vendor's features this test made (after reloading them with the status filter), as
        /// "name status".
        /// </summary>
        private string[] Features(StatusType status)
        {
            IVendor vendor = _vendor;
            List<IFeature> features;
            // With true and a status filter the vendor's list is reloaded. StatusType.NONE yields
            // every status, as GetFeatures asserts with Used, Old and Spare.
            Assert.Equal(OK, _db.HaspGetFeatures(status, ref vendor, true));
            _vendor.GetFeatures(out features);
            // The array keeps the order the database returned, and callers compare arrays in that
            // order.
            return features.Where(f => f.Name.EndsWith(_mark)).Select(f => Short(f.Name) + " " + f.Status).ToArray();
        }

        /// <summary>
        /// Features are attached to the unsaved product, each with a perpetual license string, and
        /// the product is written only by HaspInsertProduct at the end. A scope of 0 lets the
        /// database assign the next free scope, as ValidateProductScope asserts.
        /// </summary>
        private IProduct NewProduct(string name, ProductType type, int scope, params IFeature[] features)
        {
            IProduct product = _db.HaspGetNewProduct();
            product.Name = name + _mark;
            product.ExternalData = name + _mark;
            product.LockType = 3;
            product.Type = type;
            product.ProductScope = scope;
            foreach (IFeature each in features)
            {
                // Copied into a local because a foreach variable cannot be passed by ref.
                IFeature feature = each;
                Assert.Equal(OK, _db.HaspAddFeatureToProduct(ref feature, "Type=>SecurePerpetual", ref product));
            }
            IVendor vendor = _vendor;
            Assert.Equal(OK, _db.HaspInsertProduct(ref product, ref vendor));
            return product;
        }

        /// <summary>
        /// Shortcut for a base product in a new scope of its own, scope 0.
        /// </summary>
        private IProduct NewProduct(string name, params IFeature[] features)
        {
            return NewProduct(name, ProductType.BASE, 0, features);
        }

        private static IMemorySegment Segment(HaspSrmDB db, string memory, string name, int offset, string data)
        {
            IMemorySegment segment = db.HaspGetNewMemorySegment();
            segment.MemoryName = memory;
            segment.MemorySegmentName = name;
            segment.MemoryOffset = offset;
            // The size comes from the Base64 data: eight characters ending in two padding signs
            // give 4 bytes, which matches "Serial 0 4" in InsertProduct.
            segment.MemorySize = Convert.FromBase64String(data).Length;
            segment.MemoryData = data;
            return segment;
        }

        /// <summary>
        /// A product with a perpetual Editor, an excludable Counter, and a segment in each memory.
        /// </summary>
        private IProduct Studio(out IFeature editor, out IFeature counter)
        {
            editor = NewFeature("Editor");
            counter = NewFeature("Counter");
            IProduct product = _db.HaspGetNewProduct();
            product.Name = "Studio" + _mark;
            product.Description = "The studio";
            product.ExternalData = "STUDIO" + _mark;
            product.LockType = 3;
            product.Type = ProductType.BASE;
            Assert.Equal(OK, _db.HaspAddFeatureToProduct(ref editor, "Type=>SecurePerpetual", ref product));
            // This overload's true marks the counter excludable. Contents prints it as True and
            // the editor as False.
            Assert.Equal(OK, _db.HaspAddFeatureToProduct(ref counter, "Type=>SecureCounter,MaxActivations=>10", true, ref product));
            // A new product already holds at least two memories. Index 0 becomes the RW memory and
            // index 1 the RO memory, and Contents prints their Type as 1 and 2.
            IMemory rw = product.Memories[0], ro = product.Memories[1];
            rw.Name = "RW";
            ro.Name = "RO";
            // Serial sits at offset 0 of RW and Edition at offset 2 of RO.
            IMemorySegment serial = Segment(_db, "RW", "Serial", 0, "QUJDRA=="), edition = Segment(_db, "RO", "Edition", 2, "WFk=");
            Assert.Equal(OK, _db.HaspAddSegmentToMemory(ref serial, ref rw));
            Assert.Equal(OK, _db.HaspAddSegmentToMemory(ref edition, ref ro));
            Assert.Equal(OK, _db.HaspAddMemoryToProduct(ref rw, ref product));
            Assert.Equal(OK, _db.HaspAddMemoryToProduct(ref ro, ref product));
            IVendor vendor = _vendor;
            // Only this call writes the product; every step before it edits the unsaved object.
            Assert.Equal(OK, _db.HaspInsertProduct(ref product, ref vendor));
            return product;
        }

        /// <summary>
        /// The product's features ("name excludable license") and memory segments ("memory type:
        /// segment offset size data").
        /// </summary>
        private string[] Contents(IProduct product)
        {
            // Features come first, then each memory's segments in memory order. License is the
            // string given to HaspAddFeatureToProduct, and a segment with empty data prints
            // nothing after its size.
            return product.ProductFeatures.Select(f => Short(f.Feature.Name) + " " + f.IsExcludable + " " + f.License)
                .Concat(product.Memories.SelectMany(m => m.MemorySegments.Select(s =>
                    m.Name + " " + m.Type + ": " + s.MemorySegmentName + " " + s.MemoryOffset + " " + s.MemorySize + " " + s.MemoryData)))
                .ToArray();
        }

        /// <summary>
        /// The vendor's products this test made (after reloading them with the status filter), as
        /// "name status scope-name".
        /// </summary>
        private string[] Products(StatusType status)
        {
            IVendor vendor = _vendor;
            List<IProduct> products;
            Assert.Equal(OK, _db.HaspGetProducts(status, ref vendor, true));
            _vendor.GetProducts(out products);
            // ProductScopeName also carries the mark, so Short strips it too. A modification
            // placed in another product's scope shows that product's name, as in "Upgrade READY
            // Suite" in DeleteProductScope.
            return products.Where(p => p.Name.EndsWith(_mark)).Select(p => Short(p.Name) + " " + p.Status + " " + Short(p.ProductScopeName)).ToArray();
        }

        /// <summary>
        /// A new order of batch 2 for the product, through the web service as "sales".
        /// </summary>
        private Bss.Order Ordered(Bss.HaspBss service, IProduct product)
        {
            // The reference is the mark without its leading space, so each test's orders stay
            // apart.
            Bss.Order order = new Bss.Order { Description = "Defined", Reference = _mark.Trim(), Type = Bss.OrderType.HASP_HL, NumberOfKeys = 1 };
            Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK, service.InsertOrder(2, ref order));
            // Only the product's ID and type go to the web service.
            Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK, service.AddProductsToOrder(order.ID, 2,
                new[] { new Bss.Product { ID = product.ID, Type = Bss.ProductType.BASE } }));
            return order;
        }

        [Fact]
        public void InsertFeature()
        {
            IFeature feature = NewFeature("Plotter");
            Assert.True(feature.ID > 0);
            // The vendor the feature was inserted for comes back in VendorID.
            Assert.Equal(2, feature.VendorID);
            IVendor vendor = _vendor;
            List<IFeature> features;
            Assert.Equal(OK, _db.HaspGetFeatures(ref vendor, true));
            _vendor.GetFeatures(out features);
            IFeature read = features.Single(f => f.ID == feature.ID);
            // A new feature reads back as READY, with the identifier NewFeature obtained from the
            // database.
            Assert.Equal(feature.Identifier + " Plotter Does Plotter READY", read.Identifier + " " + Short(read.Name) + " " + read.Description + " " + read.Status);
        }

        [Fact]
        public void GetFeatures()
        {
            IFeature used = NewFeature("Used"), old = NewFeature("Old");
            NewFeature("Spare");
            // Putting Used into a product turns it USED, while Spare, which is in no product,
            // stays READY.
            NewProduct("Holder", used);
            Assert.Equal(OK, _db.HaspObsoleteFeature(ref old));

            IVendor vendor = _vendor;
            List<IFeature> features;
            // With false the list includes the vendor's own features, identifiers 10 and 11, both
            // USED. Only IDs below 100 are compared, so features from other tests do not count.
            Assert.Equal(OK, _db.HaspGetFeatures(ref vendor, false));
            _vendor.GetFeatures(out features);
            Assert.Equal(new[] { "10 Drafting USED", "11 Rendering USED" },
                features.Where(f => f.ID < 100).Select(f => f.Identifier + " " + f.Name + " " + f.Status).ToArray());
            // Used, Old and Spare come back in the order they were created.
            Assert.Equal(new[] { "Used USED", "Old OBSOLETE", "Spare READY" }, Features(StatusType.NONE));
            Assert.Equal(new[] { "Old OBSOLETE" }, Features(StatusType.OBSOLETE));
            // A list of statuses selects several at once; Old is OBSOLETE and drops out.
            Assert.Equal(OK, _db.HaspGetFeatures(new List<StatusType> { StatusType.READY, StatusType.USED }, ref vendor, true));
            _vendor.GetFeatures(out features);
            Assert.Equal(new[] { "Used", "Spare" }, features.Where(f => f.Name.EndsWith(_mark)).Select(f => Short(f.Name)).ToArray());
        }

        [Fact]
        public void UpdateFeature()
        {
            IFeature feature = NewFeature("Scanner");
            feature.Name = "Scanner Pro" + _mark;
            feature.Description = "Scans fast";
            // Adding 1000 moves the identifier away from those of other features, so the update is
            // not rejected as a duplicate.
            feature.Identifier += 1000;
            Assert.Equal(OK, _db.HaspUpdateFeature(feature));
            IVendor vendor = _vendor;
            List<IFeature> features;
            Assert.Equal(OK, _db.HaspGetFeatures(ref vendor, true));
            _vendor.GetFeatures(out features);
            IFeature read = features.Single(f => f.ID == feature.ID);
            Assert.Equal(feature.Identifier + " Scanner Pro Scans fast", read.Identifier + " " + Short(read.Name) + " " + read.Description);
        }

        [Fact]
        public void DeleteFeature()
        {
            NewFeature("Kept");
            IFeature deleted = NewFeature("Deleted");
            IVendor vendor = _vendor;
            // Deleting also removes the feature from the vendor's loaded list, which is read here
            // without reloading.
            Assert.Equal(OK, _db.HaspDeleteFeature(deleted, ref vendor));
            List<IFeature> features;
            _vendor.GetFeatures(out features);
            Assert.DoesNotContain(deleted, features);
            // Features reloads from the database, so the deletion is checked there as well.
            Assert.Equal(new[] { "Kept READY" }, Features(StatusType.NONE));
        }

        [Fact]
        public void ObsoleteFeature()
        {
            IFeature feature = NewFeature("Fax");
            Assert.Equal(OK, _db.HaspObsoleteFeature(ref feature));
            Assert.Equal(StatusType.OBSOLETE, feature.Status);
            Assert.Equal(new[] { "Fax OBSOLETE" }, Features(StatusType.OBSOLETE));
            Assert.Equal(OK, _db.HaspUnObsoleteFeature(ref feature));
            // The object itself turns USED after un-obsoleting, yet the reload below reports
            // READY, like any other feature that is in no product.
            Assert.Equal(StatusType.USED, feature.Status);
            Assert.Empty(Features(StatusType.OBSOLETE));
            Assert.Equal(new[] { "Fax READY" }, Features(StatusType.NONE));
        }

        [Fact]
        public void ValidateFeatureIdentifier()
        {
            uint next;
            // Vendor 2 holds identifiers 10 and 11.
            Assert.Equal(FdbReturnCode.FDB_FEATURE_IDENTIFIER_NOT_AVAILABLE, _db.HASPValidateFeatureIdentifier(10, 2, out next));
            Assert.Equal(12u, next);
            // A free identifier comes back unchanged.
            Assert.Equal(OK, _db.HASPValidateFeatureIdentifier(9, 2, out next));
            Assert.Equal(9u, next);
        }

        [Fact]
        public void FeatureMistakes()
        {
            IFeature first = NewFeature("First"), second = NewFeature("Second");
            IVendor vendor = _vendor;
            IFeature copy = _db.HaspGetNewFeature();
            copy.Name = "Copy" + _mark;
            copy.Identifier = first.Identifier;
            // Same identifier, different name: refused because of the identifier.
            Assert.Equal(FdbReturnCode.FDB_SERVER_FEATURE_IDENTIFIER_IS_NOT_UNIQUE, _db.HaspInsertFeature(ref copy, ref vendor));
            copy.Name = first.Name;
            copy.Identifier = first.Identifier + 2000;
            // Same name with a fresh identifier: refused because of the name.
            Assert.Equal(FdbReturnCode.FDB_SERVER_FEATURE_NAME_IS_NOT_UNIQUE, _db.HaspInsertFeature(ref copy, ref vendor));
            second.Identifier = first.Identifier;
            // An update is held to the same identifier rule.
            Assert.Equal(FdbReturnCode.FDB_SERVER_FEATURE_IDENTIFIER_IS_NOT_UNIQUE, _db.HaspUpdateFeature(second));

            // A feature in a product keeps its identifier and cannot go.
            NewProduct("Bundle", first);
            first.Identifier += 2000;
            // Once First is in Bundle, changing its identifier is refused, and so is deleting it.
            Assert.Equal(FdbReturnCode.FDB_SERVER_FEATURE_EMBEDDED_IN_PRODUCT_CANT_UPDATE, _db.HaspUpdateFeature(first));
            Assert.Equal(FdbReturnCode.FDB_SERVER_FEATURE_EMBEDDED_IN_PRODUCT_CANT_DELETE, _db.HaspDeleteFeature(first, ref vendor));

            // A fresh feature was never inserted, so it counts as missing.
            IFeature unknown = _db.HaspGetNewFeature();
            Assert.Equal(FdbReturnCode.FDB_FEATURE_DOES_NOT_EXIST, _db.HaspDeleteFeature(unknown, ref vendor));
            Assert.Equal(FdbReturnCode.FDB_FEATURE_DOES_NOT_EXIST, _db.HaspUnObsoleteFeature(ref unknown));
            uint next;
            // Zero is not a valid identifier and 0 is not a valid vendor. Each error is checked
            // with the other argument valid.
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HASPValidateFeatureIdentifier(0, 2, out next));
            Assert.Equal(FdbReturnCode.FDB_INVALID_VENDOR_ID, _db.HASPValidateFeatureIdentifier(5, 0, out next));
            // First turned USED by joining Bundle, and Copy was never inserted.
            Assert.Equal(new[] { "First USED", "Second READY" }, Features(StatusType.NONE));
        }

        [Fact]
        public void InsertProduct()
        {
            IFeature editor, counter;
            IProduct product = Studio(out editor, out counter);
            Assert.True(product.ID > 0);
            // The segment sizes come from Segment: 4 bytes for Serial and 2 for Edition.
            Assert.Equal(new[] { "Editor False Type=>SecurePerpetual", "Counter True Type=>SecureCounter,MaxActivations=>10",
                "RW 1: Serial 0 4 QUJDRA==", "RO 2: Edition 2 2 WFk=" }, Contents(product));
            List<IProduct> products;
            _vendor.GetProducts(out products);
            Assert.Contains(product, products);
            // Studio was given scope 0, so its scope takes its own name.
            Assert.Equal(new[] { "Studio READY Studio" }, Products(StatusType.NONE));
        }

        [Fact]
        public void GetProducts()
        {
            NewProduct("Ready");
            IProduct old = NewProduct("Old");
            Assert.Equal(OK, _db.HaspObsoleteProduct(ref old));

            IVendor vendor = _vendor;
            List<IProduct> products;
            Assert.Equal(OK, _db.HaspGetProducts(ref vendor, true));
            _vendor.GetProducts(out products);
            // Only IDs below 1000 are compared, which is where vendor 2's two own products sit.
            Assert.Equal(new[] { "201 Acme CAD CAD READY", "202 Acme Viewer VIEWER READY" },
                products.Where(p => p.ID < 1000).Select(p => p.ID + " " + p.Name + " " + p.ExternalData + " " + p.Status).ToArray());
            Assert.Equal(new[] { "Ready READY Ready", "Old OBSOLETE Old" }, Products(StatusType.NONE));
            Assert.Equal(new[] { "Old OBSOLETE Old" }, Products(StatusType.OBSOLETE));
            Assert.Equal(OK, _db.HaspGetProducts(new List<StatusType> { StatusType.READY, StatusType.USED }, ref vendor, true));
            _vendor.GetProducts(out products);
            // Old is OBSOLETE, so it drops out of the READY and USED selection.
            Assert.Equal(new[] { "Ready" }, products.Where(p => p.Name.EndsWith(_mark)).Select(p => Short(p.Name)).ToArray());
        }

        [Fact]
        public void GetProductData()
        {
            // The seed's Office Suite (101) of vendor 1, and its upgrade (102) in the same scope.
            List<IVendor> vendors;
            _db.HaspGetVendors(out vendors);
            IVendor demo = vendors.Single(v => v.VendorID == 1);
            // The suite is read through the vendor object after that vendor's features have been
            // loaded.
            Assert.Equal(OK, _db.HaspGetFeatures(ref demo, true));
            // An object that carries only the ID to read.
            IProduct suite = _db.HaspGetNewProduct(101);
            Assert.Equal(OK, _db.HaspGetProductData(ref suite, demo));
            // The "Customer data" segment has size 32 but empty data, so nothing prints after its
            // size.
            string[] contents = { "Editor False Type=>SecurePerpetual", "Spell Checker True Type=>SecureCounter,MaxActivations=>100",
                "Charts True Type=>SecureTrial,Days=>30,Count=>Station,Seats=>5,Export=>Network",
                "RW 1: Serial 0 8 U04tMDAwMDE=", "RW 1: Customer data 16 32 ", "RO 2: Edition 0 4 UFJPMQ==" };
            Assert.Equal(contents, Contents(suite));

            IProduct read;
            // Read by ID alone, the product comes without features or segments; the overload with
            // true below fills them in.
            Assert.Equal(OK, _db.HaspGetProductData(101, out read));
            Assert.Equal("Office Suite OFFICE READY 101 Office Suite", read.Name + " " + read.ExternalData + " " + read.Status + " " + read.ProductScope + " " + read.ProductScopeName);
            Assert.Empty(Contents(read));
            Assert.Equal(OK, _db.HaspGetProductData(101, true, out read));
            Assert.Equal(contents, Contents(read));
            // Read by name, vendor and scope, the upgrade is a MODIFICATION whose scope name is
            // the suite's.
            Assert.Equal(OK, _db.HaspGetProductData("Office Suite Upgrade", 1, 101, out read));
            Assert.Equal("102 MODIFICATION Office Suite", read.ID + " " + read.Type + " " + read.ProductScopeName);

            Memory memory = (Memory)suite.Memories[0];
            // A segment that is already in the memory is refused, while a new empty segment is
            // accepted.
            Assert.Equal(FdbReturnCode.FDB_MEMORY_SEGMENT_ALLREADY_EXIST, memory.AddMemorySegment(memory.MemorySegments[0]));
            Assert.Equal(OK, memory.AddMemorySegment(_db.HaspGetNewMemorySegment()));
        }

        [Fact]
        public void UpdateProduct()
        {
            IFeature editor, counter, charts = NewFeature("Charts");
            IProduct product = Studio(out editor, out counter);
            // Begin puts the product in edit mode. The adds that follow, up to HaspUpdateProduct,
            // rebuild its contents.
            Assert.Equal(OK, _db.HaspBeginUpdateProduct(ref product));
            // What is not added again goes: the counter and the read-only memory.
            product.Description = "The new studio";
            // Adding the editor again with another license string replaces its license.
            Assert.Equal(OK, _db.HaspAddFeatureToProduct(ref editor, "Type=>SecureTrial,Days=>30", ref product));
            Assert.Equal(OK, _db.HaspAddFeatureToProduct(ref charts, "Type=>SecurePerpetual", true, ref product));
            IMemory rw = product.Memories.Single(m => m.Name == "RW");
            // The new serial data has the same length as before, so Contents shows size 4 again.
            IMemorySegment serial = Segment(_db, "RW", "Serial", 0, "WFlaVw==");
            Assert.Equal(OK, _db.HaspAddMemoryToProduct(ref rw, ref product));
            Assert.Equal(OK, _db.HaspAddSegmentToMemory(ref serial, ref rw));
            IVendor vendor = _vendor;
            // The update writes the rebuilt product, and the local object already shows the new
            // contents.
            Assert.Equal(OK, _db.HaspUpdateProduct(ref product, ref vendor));
            string[] contents = { "Editor False Type=>SecureTrial,Days=>30", "Charts True Type=>SecurePerpetual", "RW 1: Serial 0 4 WFlaVw==" };
            Assert.Equal(contents, Contents(product));

            // Ending an update sends nothing.
            Assert.Equal(OK, _db.HaspBeginUpdateProduct(ref product));
            // The counter added here does not appear in the reread below.
            Assert.Equal(OK, _db.HaspAddFeatureToProduct(ref counter, "Type=>SecurePerpetual", ref product));
            Assert.Equal(OK, _db.HaspEndUpdateProduct(ref product));
            IProduct read;
            Assert.Equal(OK, _db.HaspGetProductData(product.ID, true, out read));
            Assert.Equal("The new studio", read.Description);
            Assert.Equal(contents, Contents(read));
        }

        [Fact]
        public void DeleteProduct()
        {
            NewProduct("Kept");
            IProduct deleted = NewProduct("Deleted");
            IVendor vendor = _vendor;
            // As with features, the vendor's loaded list loses the product without a reload.
            Assert.Equal(OK, _db.HaspDeleteProduct(deleted, ref vendor));
            List<IProduct> products;
            _vendor.GetProducts(out products);
            Assert.DoesNotContain(deleted, products);
            Assert.Equal(new[] { "Kept READY Kept" }, Products(StatusType.NONE));
        }

        [Fact]
        public void ObsoleteProduct()
        {
            IProduct product = NewProduct("Classic");
            Assert.Equal(OK, _db.HaspObsoleteProduct(ref product));
            Assert.Equal(StatusType.OBSOLETE, product.Status);
            Assert.Equal(new[] { "Classic OBSOLETE Classic" }, Products(StatusType.OBSOLETE));
            Assert.Equal(OK, _db.HaspUnObsoleteProduct(ref product));
            // The object turns USED while the reload shows READY, as with features.
            Assert.Equal(StatusType.USED, product.Status);
            Assert.Empty(Products(StatusType.OBSOLETE));
            Assert.Equal(new[] { "Classic READY Classic" }, Products(StatusType.READY));
        }

        [Fact]
        public void ValidateProductScope()
        {
            int next;
            // Vendor 2's seed products take scopes 201 and 202.
            Assert.Equal(FdbReturnCode.FDB_PRODUCT_SCOPE_NOT_AVAILABLE, _db.HASPValidateProductScope(201, 2, out next));
            Assert.Equal(203, next);
            Assert.Equal(OK, _db.HASPValidateProductScope(9000, 2, out next));
            Assert.Equal(9000, next);
            // With 0, next is the scope a new product would get, and the product made right after
            // receives it.
            Assert.Equal(OK, _db.HASPValidateProductScope(0, 2, out next));
            IProduct product = NewProduct("Scoped");
            // Reading by ID fetches the scope the insert assigned.
            Assert.Equal(OK, _db.HaspGetProductData(product.ID, out product));
            Assert.Equal(next, product.ProductScope);
        }

        [Fact]
        public void DeleteProductScope()
        {
            IProduct kept = NewProduct("Kept"), suite = NewProduct("Suite");
            Assert.Equal(OK, _db.HaspGetProductData(suite.ID, out suite));
            // The upgrade joins the suite's scope as a MODIFICATION, so its scope name reads
            // Suite.
            NewProduct("Upgrade", ProductType.MODIFICATION, suite.ProductScope);
            Assert.Equal(new[] { "Kept READY Kept", "Suite READY Suite", "Upgrade READY Suite" }, Products(StatusType.NONE));
            IVendor vendor = _vendor;
            // Deleting the scope removes both Suite and Upgrade, from the loaded list and from the
            // database.
            Assert.Equal(OK, _db.HaspDeleteProductScope(suite.ProductScope, ref vendor));
            List<IProduct> products;
            _vendor.GetProducts(out products);
            Assert.Equal(new[] { "Kept" }, products.Where(p => p.Name.EndsWith(_mark)).Select(p => Short(p.Name)).ToArray());
            Assert.Equal(new[] { "Kept READY Kept" }, Products(StatusType.NONE));
        }

        private IDistributionChanel Channel(bool addNewProducts)
        {
            DistributionChanel channel = (DistributionChanel)_db.HaspGetNewDistributionChannel();
            channel.VendorID = 2;
            // The name holds False or True plus the mark, so one test's two channels differ and
            // sort with False first.
            channel.Name = "Channel " + addNewProducts + _mark;
            channel.AddNewProducts = addNewProducts;
            Assert.Equal(OK, _db.HaspInsertDistributionChannel(channel));
            return channel;
        }

        [Fact]
        public void ProductChannels()
        {
            IDistributionChanel given = Channel(false), automatic = Channel(true);
            IProduct product = _db.HaspGetNewProduct();
            product.Name = "Sold" + _mark;
            product.LockType = 3;
            product.Type = ProductType.BASE;
            // Only the channel with AddNewProducts false is given explicitly.
            product.DistributionChannels = new List<IDistributionChanel> { given };
            IVendor vendor = _vendor;
            Assert.Equal(OK, _db.HaspInsertProduct(ref product, ref vendor));

            // The channel it was given, and the one that takes new products, carry it.
            IProduct read;
            IDistributionChanel channel;
            Assert.Equal(OK, _db.HaspGetProductData(product.ID, true, out read));
            // Sorting puts "Channel False…" before "Channel True…", so given comes before
            // automatic.
            Assert.Equal(new[] { given.Name, automatic.Name }, read.DistributionChannels.Select(c => c.Name).OrderBy(n => n).ToArray());
            Assert.Equal(OK, _db.HaspGetDistributionChannelData(given.ID, true, out channel));
            // Read with true, the channel lists its products; given carries only this one.
            Assert.Equal(new[] { product.ID }, channel.ChannelProducts.Select(p => p.ID).ToArray());

            Assert.Equal(OK, _db.HaspBeginUpdateProduct(ref read));
            read.DistributionChannels = new List<IDistributionChanel> { automatic };
            // Replacing the list with automatic alone drops given on update.
            Assert.Equal(OK, _db.HaspUpdateProduct(ref read, ref vendor));
            // The filter read reports channels as one comma-separated string, here a single name.
            Assert.Equal(OK, _db.HaspGetProductsByFilter(2, ObjectFilter.NO_FILTER, out List<IProduct> products, true));
            Assert.Equal(automatic.Name, products.Single(p => p.ID == product.ID).ChannelsCommaSeperatedNames);
        }

        [Fact]
        public void DefinedProductIsSold()
        {
            IFeature editor, counter;
            IProduct product = Studio(out editor, out counter);
            Bss.HaspBss service = Srm.LogIn();
            Bss.Product[] products;
            // The second argument matches the ExternalData that Studio set. The web service
            // reports LockType 3 as HASP_HL_OR_HASP_SL.
            Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK, service.GetProducts(2, "STUDIO" + _mark, out products));
            Assert.Equal(product.ID + " Studio HASP_HL_OR_HASP_SL BASE", products.Select(p => p.ID + " " + Short(p.Name) + " " + p.LockType + " " + p.Type).Single());

            Bss.Order order = Ordered(service, product);
            // The order is finalized, then produced for a fresh key ID from Keys.NewID.
            Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK, service.FinalizeOrder(order.ID));
            ulong key = Keys.NewID();
            string v2c;
            Assert.Equal(Bss.HaspBssStatus.HASP_BA_OK, service.ProduceOrderByHaspID(order.ID, key, out v2c));
            // Each feature appears under its identifier with the license string it was given, and
            // each memory under its number. Memory2 is not the Edition segment's own data, because
            // that segment sits at offset 2 of the RO memory.
            Assert.Equal(key + ": UpdateCounter=1; OrderID=" + order.ID + "; Clean=0; Feature" + editor.Identifier + "=Type=>SecurePerpetual; Feature"
                + counter.Identifier + "=Type=>SecureCounter,MaxActivations=>10; Memory1=QUJDRA==; Memory2=AABYWQ==", Keys.Describe(v2c));
        }

        [Fact]
        public void ProductMistakes()
        {
            IFeature old = NewFeature("Old");
            IProduct suite = NewProduct("Suite", old);
            Assert.Equal(OK, _db.HaspGetProductData(suite.ID, out suite));
            IProduct copy = _db.HaspGetNewProduct();
            // A copy with the suite's name meets the rules one at a time. As a MODIFICATION in the
            // suite's scope, it is refused because of the name.
            copy.Name = suite.Name;
            copy.Type = ProductType.MODIFICATION;
            copy.ProductScope = suite.ProductScope;
            IVendor vendor = _vendor;
            Assert.Equal(FdbReturnCode.FDB_PRODUCT_NAME_IS_NOT_UNIQUE, _db.HaspInsertProduct(ref copy, ref vendor));
            copy.Type = ProductType.BASE;
            // As a BASE in a scope that is already taken, it is refused because of the scope.
            Assert.Equal(FdbReturnCode.FDB_SERVER_SCOPE_IS_NOT_UNIQUE, _db.HaspInsertProduct(ref copy, ref vendor));
            copy.Type = ProductType.MODIFICATION;
            copy.ProductScope = 9999;
            // A scope that does not exist is refused for a MODIFICATION.
            Assert.Equal(FdbReturnCode.FDB_SERVER_INVALID_PRODUCT_SCOPE_ID, _db.HaspInsertProduct(ref copy, ref vendor));
            Assert.Equal(OK, _db.HaspObsoleteFeature(ref old));
            copy = _db.HaspGetNewProduct();
            copy.Name = "Old" + _mark;
            Assert.Equal(OK, _db.HaspAddFeatureToProduct(ref old, "Type=>SecurePerpetual", ref copy));
            // Adding the obsolete feature to the unsaved copy succeeds; only the insert refuses
            // it.
            Assert.Equal(FdbReturnCode.FDB_SERVER_CANNOT_ADD_OBSOLETE_FEATURE_TO_PRODUCT, _db.HaspInsertProduct(ref copy, ref vendor));

            // Changes go through HaspBeginUpdateProduct, once at a time.
            Assert.Equal(FdbReturnCode.FDB_PRODUCT_NOT_IN_EDIT_MODE, _db.HaspAddFeatureToProduct(ref old, "Type=>SecurePerpetual", ref suite));
            Assert.Equal(FdbReturnCode.FDB_PRODUCT_NOT_IN_EDIT_MODE, _db.HaspUpdateProduct(ref suite, ref vendor));
            Assert.Equal(FdbReturnCode.FDB_PRODUCT_NOT_IN_EDIT_MODE, _db.HaspEndUpdateProduct(ref suite));
            Assert.Equal(OK, _db.HaspBeginUpdateProduct(ref suite));
            // A second Begin on a product already in edit is refused.
            Assert.Equal(FdbReturnCode.FDB_PRODUCT_LOCKED_IN_EDIT, _db.HaspBeginUpdateProduct(ref suite));

            // A product in an order stays, and so does its scope.
            Ordered(Srm.LogIn(), suite);
            Assert.Equal(FdbReturnCode.FDB_SERVER_PRODUCT_EMBEDDED_IN_ORDER_CANT_DELETE, _db.HaspDeleteProduct(suite, ref vendor));
            Assert.Equal(FdbReturnCode.FDB_SERVER_PRODUCT_SCOPE_IN_USE, _db.HaspDeleteProductScope(suite.ProductScope, ref vendor));

            // A product object for an ID with no record behind it.
            IProduct unknown = _db.HaspGetNewProduct(99999);
            Assert.Equal(FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST, _db.HaspDeleteProduct(unknown, ref vendor));
            Assert.Equal(FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST, _db.HaspObsoleteProduct(ref unknown));
            Assert.Equal(FdbReturnCode.FDB_PRODUCT_DOES_NOT_EXIST, _db.HaspDeleteProductScope(99999, ref vendor));
            // Scope 0 is invalid input here, unlike in HASPValidateProductScope, where 0 asks for
            // the next free scope and -1 is refused.
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HaspDeleteProductScope(0, ref vendor));
            int next;
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HASPValidateProductScope(-1, 2, out next));
            // Copy was never inserted, and Suite is still READY although it is in an order.
            Assert.Equal(new[] { "Suite READY Suite" }, Products(StatusType.NONE));
        }
    }
}
