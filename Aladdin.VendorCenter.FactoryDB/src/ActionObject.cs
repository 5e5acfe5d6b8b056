/*
 * Pairs one domain object with an action string such as "Add", "Update" or "Delete", so that
 * callers like Memory can keep a list of pending changes. Every constructor stores its first
 * argument in a single object field. Each typed property reads that field back with an `as` cast,
 * so it returns null when the stored object is not of that type. The Action text stays writable
 * after construction, and Memory.AddMemorySegmentAction rewrites it in place.
 */
using System;

namespace Aladdin.VendorCenter.FactoryDB
{
    public class ActionObject
    {
        /// <summary>
        /// Typed as object so one field can serve every constructor overload. It is readonly, so
        /// the target cannot change after construction.
        /// </summary>
        private readonly object _actionObject;
        private string _action = "NoAction";

        /// <summary>
        /// The compiler picks the overload from the argument's static type. An untyped null literal
        /// will not compile because more than one reference-type overload matches. A typed null is
        /// stored, and then every property returns null.
        /// </summary>
        public ActionObject(Role inRole, string inAction)
        {
            _action = inAction;
            _actionObject = inRole;
        }

        public ActionObject(Vendor inVendor, string inAction)
        {
            _action = inAction;
            _actionObject = inVendor;
        }

        public ActionObject(Feature inFeature, string inAction)
        {
            _action = inAction;
            _actionObject = inFeature;
        }

        public ActionObject(ProductFeature inProductFeature, string inAction)
        {
            _action = inAction;
            _actionObject = inProductFeature;
        }

        public ActionObject(OrderProduct inOrderProduct, string inAction)
        {
            _action = inAction;
            _actionObject = inOrderProduct;
        }

        public ActionObject(Memory inMemory, string inAction)
        {
            _action = inAction;
            _actionObject = inMemory;
        }

        public ActionObject(MemorySegment inMemorySegment, string inAction)
        {
            _action = inAction;
            _actionObject = inMemorySegment;
        }

        public ActionObject(LicenseFreeParameter inLicenseFreeParameter, string inAction)
        {
            _action = inAction;
            _actionObject = inLicenseFreeParameter;
        }

        public ActionObject(ExcludedFeature excludedFeature, string inAction)
        {
            _action = inAction;
            _actionObject = excludedFeature;
        }

        public ActionObject(CustomerItem inCustomerItem, string inAction)
        {
            _action = inAction;
            _actionObject = inCustomerItem;
        }
        public ActionObject(DistributionChanel distributionChanel, string inAction)
        {
            _action = inAction;
            _actionObject = distributionChanel;
        }

        /// <summary>
        /// A Product is read back through ChannelProduct, not through a property named after the
        /// type.
        /// </summary>
        public ActionObject(Product inChannelProduct, string inAction)
        {
            _action = inAction;
            _actionObject = inChannelProduct;
        }

        /// <summary>
        /// Memory.AddMemorySegmentAction changes an "Add" to "Update" here when it merges two
        /// actions at the same offset.
        /// </summary>
        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// A read through the wrong typed property returns null rather than throwing. Callers that
        /// dereference the result must know which type was stored.
        /// </summary>
        public Role role
        {
            get
            {
                return _actionObject as Role;
            }
        }

        public Vendor vendor
        {
            get
            {
                return _actionObject as Vendor;
            }
        }

        public Feature feature
        {
            get
            {
                return _actionObject as Feature;
            }
        }

        public OrderProduct orderProduct
        {
            get
            {
                return _actionObject as OrderProduct;
            }
        }

        public ProductFeature productFeature
        {
            get { return _actionObject as ProductFeature; }
        }

        public DistributionChanel distributionChanel
        {
            get { return _actionObject as DistributionChanel; }
        }

        public Memory memory
        {
            get
            {
                return _actionObject as Memory;
            }
        }

        /// <summary>
        /// Memory.AddMemorySegmentAction dereferences this property on both actions it compares, so
        /// actions given to it must wrap a MemorySegment.
        /// </summary>
        public MemorySegment memorySegment
        {
            get { return _actionObject as MemorySegment; }
        }

        public LicenseFreeParameter licenseFreeParameter
        {
            get
            {
                return _actionObject as LicenseFreeParameter;
            }
        }

        public ExcludedFeature excludeFeature
        {
            get { return _actionObject as ExcludedFeature; }
        }

        public CustomerItem customerItem
        {
            get { return _actionObject as CustomerItem; }
        }

        public Product ChannelProduct
        {
            get { return _actionObject as Product; }
        }
    }
}
