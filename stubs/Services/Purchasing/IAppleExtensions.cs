// Stands in for UnityEngine.Purchasing.IAppleExtensions (legacy Unity IAP): the Apple store's restore call.
using System;

namespace UnityEngine.Purchasing
{
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }
}
