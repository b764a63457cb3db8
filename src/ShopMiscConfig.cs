/*
 * Holds the remaining shop catalogue as serialized arrays: booster prices indexed by Booster, the
 * daily reward list and its cooldown, gem, coin and star packs, permanent products, and regular
 * and hard offer combos. ShopProduct and ShopOfferCombo each carry a BuyData price; an offer combo
 * bundles several ShopOffer type and value pairs, along with a level and a multiplier value.
 */
using System;
using UnityEngine;

public class ShopMiscConfig : ScriptableObject
{
    [SerializeField, Header("Boosters")] private BuyData[] _boosterBuyDatas;
    [SerializeField] private DailyReward[] _dailyRewards;

    /// <summary>
    /// The Time attribute labels this value in the inspector; it is stored as seconds.
    /// </summary>
    [Time("Daily Reward Cooldown")]
    [SerializeField, Header("Daily Reward")] private float _dailyRewardSec = 82800f; //23hours
    [ SerializeField, Header("Packs")] private ShopProduct[] _gemPacks;
    [SerializeField] private ShopProduct[] _coinPacks;
    [SerializeField] private ShopProduct[] _starPacks;
    [SerializeField, Header("Permanent")] private ShopProduct[] _permanents;

    [SerializeField, Header("Offers")] private ShopOfferCombo[] _hardOfferCombos;
    [SerializeField] private ShopOfferCombo[] _offerCombos;


    public BuyData GetBoosterBuyData(Booster booster)
    {
        // Indexed by the Booster enum's integer value, so the array order must follow that enum.
        return _boosterBuyDatas[(int) booster];
    }
    
    public DailyReward[] DailyRewards
    {
        get { return _dailyRewards; }
    }

    public float DailyRewardSec
    {
        get { return _dailyRewardSec; }
    }

    public ShopProduct[] GemPacks
    {
        get { return _gemPacks; }
    }

    public ShopProduct[] CoinPacks
    {
        get { return _coinPacks; }
    }

    public ShopProduct[] StarPacks
    {
        get { return _starPacks; }
    }

    public ShopProduct[] Permanents
    {
        get { return _permanents; }
    }

    public ShopOfferCombo[] OfferCombos
    {
        get { return _offerCombos; }
    }

    public ShopOfferCombo[] HardOfferCombos
    {
        get { return _hardOfferCombos; }
    }
}

[Serializable]
public class DailyReward
{
    /// <summary>
    /// Explicit values are set; None is -1 and lies outside the non-negative range of the others.
    /// </summary>
    public enum RewardType
    {
        None=-1,
        Coin=0,
        BoosterDamage=1,
        BoosterShield=2,
        BoosterMana=3,
        Gem=4
    }

    [SerializeField] private RewardType _type;
    [SerializeField] private Sprite _icon;
    [SerializeField] private int _value;

    public RewardType Type
    {
        get { return _type; }
    }

    public Sprite Icon
    {
        get { return _icon; }
    }

    public int Value
    {
        get { return _value; }
    }
}

[Serializable]
public class ShopProduct
{
    [SerializeField] private Sprite _icon;
    [SerializeField] private int _value;
    [SerializeField] private BuyData _buyData;
    /// <summary>
    /// A product left unnamed in the asset shows this placeholder text.
    /// </summary>
    [SerializeField] private string _name = "Unassigned name";

    public string Name
    {
        get { return _name; }
    }

    public Sprite Icon
    {
        get { return _icon; }
    }

    public int Value
    {
        get { return _value; }
    }

    public BuyData BuyData
    {
        get { return _buyData; }
    }
}

[Serializable]
public class ShopOfferCombo
{
    [SerializeField] private ShopOffer[] _shopOffers;
    [SerializeField] private BuyData _buyData;
    [SerializeField] private int _level;
    [SerializeField] private int _multipleValue;

    /// <summary>
    /// The third parameter is the multiplier and the fourth is the level, which is the opposite of
    /// the field order, so callers passing positional arguments must follow this signature.
    /// </summary>
    public ShopOfferCombo(ShopOffer[] offers, BuyData buyData, int xValue = 0, int level = 0)
    {
        _shopOffers = offers;
        _buyData = buyData;
        _multipleValue = xValue;
        _level = level;
    }

    public ShopOffer[] ShopOffers
    {
        get { return _shopOffers; }
    }

    public BuyData BuyData
    {
        get { return _buyData; }
    }

    public int Level
    {
        get { return _level; }
    }

    public int MultipleValue
    {
        get { return _multipleValue; }
    }

    /// <summary>
    /// Replaces the price reference; the previous BuyData is not copied or changed.
    /// </summary>
    public void SetBuyData(BuyData newBuyData)
    {
        _buyData = newBuyData;
    }
}

[Serializable]
public class ShopOffer
{
    [SerializeField] private ShopOfferType _type;
    [SerializeField] private int _value;

    public ShopOffer(ShopOfferType type, int value)
    {
        _type = type;
        _value = value;
    }

    public ShopOfferType Type
    {
        get { return _type; }
    }

    public int Value
    {
        get { return _value; }
    }
}
