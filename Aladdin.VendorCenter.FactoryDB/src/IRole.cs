/*
 * Read-only role with an ID, name, description and display name; IUser.Roles holds a list of them.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public interface IRole
    {
        int ID { get; }
        string Name { get; }
        string Description { get; }
        string DisplayName { get; }
    }
}
