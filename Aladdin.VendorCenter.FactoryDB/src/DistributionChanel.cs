/*
 * Holds a distribution channel's settings and counts, its products and its pending product
 * actions, as plain get/set properties with no logic.
 */
using System.Collections.Generic;

namespace Aladdin.VendorCenter.FactoryDB
{
	#region class DistributionChannel

	public class DistributionChanel : BaseClass, IDistributionChanel
	{
		#region Private members:

		private StatusType _status;
		private string _creationDate = string.Empty;
		/// <summary>
		/// Starts at -1, not 0, so an unset id or count can be told apart from a real zero.
		/// </summary>
		private int _vendorId = -1;
		private bool _addNewProducts;
		private int _associatedProductsNumber = -1;
		private int _associatedUsersNumber = -1;
		/// <summary>
		/// Not created here: ChannelProducts and ProductsAction stay null until a caller assigns a
		/// list.
		/// </summary>
		private List<IProduct> _channelProducts;
		private List<ActionObject> _productsAction;
		#endregion

		#region Public properties:

		public StatusType Status { get { return _status; } set { _status = value; } }
		public string CreationDate { get { return _creationDate; } set { _creationDate = value; } }
		public int VendorID { get { return _vendorId; } set { _vendorId = value; } }
		public bool AddNewProducts { get { return _addNewProducts; } set { _addNewProducts = value; } }
		public int AssociatedProductsNumber { get { return _associatedProductsNumber; } set { _associatedProductsNumber = value; } }
		public int AssociatedUsersNumber { get { return _associatedUsersNumber; } set { _associatedUsersNumber = value; } }
		public List<IProduct> ChannelProducts { get { return _channelProducts; } set { _channelProducts = value; } }
		public List<ActionObject> ProductsAction { get { return _productsAction; } set { _productsAction = value; } }
		#endregion
	}

	#endregion
}
