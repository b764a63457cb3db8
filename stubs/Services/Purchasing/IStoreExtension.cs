// Stands in for UnityEngine.Purchasing.IStoreExtension (legacy Unity IAP): base of the store-specific extensions.
namespace UnityEngine.Purchasing
{
    public interface IStoreExtension
    {
    }
}
