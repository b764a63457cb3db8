/// <summary>
/// Skill levels and shop notification flags. SkillType.IsMaxLevel lives in ExtensionMethods.
/// Each skill owns the bit 1 &lt;&lt; (int)skill of GamePrefs.SkillNotificationFlags and
/// SkillUnlockNewFlags (the SkillTypeFlag values).
/// </summary>
public static class SkillTypeExtensions
{
    /// <summary>
    /// Saved level plus offset; GetLevel(1) is the next level. HoldAction has a single tier and
    /// reads as level 1. None has no level and returns -1.
    /// </summary>
    public static int GetLevel(this SkillType skill, int offset = 0)
    {
        int level;
        switch (skill)
        {
            case SkillType.GroundAttack:
                level = GamePrefs.GroundAttackLevel;
                break;
            case SkillType.AirAttack:
                level = GamePrefs.AirAttackLevel;
                break;
            case SkillType.DoubleJump:
                level = GamePrefs.DoubleJumpLevel;
                break;
            case SkillType.HoldThrow:
                level = GamePrefs.HoldThrowLevel;
                break;
            case SkillType.SpecialSkill:
                level = GamePrefs.SpecialSkillLevel;
                break;
            case SkillType.Shooting:
                level = GamePrefs.ShootingAttackLevel;
                break;
            case SkillType.RunAttack:
                level = GamePrefs.RunAttackLevel;
                break;
            case SkillType.HoldAction:
                level = 1;
                break;
            default:
                return -1;
        }
        return level + offset;
    }

    /// <summary>
    /// The caps GamePrefs clamps each saved level to. None has no level and returns 0.
    /// </summary>
    public static int GetMaxLevel(this SkillType skill)
    {
        switch (skill)
        {
            case SkillType.GroundAttack:
                return 5;
            case SkillType.AirAttack:
                return 3;
            case SkillType.DoubleJump:
                return Configs.DoubleJumpMaxLevel;
            case SkillType.HoldThrow:
                return Configs.HoldThrowMaxLevel;
            case SkillType.SpecialSkill:
                return Configs.SpecialSkillMaxLevel;
            case SkillType.Shooting:
                return 5;
            case SkillType.RunAttack:
                return Configs.RunAttackMaxLevel;
            case SkillType.HoldAction:
                return 1;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Records whether the player has been told this skill can be upgraded. The shop sets it when
    /// the skill is selected and after a purchase, and clears it after a purchase that leaves the
    /// next level unaffordable, so the badge comes back once it can be bought.
    /// </summary>
    public static void SetNotifyState(this SkillType skill, bool notified)
    {
        GamePrefs.SkillNotificationFlags = SetFlag(GamePrefs.SkillNotificationFlags, skill, notified);
    }

    /// <summary>
    /// True when there is no upgrade badge to show: the player was already told, or the skill
    /// cannot be upgraded now (locked by player level, at max level, or the next level cannot be
    /// bought).
    /// </summary>
    public static bool UpgradeableNotified(this SkillType skill)
    {
        if (HasFlag(GamePrefs.SkillNotificationFlags, skill))
        {
            return true;
        }

        return !IsUnlockedByPlayerLevel(skill)
            || skill.GetLevel() >= skill.GetMaxLevel()
            || !SkillConfig.GetBuyData(skill).CanBuy;
    }

    /// <summary>
    /// True when there is no "new skill" popup to show: it was shown already, or the player level
    /// has not reached the skill's unlock level yet.
    /// </summary>
    public static bool UnlockNewShowed(this SkillType skill)
    {
        return HasFlag(GamePrefs.SkillUnlockNewFlags, skill) || !IsUnlockedByPlayerLevel(skill);
    }

    public static void SetUnlockNewShowed(this SkillType skill)
    {
        GamePrefs.SkillUnlockNewFlags = SetFlag(GamePrefs.SkillUnlockNewFlags, skill, true);
    }

    private static ShopSkillConfig SkillConfig
    {
        get { return SingletonScriptableObject<ShopConfig>.Instance.SkillConfig; }
    }

    /// <summary>
    /// The shop's lock rule: the skill's unlock level against the player level.
    /// </summary>
    private static bool IsUnlockedByPlayerLevel(SkillType skill)
    {
        ShopSkillData data = SkillConfig.GetSkillData(skill);
        return data != null && GamePrefs.PlayerLevel >= data.UnlockLevel;
    }

    private static SkillTypeFlag ToFlag(SkillType skill)
    {
        return skill == SkillType.None ? SkillTypeFlag.None : (SkillTypeFlag)(1 << (int)skill);
    }

    private static bool HasFlag(SkillTypeFlag flags, SkillType skill)
    {
        SkillTypeFlag flag = ToFlag(skill);
        return flag != SkillTypeFlag.None && (flags & flag) == flag;
    }

    private static SkillTypeFlag SetFlag(SkillTypeFlag flags, SkillType skill, bool value)
    {
        SkillTypeFlag flag = ToFlag(skill);
        return value ? flags | flag : flags & ~flag;
    }
}
