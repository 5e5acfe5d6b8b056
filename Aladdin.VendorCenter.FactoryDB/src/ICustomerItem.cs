/*
 * One name/value entry of a customer, as listed by ICustomer.CustomerItems; ID is read-only, while
 * Name and ItemValue can be set.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public interface ICustomerItem
    {
        int ID { get; }
        string Name { get; set; }
        string ItemValue { get; set; }
    }
}
