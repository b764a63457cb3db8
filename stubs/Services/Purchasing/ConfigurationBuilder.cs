// Stands in for UnityEngine.Purchasing.ConfigurationBuilder (legacy Unity IAP): the list of products the game asks the store for.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ConfigurationBuilder
    {
        private readonly List<ProductDefinition> _products = new List<ProductDefinition>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        internal List<ProductDefinition> Products
        {
            get { return _products; }
        }

        /// <summary>
        /// Adding an id a second time replaces the earlier definition, as in the SDK.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            _products.RemoveAll(p => p.id == id);
            _products.Add(new ProductDefinition(id, type));
            return this;
        }
    }
}
