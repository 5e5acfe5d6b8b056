/*
 * Wraps a product for an order with a changeable sequence number. The product and its id are
 * read-only, and ProductID is copied once at construction, staying -1 for a null product.
 */
namespace Aladdin.VendorCenter.FactoryDB
{
    public class OrderProduct
    {
        readonly Product _product;
        readonly int _productID = -1;
        int _sequense;

        public int ProductID { get { return _productID; } }
        public Product product { get { return _product; } }
        public int Sequense { get { return _sequense; } set { _sequense = value; } }

        public OrderProduct(Product inProduct)
        { 
            this._product = inProduct;
            if (_product != null)
            {
                _productID = _product.ID;
            }

        }

    }
}
