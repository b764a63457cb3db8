// Stands in for UnityEngine.Purchasing.IStoreController (legacy Unity IAP): the initialized store's products and purchase call.
namespace UnityEngine.Purchasing
{
    public interface IStoreController
    {
        ProductCollection products { get; }

        void InitiatePurchase(Product product);
    }
}
