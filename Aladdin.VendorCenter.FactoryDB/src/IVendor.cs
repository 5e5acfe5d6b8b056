using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Runtime.InteropServices;
namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// This interface represents an entire vendor.
    /// It provides access to lists of all features embedded in a vendor (by means of IFeature interfaces).
    /// The vendor is inhereted from by the FactoryDB object.
    /// </summary>
    public interface IVendor
    {
        /// <summary>
        /// Vendor holding its features, products and orders.
        /// </summary>
        string BatchCode { get; set; }
        string Name { get; set; }
        int VendorID { get; }
        string Description { get; set; }
        int FeaturesCount { get; }
        int ProductsCount { get; }
        int OrdersCount { get; }
        int VendorIdentifier { get; set; }
        int MaxReactivation { get; set; }
        /// <summary>
        /// The codes can only be written, never read back through this interface.
        /// </summary>
        string VendorCode { set; }
        string ExVendorCode { set; }
        /// <summary>
        /// A threshold value with no unit given in the interface.
        /// </summary>
        int FPThreshold { get; set; }
        int ActivationsLeft { get; set; }
        int DaysLeft { get; set; }

        bool Is2Point50{ get;}

        /// <summary>
        /// These methods return the lists through out parameters instead of a return value.
        /// </summary>
        void GetFeatures([Out] out List<IFeature> outFeatures);
        void GetProducts([Out] out List<IProduct> outProducts);
        void GetOrders([Out] out List<IOrder> outOrders);
        /// <summary>
        /// Looks up one order; the result code reports whether it was found.
        /// </summary>
        FdbReturnCode GetOrderById([In]int inOrderId, [Out]out IOrder outIOrder);
    }
}
