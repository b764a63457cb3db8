/// <summary>
/// Holds product identifiers and purchase flags. The extension methods read a product's ID and join
/// its localized title, description and price with dashes. ProductID lists the IDs used with the
/// store, with OfferFormat producing combo1, combo2 and so on. ProductIDHelper keeps four static
/// purchase flags that Construt sets together.
/// </summary>
public static class ExtentionMethods 
{
    public static string GetID(this UnityEngine.Purchasing.Product product)
    {
        return product.definition.id;
    }

    public static string ToString2(this UnityEngine.Purchasing.Product product)
    {
        var md = product.metadata;
        // e.g. title Gems, description Small pack and price $0.99 give Gems-Small pack-$0.99.
        return string.Format("{0}-{1}-{2}", md.localizedTitle, md.localizedDescription, md.localizedPriceString);
    }
}

public static class ProductID
{
    public static readonly string GemPackage1 = "gempackage1"; // Package 1
    public static readonly string GemPackage2 = "gempackage2"; // Package 2
    public static readonly string GemPackage3 = "gempackage3"; // Package 3
    public static readonly string GemPackage4 = "gempackage4"; // Package 4
    public static readonly string GemPackage5 = "gempackage5"; // Package 5
    public static readonly string GemPackage6 = "gempackage6"; // Package 6
    public static readonly string GemPackage7 = "gempackage7"; // Package 7
    public static readonly string CoinPackage1 = "coinpackage1"; // CoinPackage 1
    public static readonly string StarPackage1 = "starpackage1"; // StarPackage 1
    public static readonly string RemoveAds = "removeads"; // No enforced ad
    public static readonly string OfferFormat = "combo{0}"; // offers
    /// <summary>
    /// The same prefix as OfferFormat, without the number slot.
    /// </summary>
    public static readonly string Offer = "combo";
    public static readonly string CharacterBuck = "characterbuck"; // Buck
    public static readonly string CharacterTony = "charactertony"; // Tony
}

public static class ProductIDHelper
{
    /// <summary>
    /// Public fields behind the read-only properties below; Construt sets all four at once.
    /// </summary>
    public static bool _isNoEnforedAdsPurchased;
    public static bool _isNoVideoRewardPurchased;
    public static bool _isDoubleCoinPurchased;
    public static bool _isContinuePurchased;

    public static bool IsNoEnforedAdsPurchased { get { return _isNoEnforedAdsPurchased; } }
    public static bool IsNoVideoRewardPurchased { get { return _isNoVideoRewardPurchased; } }
    public static bool IsDoubleCoinPurchased { get { return _isDoubleCoinPurchased; } }
    public static bool IsContinuePurchased { get { return _isContinuePurchased; } }

    public static void Construt(bool isEnforedAds, bool isVideoReward, bool isDoubleCoin, bool isContinue)
    {
        // Each argument is stored unchanged in the matching flag.
        _isNoEnforedAdsPurchased = isEnforedAds;
        _isNoVideoRewardPurchased = isVideoReward;
        _isDoubleCoinPurchased = isDoubleCoin;
        _isContinuePurchased = isContinue;
    }
}
