/*
 * Maps each skill type to the per-level shop data for the player's current level, read from
 * GamePrefs, and gives skill icons for each playable character. A private helper clamps a
 * one-based level to a valid array index, so lookups past the last level reuse the final entry.
 * GetSkillData reads the current level, GetBuyData reads the next level's price, and
 * GetNewSkillUnlock reports which skill, if any, unlocks at a given player level.
 */
using System;
using UnityEngine;

public class ShopSkillConfig : ScriptableObject
{
    public const int NumFrame = 6;
    
    [SerializeField, Header("Dlex & Clex"), InspectorLine(1)] private Sprite[] _dlexSkillIcons;
    [SerializeField] private Sprite[] _clexSkillIcons;
    /// <summary>
    /// These array sizes are only defaults for a new asset; the lengths set in the inspector decide
    /// the clamp range.
    /// </summary>
    [SerializeField, Header("Skill Data")] private ShopSkillData[] _groundAttacks = new ShopSkillData[5];
    [SerializeField] private ShopSkillData[] _airAttacks = new ShopSkillData[3];
    [SerializeField] private ShopSkillData[] _doubleJumps = new ShopSkillData[Configs.DoubleJumpMaxLevel];
    [SerializeField] private ShopSkillData[] _specialSkills = new ShopSkillData[Configs.SpecialSkillMaxLevel];
    [SerializeField] private ShopSkillData[] _holdThrows = new ShopSkillData[Configs.HoldThrowMaxLevel];
    [SerializeField] private ShopSkillData[] _shootings = new ShopSkillData[5];
    [SerializeField] private ShopSkillData[] _runAttacks = new ShopSkillData[Configs.RunAttackMaxLevel];
    [SerializeField] private ShopSkillData[] _holdActions = new ShopSkillData[1];

    /// <summary>
    /// The icon arrays are indexed by SkillType's integer value, and only Clex and Dlex have icons;
    /// other types get null.
    /// </summary>
    public Sprite GetSkillIcon(PlayerType type, SkillType skillType)
    {
        switch (type)
        {
            case PlayerType.Clex:
                return _clexSkillIcons[(int) skillType];
            case PlayerType.Dlex:
                return _dlexSkillIcons[(int) skillType];
            default:
                return null;
        }
    }

    /// <summary>
    /// Levels are one-based and clamped. For example, with three air attack entries, level 0 maps
    /// to index 0, level 2 to index 1, and level 5 to index 2.
    /// </summary>
    private ShopSkillData GetSkillData(ShopSkillData[] datas, int level)
    {
        return datas[Mathf.Clamp(level-1, 0, datas.Length-1)];
    }

    /// <summary>
    /// Only the first entry of each skill array is checked, in a fixed order, and the first match
    /// wins, so two skills unlocking at the same level show only the earlier one's icon. Hold
    /// actions are not checked.
    /// </summary>
    public Sprite GetNewSkillUnlock(int level)
    {
        if (_groundAttacks[0].UnlockLevel == level)
        {
            return _groundAttacks[0].Icon;
        }
        else if (_airAttacks[0].UnlockLevel == level)
        {
            return _airAttacks[0].Icon;
        }
        else if (_doubleJumps[0].UnlockLevel == level)
        {
            return _doubleJumps[0].Icon;
        }
        else if (_specialSkills[0].UnlockLevel == level)
        {
            return _specialSkills[0].Icon;
        }
        else if (_holdThrows[0].UnlockLevel == level)
        {
            return _holdThrows[0].Icon;
        }
        else if (_shootings[0].UnlockLevel == level)
        {
            return _shootings[0].Icon;
        }
        else if (_runAttacks[0].UnlockLevel == level)
        {
            return _runAttacks[0].Icon;
        }
        return null;
    }

    public ShopSkillData GetSkillData(SkillType skill)
    {
        switch (skill)
        {
            case SkillType.AirAttack:
                return GetSkillData(_airAttacks, GamePrefs.AirAttackLevel);
            case SkillType.DoubleJump:
                return GetSkillData(_doubleJumps, GamePrefs.DoubleJumpLevel);
            case SkillType.GroundAttack:
                return GetSkillData(_groundAttacks, GamePrefs.GroundAttackLevel);
            case SkillType.HoldThrow:
                return GetSkillData(_holdThrows, GamePrefs.HoldThrowLevel);
            case SkillType.Shooting:
                return GetSkillData(_shootings, GamePrefs.ShootingAttackLevel);
            case SkillType.SpecialSkill:
                return GetSkillData(_specialSkills, GamePrefs.SpecialSkillLevel);
            case SkillType.RunAttack:
                return GetSkillData(_runAttacks, GamePrefs.RunAttackLevel);
            case SkillType.HoldAction:
                // Hold action has no stored level and always uses its first entry.
                return GetSkillData(_holdActions, 1);
        }
        return null;
    }

    /// <summary>
    /// The level is offset by one to give the price of the next upgrade. Once a skill is at its
    /// highest level, the clamp returns the last entry's price again instead of failing.
    /// </summary>
    public BuyData GetBuyData(SkillType skill)
    {
        switch (skill)
        {
            case SkillType.AirAttack:
                return GetSkillData(_airAttacks, GamePrefs.AirAttackLevel + 1).BuyData;
            case SkillType.DoubleJump:
                return GetSkillData(_doubleJumps, GamePrefs.DoubleJumpLevel+1).BuyData;
            case SkillType.GroundAttack:
                return GetSkillData(_groundAttacks, GamePrefs.GroundAttackLevel+1).BuyData;
            case SkillType.HoldThrow:
                return GetSkillData(_holdThrows, GamePrefs.HoldThrowLevel+1).BuyData;
            case SkillType.Shooting:
                return GetSkillData(_shootings, GamePrefs.ShootingAttackLevel+1).BuyData;
            case SkillType.SpecialSkill:
                return GetSkillData(_specialSkills, GamePrefs.SpecialSkillLevel+1).BuyData;
            case SkillType.RunAttack:
                return GetSkillData(_runAttacks, GamePrefs.RunAttackLevel+1).BuyData;
            case SkillType.HoldAction:
                return GetSkillData(_holdActions, 1).BuyData;
        }
        // Skill types not handled above return null.
        return null;
    }
}

[Serializable]
public class ShopSkillData
{
    [SerializeField] private Sprite _icon;
    [SerializeField] private BuyData _buyData;
    [SerializeField] private int _unlockLevel;

    /// <summary>
    /// The unlock level is not set here and stays 0 for instances built this way.
    /// </summary>
    public ShopSkillData(Sprite sprite, BuyData buyData)
    {
        _icon = sprite;
        _buyData = buyData;
    }

    public Sprite Icon
    {
        get { return _icon; }
    }

    public BuyData BuyData
    {
        get { return _buyData; }
    }

    public int UnlockLevel
    {
        get { return _unlockLevel; }
    }
}
