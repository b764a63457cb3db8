// Stands in for UnityEngine.Purchasing.IPurchasingModule (legacy Unity IAP): a store module given to ConfigurationBuilder.
namespace UnityEngine.Purchasing
{
    public interface IPurchasingModule
    {
    }
}
