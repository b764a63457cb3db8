// Stands in for UnityEngine.Purchasing.PurchaseFailureReason (legacy Unity IAP): why a purchase failed.
namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        ProductUnavailable,
        PaymentDeclined,
    }
}
