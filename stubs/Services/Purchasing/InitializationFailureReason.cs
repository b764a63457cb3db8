// Stands in for UnityEngine.Purchasing.InitializationFailureReason (legacy Unity IAP): why the store did not start.
namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        NoProductsAvailable,
    }
}
