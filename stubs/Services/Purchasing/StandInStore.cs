// Stands in for the app store behind Unity IAP: it lists the products but takes no payment, so every purchase fails unless a test approves it.
using System;

namespace UnityEngine.Purchasing
{
    internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener _listener;
        private readonly ProductCollection _products;

        /// <summary>
        /// The store knows no prices: each price string is empty (the game then shows its own
        /// price), the title is the product id and the description is empty.
        /// </summary>
        public StandInStore(IStoreListener listener, ProductDefinition[] definitions)
        {
            _listener = listener;

            var products = new Product[definitions.Length];
            for (int i = 0; i < definitions.Length; i++)
                products[i] = new Product(definitions[i], new ProductMetadata(string.Empty, definitions[i].id, string.Empty), true);
            _products = new ProductCollection(products);
        }

        public ProductCollection products
        {
            get { return _products; }
        }

        /// <summary>
        /// The answer comes on the next frame. Nothing is paid, so the listener gets
        /// OnPurchaseFailed, unless a test called StoreStandIn.ApproveNextPurchase() first: then this
        /// one purchase of a product of this store reaches ProcessPurchase.
        /// </summary>
        public void InitiatePurchase(Product product)
        {
            bool known = product != null && _products.WithID(product.definition.id) == product;
            bool approved = StoreStandIn.TakeApproval();

            StandInLoop.NextFrame(() =>
            {
                if (!known)
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                else if (approved)
                    _listener.ProcessPurchase(new PurchaseEventArgs(product));
                else
                    _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        /// <summary>
        /// Nothing was ever bought, so nothing is restored: the answer is false, on the next frame.
        /// </summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            StandInLoop.NextFrame(() => callback(false));
        }
    }
}
