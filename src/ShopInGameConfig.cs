/*
 * Configures the in-game shop: HP and mana offers, each with an icon, amount and price, and ad
 * rewards in coins and gems for each zone and stage. HPItem and ManaItem pick the offer whose
 * amount is closest to a given number.
 */
using UnityEngine;

[System.Serializable]
public class ShopInGameItem
{
    [SerializeField] private Sprite _icon;
    [SerializeField] private int _value;
    [SerializeField] private int _price;

    public int Value { get { return _value; } }
    public Sprite Icon { get { return _icon; } }
    public int Price { get { return _price; } }
}

public class ShopInGameConfig : SingletonScriptableObject<ShopInGameConfig>
{
    [Header("Items")]
    [SerializeField] private ShopInGameItem[] _hpItems;
    [SerializeField] private ShopInGameItem[] _manaItems;
    [Header("Zone Data"), SerializeField] private ShopInGameZoneData[] _zoneDatas;

    public ShopInGameStageData GetShopInGameStageData(int zone, int stage)
    {
        // Zone and stage are 1-based, e.g. zone 2, stage 3 reads _zoneDatas[1].StageDatas[2];
        // values out of range throw.
        return _zoneDatas[zone - 1].StageDatas[stage - 1];
    }

    public ShopInGameItem HPItem(int remainHealth)
    {
        int index = 0;
        // Needs at least one item, since an empty array throws here.
        int minOffset = Mathf.Abs(remainHealth - _hpItems[0].Value);
        for (int i = 1; i < _hpItems.Length; i++)
        {
            // Strict less-than keeps the earlier item on a tie, e.g. with values 20 and 40 and
            // remainHealth 30, both offsets are 10 and the 20 item wins.
            if (Mathf.Abs(remainHealth - _hpItems[i].Value) < minOffset)
            {
                index = i;
                minOffset = Mathf.Abs(remainHealth - _hpItems[i].Value);
            }
        }

        return _hpItems[index];
    }

    public ShopInGameItem ManaItem(int remainMana)
    {
        int index = 0;
        int minOffset = Mathf.Abs(remainMana - _manaItems[0].Value);
        for (int i = 1; i < _manaItems.Length; i++)
        {
            // The same closest-amount search as HPItem, with ties going to the earlier item.
            if (Mathf.Abs(remainMana - _manaItems[i].Value) < minOffset)
            {
                index = i;
                minOffset = Mathf.Abs(remainMana - _manaItems[i].Value);
            }
        }

        return _manaItems[index];
    }
}

[System.Serializable]
public class ShopInGameZoneData
{
    [SerializeField] private ShopInGameStageData[] _stageDatas;

    public ShopInGameZoneData()
    {
        // Sized to Configs.MaxStage, one slot per stage; the slots start null until serialized
        // data fills them.
        _stageDatas = new ShopInGameStageData[Configs.MaxStage];
    }
    
    public ShopInGameStageData[] StageDatas
    {
        get { return _stageDatas; }
        set { _stageDatas = value; }
    }
}

[System.Serializable]
public class ShopInGameStageData
{
    [SerializeField] private int _adsCoin;
    [SerializeField] private int _adsGem;

    public int AdsCoin
    {
        get { return _adsCoin; }
        set { _adsCoin = value; }
    }

    public int AdsGem
    {
        get { return _adsGem; }
        set { _adsGem = value; }
    }
}
