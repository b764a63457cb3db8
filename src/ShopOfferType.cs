/// <summary>
/// Kinds of offer the shop can present, one value per offer category.
/// </summary>
public enum ShopOfferType
{
    Coin,
    Gem,
    Star,
    Hero,
    Zone,
    CostumeCombo,
    DamageBooster,
    ManaBooster,
    ShieldBooster,
    Permanent
}
