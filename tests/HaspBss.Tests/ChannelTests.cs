/*
 * These are integration tests for distribution channels, run through the HaspSrmDB that Srm.Db()
 * returns, with channels created for vendor 1. Inserted gives each channel a GUID-based name, so
 * repeated runs do not collide with the server's name-uniqueness rule. Listed narrows the server's
 * lists to the channels the current test created. Among them, the tests cover insert, update,
 * listing, reading, obsoleting and unobsoleting, and turning channel support off and on. The
 * expected product names come from the server's data for IDs 101, 103 and 104.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Aladdin.VendorCenter.FactoryDB;
using Xunit;

namespace HaspBss.Tests
{
    public class ChannelTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own Srm.Db() result
        /// here.
        /// </summary>
        private readonly HaspSrmDB _db = Srm.Db();

        private static List<ActionObject> Products(string action, params int[] ids)
        {
            // Each ActionObject wraps a Product with only its ID set, paired with the action
            // string, such as "Add" or "Delete".
            return ids.Select(id => new ActionObject(new Product { ID = id }, action)).ToList();
        }

        /// <summary>
        /// A new channel of the Demo Vendor with a unique name, carrying the given products.
        /// </summary>
        private DistributionChanel Inserted(params int[] productIDs)
        {
            DistributionChanel channel = (DistributionChanel)_db.HaspGetNewDistributionChannel();
            channel.VendorID = 1;
            channel.Name = "Channel " + Guid.NewGuid().ToString("N");
            channel.Description = "Sells the suite";
            channel.AddNewProducts = true;
            channel.ProductsAction = Products("Add", productIDs);
            // A successful insert fills in ID, Status and CreationDate on this same object, and
            // the tests below read them from it.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspInsertDistributionChannel(channel));
            return channel;
        }

        private static string Describe(IDistributionChanel c)
        {
            // For example, this gives "Channel … Sells the suite 1 USED True".
            return c.Name + " " + c.Description + " " + c.VendorID + " " + c.Status + " " + c.AddNewProducts;
        }

        private string[] Listed(FdbReturnCode rc, List<IDistributionChanel> list, params IDistributionChanel[] mine)
        {
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, rc);
            // Server order is kept, so the assertions also check the order in which the server
            // lists the channels. Each entry reads as "ID STATUS".
            return list.Where(c => mine.Any(m => m.ID == c.ID)).Select(c => c.ID + " " + c.Status).ToArray();
        }

        [Fact]
        public void DCAbility()
        {
            bool enabled;
            // With channel support off, inserting fails with FDB_SERVER_DC_DISABLED. The test
            // turns it back on at the end, so later inserts can succeed.
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.SetDCAbility(false));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.GetDCAbility(out enabled));
            Assert.False(enabled);
            DistributionChanel channel = (DistributionChanel)_db.HaspGetNewDistributionChannel();
            channel.VendorID = 1;
            channel.Name = "Channel " + Guid.NewGuid().ToString("N");
            Assert.Equal(FdbReturnCode.FDB_SERVER_DC_DISABLED, _db.HaspInsertDistributionChannel(channel));

            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.SetDCAbility(true));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.GetDCAbility(out enabled));
            Assert.True(enabled);
        }

        [Fact]
        public void InsertDistributionChannel()
        {
            DistributionChanel channel = Inserted(101, 103), empty = Inserted();
            // A later insert gets a larger ID. A channel with products starts USED, and an empty
            // one starts READY.
            Assert.True(channel.ID > 0 && empty.ID > channel.ID);
            Assert.Equal(new[] { StatusType.USED, StatusType.READY }, new[] { channel.Status, empty.Status });
            Assert.Equal(DateTime.Now.Year.ToString(), channel.CreationDate.Substring(0, 4));

            DistributionChanel twin = (DistributionChanel)_db.HaspGetNewDistributionChannel();
            twin.VendorID = 1;
            twin.Name = channel.Name;
            // Reusing an existing channel name is refused. The name is then made unique, so the
            // next insert fails only because of product 201.
            Assert.Equal(FdbReturnCode.FDB_SERVER_DC_NAME_ALREADY_DEFINED, _db.HaspInsertDistributionChannel(twin));
            twin.Name += " of Acme";
            twin.ProductsAction = Products("Add", 201);
            Assert.Equal(FdbReturnCode.FDB_SERVER_CANNOT_ADD_PRODUCT_TO_DC, _db.HaspInsertDistributionChannel(twin));
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.HaspInsertDistributionChannel(null));
        }

        [Fact]
        public void UpdateDistributionChannel()
        {
            DistributionChanel channel = Inserted(101, 103);
            channel.Name += " renamed";
            channel.Description = "Sells the classic suite";
            channel.AddNewProducts = false;
            // One update both deletes 101 and 103 and adds 104. Afterwards only 104 is stored, and
            // the status stays USED.
            channel.ProductsAction = Products("Delete", 101, 103).Concat(Products("Add", 104)).ToList();
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspUpdateDistributionChannel(channel));
            IDistributionChanel stored;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetDistributionChannelData(channel.ID, true, out stored));
            Assert.Equal(channel.Name + " Sells the classic suite 1 USED False 104 Office Classic",
                Describe(stored) + " " + string.Join(", ", stored.ChannelProducts.Select(p => p.ID + " " + p.Name)));

            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.ObsoleteDistributionChannel(channel.ID));
            // An obsolete channel can no longer be updated, and an unknown ID gives
            // FDB_SERVER_DC_NOT_DEFINED.
            Assert.Equal(FdbReturnCode.FDB_SERVER_DC_OBSOLETE, _db.HaspUpdateDistributionChannel(channel));
            channel.ID = 99999;
            Assert.Equal(FdbReturnCode.FDB_SERVER_DC_NOT_DEFINED, _db.HaspUpdateDistributionChannel(channel));
        }

        [Fact]
        public void GetDistributionChanels()
        {
            DistributionChanel used = Inserted(101, 103), ready = Inserted(), obsolete = Inserted();
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.ObsoleteDistributionChannel(obsolete.ID));
            List<IDistributionChanel> list;
            FdbReturnCode rc = _db.HaspGetDistributionChanels(out list);
            // The unfiltered list includes all three channels, in creation order, each with its
            // own status.
            Assert.Equal(new[] { used.ID + " USED", ready.ID + " READY", obsolete.ID + " OBSOLETE" }, Listed(rc, list, used, ready, obsolete));
            IDistributionChanel listed = list.Single(c => c.ID == used.ID);
            // The listing also reports 2 associated products and 0 users for the channel that
            // carries products 101 and 103.
            Assert.Equal(Describe(used) + " 2 0", Describe(listed) + " " + listed.AssociatedProductsNumber + " " + listed.AssociatedUsersNumber);

            List<IVendor> vendors;
            _db.HaspGetVendors(out vendors);
            // With the first vendor and true, the obsolete channel is left out.
            rc = _db.HaspGetDistributionChanels(vendors.Take(1).ToList(), true, out list);
            Assert.Equal(new[] { used.ID + " USED", ready.ID + " READY" }, Listed(rc, list, used, ready, obsolete));
            rc = _db.HaspGetDistributionChanels(vendors.Skip(1).ToList(), false, out list);
            Assert.Empty(Listed(rc, list, used, ready, obsolete));
            // The status list limits the result to the READY and OBSOLETE channels.
            rc = _db.HaspGetDistributionChanels(vendors, false, out list, new List<StatusType> { StatusType.READY, StatusType.OBSOLETE });
            Assert.Equal(new[] { ready.ID + " READY", obsolete.ID + " OBSOLETE" }, Listed(rc, list, used, ready, obsolete));
        }

        [Fact]
        public void GetDistributionChannelData()
        {
            DistributionChanel channel = Inserted(101, 103);
            IDistributionChanel stored;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetDistributionChannelData(channel.ID, true, out stored));
            Assert.Equal(channel.ID + " " + channel.Name + " Sells the suite 1 USED True " + channel.CreationDate + ": 101 Office Suite, 103 Office Trial",
                stored.ID + " " + Describe(stored) + " " + stored.CreationDate + ": " + string.Join(", ", stored.ChannelProducts.Select(p => p.ID + " " + p.Name)));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetDistributionChannelData(channel.ID, false, out stored));
            // Reading with false leaves ChannelProducts null instead of an empty list.
            Assert.Null(stored.ChannelProducts);

            Assert.Equal(FdbReturnCode.FDB_SERVER_DC_NOT_DEFINED, _db.HaspGetDistributionChannelData(99999, true, out stored));
        }

        [Fact]
        public void ObsoleteDistributionChannel()
        {
            DistributionChanel channel = Inserted();
            IDistributionChanel stored;
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.ObsoleteDistributionChannel(channel.ID));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetDistributionChannelData(channel.ID, false, out stored));
            Assert.Equal(StatusType.OBSOLETE, stored.Status);
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.UnobsoleteDistributionChannel(channel.ID));
            Assert.Equal(FdbReturnCode.HASPSRMDB_OK, _db.HaspGetDistributionChannelData(channel.ID, false, out stored));
            // Unobsoleting a channel that has no products brings it back as READY.
            Assert.Equal(StatusType.READY, stored.Status);

            // IDs 0 and -1 are rejected as invalid input before any lookup, while 99999 passes
            // that check and is reported as not defined.
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.ObsoleteDistributionChannel(0));
            Assert.Equal(FdbReturnCode.FDB_INVALID_INPUT, _db.UnobsoleteDistributionChannel(-1));
            Assert.Equal(FdbReturnCode.FDB_SERVER_DC_NOT_DEFINED, _db.ObsoleteDistributionChannel(99999));
            Assert.Equal(FdbReturnCode.FDB_SERVER_DC_NOT_DEFINED, _db.UnobsoleteDistributionChannel(99999));
        }
    }
}
