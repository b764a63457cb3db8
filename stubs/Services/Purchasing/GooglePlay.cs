// Stands in for UnityEngine.Purchasing.GooglePlay (legacy Unity IAP): the Google Play store's name.
namespace UnityEngine.Purchasing
{
    public class GooglePlay
    {
        public const string Name = "GooglePlay";
    }
}
