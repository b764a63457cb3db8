// Stands in for UnityEngine.Purchasing.PurchaseProcessingResult (legacy Unity IAP): the game's answer to a completed purchase.
namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
    }
}
