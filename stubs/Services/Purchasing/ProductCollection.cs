// Stands in for UnityEngine.Purchasing.ProductCollection (legacy Unity IAP): the store's products.
namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly Product[] _products;

        internal ProductCollection(Product[] products)
        {
            _products = products;
        }

        /// <summary>
        /// Null when the store holds no product with this id.
        /// </summary>
        public Product WithID(string id)
        {
            foreach (Product product in _products)
            {
                if (product.definition.id == id)
                    return product;
            }
            return null;
        }

        public Product[] all
        {
            get { return _products; }
        }
    }
}
