// Stands in for UnityEngine.Purchasing.ProductType (legacy Unity IAP): consumable or not.
namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
    }
}
