// Stands in for UnityEngine.Purchasing.UnityPurchasing (legacy Unity IAP): starts the stand-in store with the products the game added.
namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        /// <summary>
        /// On the next frame the listener gets OnInitialized with a store holding the builder's
        /// products, or OnInitializeFailed(NoProductsAvailable) when none were added.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var definitions = builder.Products.ToArray();
            StandInLoop.NextFrame(() =>
            {
                if (definitions.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }

                var store = new StandInStore(listener, definitions);
                listener.OnInitialized(store, store);
            });
        }
    }
}
