// Stands in for UnityEngine.Purchasing.IDs (legacy Unity IAP): a product's id in each store.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class IDs
    {
        private readonly Dictionary<string, string> _storeIds = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
                _storeIds[store] = id;
        }
    }
}
