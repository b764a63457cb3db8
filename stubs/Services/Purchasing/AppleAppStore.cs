// Stands in for UnityEngine.Purchasing.AppleAppStore (legacy Unity IAP): the Apple store's name.
namespace UnityEngine.Purchasing
{
    public class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }
}
