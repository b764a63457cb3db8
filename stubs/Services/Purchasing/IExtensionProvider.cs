// Stands in for UnityEngine.Purchasing.IExtensionProvider (legacy Unity IAP): access to store-specific extensions.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }
}
