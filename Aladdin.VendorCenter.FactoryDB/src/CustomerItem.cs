/*
 * ItemValue reads and writes the inherited Description, so both names share one stored value.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public class CustomerItem : BaseClass,ICustomerItem
    {
        public string ItemValue
        {
            get { return this.Description; }
            set { this.Description = value; }
        }
    }
}
