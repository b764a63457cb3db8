/*
 * Holds the costume shop data: character prices and hero configs, both indexed by PlayerType, and
 * a list of hat and shirt combos. Each combo pairs its icons with BuyData prices for hat, shirt
 * and the full combo, plus the stat bonuses of the hat and the shirt.
 */
using System;
using UnityEngine;

public class ShopCostumeConfig : ScriptableObject
{
    [SerializeField] private BuyData[] _characters;
    [SerializeField] private HeroConfig[] _heroConfigs;
    /// <summary>
    /// Defaults to an empty array, so Combos is not null on a newly created asset.
    /// </summary>
    [SerializeField] private CostumeComboItemData[] _combos = new CostumeComboItemData[0];

    public CostumeComboItemData[] Combos
    {
        get { return _combos; }
    }

    public CostumeComboItemData GetCombo(int comboIndex)
    {
        return _combos[comboIndex];
    }

    public HeroConfig GetHeroConfig(PlayerType type)
    {
        // Non-hero types return null; hero configs sit at the index equal to their PlayerType
        // value, so the array must extend past the highest hero value.
        if (type.IsHero())
        {
            return _heroConfigs[(int) type];
        }
        return null;
    }

    public BuyData GetCharacterBuyData(PlayerType type)
    {
        // Unlike GetHeroConfig there is no type check here, so every PlayerType used must have an
        // entry at its integer value.
        return _characters[(int) type];
    }
}

[Serializable]
public class CostumeComboItemData
{
    [SerializeField] private Sprite _hatIcon;
    [SerializeField] private Sprite _shirtIcon;
    [SerializeField] private Sprite _comboIcon;
    [SerializeField] private BuyData _hatBuyData;
    [SerializeField] private BuyData _shirtBuyData;
    [SerializeField] private BuyData _comboBuyData;
    [SerializeField] private CostumeBonusData _hatBonusData;
    [SerializeField] private CostumeBonusData _shirtBonusData;

    public Sprite ShirtIcon
    {
        get { return _shirtIcon; }
    }

    public Sprite HatIcon
    {
        get { return _hatIcon; }
    }

    public Sprite ComboIcon
    {
        get { return _comboIcon; }
    }

    public BuyData ShirtBuyData
    {
        get { return _shirtBuyData; }
    }

    public BuyData HatBuyData
    {
        get { return _hatBuyData; }
    }

    public BuyData ComboBuyData
    {
        get { return _comboBuyData; }
    }

    public CostumeBonusData ShirtBonusData
    {
        get { return _shirtBonusData; }
    }

    public CostumeBonusData HatBonusData
    {
        get { return _hatBonusData; }
    }

    /// <summary>
    /// Stores the passed references directly, so later changes to those objects show through this
    /// combo.
    /// </summary>
    public void UpdateData(CostumeBonusData hatBonusData, CostumeBonusData shirtBonusData,
        BuyData hatBuyData, BuyData shirtBuyData, BuyData comboBuyData, Sprite hat, Sprite shirt, Sprite combo)
    {
        _hatBonusData = hatBonusData;
        _shirtBonusData = shirtBonusData;
        _hatBuyData = hatBuyData;
        _shirtBuyData = shirtBuyData;
        _comboBuyData = comboBuyData;
        _hatIcon = hat;
        _shirtIcon = shirt;
        _comboIcon = combo;
    }
}
