using System;
using System.Linq;
using System.Text;
using System.Xml;
using Aladdin.HaspBss;
using Xunit;

namespace HaspBss.Tests
{
    /// <summary>
    /// C2V files as a key reports itself, and what a V2C carries (see stubs/srm-server/production.py).
    /// </summary>
    internal static class Keys
    {
        private static readonly Random Random = new Random();

        public static ulong NewID()
        {
            lock (Random)
            {
                return (ulong)Random.Next(100000000, 800000000);
            }
        }

        /// <summary>
        /// A C2V of a key of the Demo Vendor (vendor identifier 37515); payload holds the lines the
        /// key reports, such as "UpdateCounter=1".
        /// </summary>
        public static string C2V(ulong keyID, string payload = "", string vendor = "37515")
        {
            return "<hasp_info><haspscope><hasp id=\"" + keyID + "\"><vendor id=\"" + vendor + "\"/></hasp></haspscope><c2v>"
                + Convert.ToBase64String(Encoding.UTF8.GetBytes(payload + "\nC2V")) + "</c2v></hasp_info>";
        }

        /// <summary>
        /// The key ID and the decoded lines of a V2C.
        /// </summary>
        public static string Describe(string v2c)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(v2c);
            return document.SelectSingleNode("/hasp_info/haspscope/vendor/hasp/@id").Value + ": "
                + Encoding.UTF8.GetString(Convert.FromBase64String(document.SelectSingleNode("/hasp_info/v2c").InnerText)).Replace("\n", "; ");
        }

        /// <summary>
        /// A finalized order of batch 1 with the given products.
        /// </summary>
        public static Order FinalizedOrder(Aladdin.HaspBss.HaspBss service, OrderType type, bool needConfirmation, params int[] productIDs)
        {
            Order order = new Order { Description = type + " order", Reference = Guid.NewGuid().ToString("N"), Type = type,
                NumberOfKeys = 2, MaxActivations = 2, NeedConfirmation = needConfirmation };
            Assert.Equal(HaspBssStatus.HASP_BA_OK, service.InsertOrder(1, ref order));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, service.AddProductsToOrder(order.ID, 1, productIDs.Select(id =>
                new Product { ID = id, Type = type == OrderType.PROVISIONAL ? ProductType.PROVISIONAL : ProductType.BASE }).ToArray()));
            Assert.Equal(HaspBssStatus.HASP_BA_OK, service.FinalizeOrder(order.ID));
            return order;
        }
    }
}
