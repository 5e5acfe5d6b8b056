/*
 * Adds no members, so everything Role has comes from DomainObject.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
	#region class Role

	public class Role : DomainObject, IRole
	{
	}

	#endregion
}
