using System.Collections.Generic;
using System;
namespace Aladdin.VendorCenter.FactoryDB
{
    /// <summary>
    /// This interface represents an order in which the customer requires products delivery or maintenances.
    /// </summary>
    /// <remarks>
    /// An order gathers one or more products associated with the same one. It is possible to create an
    /// order with no specified products (this situation allows a developer running test/demos of a product not
    /// yet completelly specified); anyway no valid license can be generated w/o specifing at least one product
    /// in the requesting order.
    /// </remarks>
    public interface IOrder
    {
        /// <summary>
        /// Counts of products, free parameters and their pending edits.
        /// </summary>
        int ProductsCount { get; }
        int FreeParametersCount { get; }
        int ProductActionsCount { get; }
        int FreeParameterActionsCount { get; }
        int ID { get; }
        int VendorID { get; }
        /// <summary>
        /// Number of keys the order must supply.
        /// </summary>
        int KeyCount { get; set; }
        int CustomerID { get; set; }
        int MaxActivations { get; set; }
        OrderType Type { get; set; }
        int Priority { get; set; }
        bool Acknowledge { get; set; }
        /// <summary>
        /// Computed by the implementation; there is no setter.
        /// </summary>
        bool CanBeDeleted { get; }
        bool LicenseComplete { get; }
        bool AutoDelivery { get; set; }

        string OrderRef { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        string CreationDate { get; }
        string ProductionDate { get; }
        string CustomerName { get; }

        /// <summary>
        /// Unlike most other statuses, this one can be set directly.
        /// </summary>
        OrderStatusType Status { get; set; }

        List<IProduct> Products { get; }
        /// <summary>
        /// Features of the order's products that are left out of the licence.
        /// </summary>
        List<ExcludedFeature> ExcludedFeatures { get; }

        /// <summary>
        /// Toggles whether pending edits are being recorded.
        /// </summary>
        bool EditMode { get; set; }

        /// <summary>
        /// Position of a product within this order, returned through outSequence.
        /// </summary>
        FdbReturnCode GetOrderProductSequence(int inProductID, out int outSequence);
        /// <summary>
        /// Free parameter value for one feature of one product in this order.
        /// </summary>
        FdbReturnCode GetFreeParamByFeatureID(int inFeatureID, int inProductID, out string outFreeParam);
        FdbReturnCode SearchIProduct(int inProductID);
    }
}
