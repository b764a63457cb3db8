/*
 * Describes shop prices with BuyData, which covers coin, gem, video, free and IAP purchases, and
 * exposes the shop's skill, costume and misc configs through the ShopConfig singleton asset.
 * BuyData checks affordability against GamePrefs and AdsManager, and converts between coins and
 * gems using Configs.CoinsPerGem.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class BuyData
{
    [SerializeField] private BuyType _type;
    [SerializeField] private int _coin;
    [SerializeField] private int _gem;
    [SerializeField] private string _productID;

    /// <summary>
    /// The value is unboxed according to type, so it must be an int for Coin or Gem and a string
    /// for IAP, or an InvalidCastException is thrown. For Video and Free no amount is stored.
    /// </summary>
    public BuyData(BuyType type, object value)
    {
        _type = type;
        switch (type)
        {
            case BuyType.Coin:
                _coin = (int) value;
                break;
            case BuyType.Gem:
                _gem = (int) value;
                break;
            case BuyType.IAP:
                _productID = (string) value;
                break;
        }
    }

    public BuyData(BuyData buyData)
    {
        _type = buyData.Type;
        _coin = buyData.Coin;
        _gem = buyData.Gem;
        _productID = buyData.ProductID;
    }

    public BuyType Type
    {
        get { return _type; }
    }

    public int Coin
    {
        get { return _coin; }
    }

    public int Gem
    {
        get { return _gem; }
    }

    public string ProductID
    {
        get { return _productID; }
    }

    /// <summary>
    /// Free and IAP are always buyable here; Video depends on an ad being loaded at the time of the
    /// call.
    /// </summary>
    public bool CanBuy
    {
        get
        {
            switch (_type)
            {
                case BuyType.Coin:
                    return GamePrefs.Coin >= _coin;
                case BuyType.Gem:
                    return GamePrefs.Gem >= _gem;
                case BuyType.Video:
                    return AdsManager.IsVideoLoaded;
                case BuyType.Free:
                    return true;
                case BuyType.IAP:
                    return true;
                default:
                    return false;
            }
        }
    }

    public int CoinValue()
    {
        switch (_type)
        {
            case BuyType.Coin:
                return _coin;
            case BuyType.Gem:
                return _gem * Configs.CoinsPerGem;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Coins convert with integer division, so any remainder is dropped. For example, with 100
    /// coins per gem, 250 coins report 2 gems.
    /// </summary>
    public int GemValue()
    {
        switch (_type)
        {
            case BuyType.Coin:
                return _coin/Configs.CoinsPerGem;
            case BuyType.Gem:
                return _gem;
            default:
                return 0;
        }
    }

    /// <summary>
    /// The added value is in coins; for a gem price it is divided by CoinsPerGem with the remainder
    /// dropped. Other types are left unchanged.
    /// </summary>
    public void AddCoinValue(int value)
    {
        switch (_type)
        {
            case BuyType.Coin:
                _coin += value;
                break;
            case BuyType.Gem:
                _gem += value/Configs.CoinsPerGem;
                break;
        }
    }
}

public class ShopConfig : SingletonScriptableObject<ShopConfig>
{
    [SerializeField, Header("Configs")] private ShopSkillConfig _skillConfig;
    [SerializeField] private ShopCostumeConfig _costumeConfig;
    [SerializeField] private ShopMiscConfig _miscConfig;

    [SerializeField, Header("Inspector")] private ShopInspectorStatsData[] _inspectorStatsDatas;

    public ShopMiscConfig MiscConfig
    {
        get { return _miscConfig; }
    }

    public ShopSkillConfig SkillConfig
    {
        get { return _skillConfig; }
    }

    public ShopCostumeConfig CostumeConfig
    {
        get { return _costumeConfig; }
    }

    public ShopInspectorStatsData GetInspectorData(ShopInspectorStatsType type)
    {
        // The array is indexed by the enum's integer value, so its order in the asset must match
        // ShopInspectorStatsType.
        return _inspectorStatsDatas[(int) type];
    }

    public HeroConfig GetHeroConfig(PlayerType type)
    {
        return _costumeConfig.GetHeroConfig(type);
    }
}
