/*
 * A pending order extends BaseClass with one ExternalData string. It starts empty and is stored
 * exactly as set, null included, and the parameterless constructor adds nothing.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public class PendingOrder : BaseClass, IPendingOrder
    {
        private string _externalData = string.Empty;

        /// <summary>
        /// Stores feature external data of the order.
        /// </summary>
        public string ExternalData
        {
            get
            {
                return _externalData;
            }
            set
            {
                _externalData = value;
            }
        }

        public PendingOrder()
        {
        }
    }
}
