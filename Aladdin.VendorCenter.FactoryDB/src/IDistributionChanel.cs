/*
 * Describes a vendor's distribution channel, with read-only identity, creation date, status and
 * counts, and a settable name and description. ChannelProducts lists IProduct entries, and
 * IProduct.DistributionChannels lists IDistributionChanel entries in the other direction.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Aladdin.VendorCenter.FactoryDB
{
    public interface IDistributionChanel
    {
        int ID { get; }
        int VendorID { get; }

        string Name { get; set; }
        string Description { get; set; }

        /// <summary>
        /// The attribute only silences the CA1720 code-analysis warning and has no effect at run
        /// time.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification=@"Aladdin F.D.B. (running on windows) is a
case insensitive database. string and long are the same in Sql Server.")]
        string CreationDate { get; }
        bool AddNewProducts { get; }

        StatusType Status { get; }

        int AssociatedProductsNumber { get; }

        int AssociatedUsersNumber { get; }

        List<IProduct> ChannelProducts { get; }
        List<ActionObject> ProductsAction { get; }
    }
}
