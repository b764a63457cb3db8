/*
 * Holds the player's current stats. Each stat is a base value from the level and weapon configs
 * plus bonuses from the worn hat and shirt, and level and stars are kept in GamePrefs. Init must
 * run before any stat property is read, because it creates the BonusInfo objects; it then fills
 * the bases with UpdateBase and the bonuses with UpdateBonus. AddStar turns stars into levels and
 * refreshes the bases, and the cost helpers read the same level config to report how many stars
 * further levels need.
 */
using UnityEngine;

public static class PCInfo
{
    // 屬性
    private static BonusInfo _damageInfo;
    private static BonusInfo _criticalInfo;
    private static BonusInfo _hpInfo;
    private static BonusInfo _manaInfo;
    private static BonusInfo _gunDamageInfo;
    private static BonusInfo _ammoInfo;

    public static BonusInfo DamageInfo { get { return _damageInfo; } }
    public static BonusInfo CriticalInfo { get { return _criticalInfo; } }
    public static BonusInfo HPInfo { get { return _hpInfo; } }
    public static BonusInfo ManaInfo { get { return _manaInfo; } }
    public static BonusInfo GunDamageInfo { get { return _gunDamageInfo; } }
    public static BonusInfo AmmoInfo { get { return _ammoInfo; } }

    public static int Damage { get { return _damageInfo.FinalBonus; } }
    public static int BaseDamage { get { return _damageInfo.Base; } }
    public static int Critical { get { return _criticalInfo.FinalBonus; } }
    public static int HP { get { return _hpInfo.FinalBonus; } }
    /// <summary>
    /// Gives -1 instead of the mana value while the special skill level is not unlocked.
    /// </summary>
    public static int Mana { get { return Configs.IsSkillUnlockUse(GamePrefs.SpecialSkillLevel) ? _manaInfo.FinalBonus : -1; } }
    public static int GunDamage { get { return _gunDamageInfo.FinalBonus; } }
    /// <summary>
    /// Ammo reads as 0 until the shooting level is unlocked.
    /// </summary>
    public static int Ammo { get { return Configs.IsSkillUnlockUse(GamePrefs.ShootingAttackLevel) ? _ammoInfo.FinalBonus : 0; } }

    public static int Weight { get { return SingletonScriptableObject<PlayerLevelConfig>.Instance.LevelData.Weight; } }

    public static void Init()
    {
        _damageInfo = new BonusInfo(0, 0, 0);
        _hpInfo = new BonusInfo(0, 0, 0);
        _manaInfo = new BonusInfo(0, 0, 0);
        _criticalInfo = new BonusInfo(0, 0, 0);
        _gunDamageInfo = new BonusInfo(0, 0, 0);
        _ammoInfo = new BonusInfo(0, 0, 0);
        UpdateBase();
        UpdateBonus();
    }

    public static void UpdateBase()
    {
        var levelData = SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(GamePrefs.PlayerLevel);
        _damageInfo.Base = levelData.Damage;
        _hpInfo.Base = levelData.Hp;
        _manaInfo.Base = levelData.Mana;

        var groundAttackData = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetGroundAttackData(GamePrefs.GroundAttackLevel);
        // The critical base is the damage of the last ground attack entry, computed from the
        // current level's damage.
        _criticalInfo.Base = groundAttackData[groundAttackData.Length - 1].GetDamage(levelData.Damage);

        var gunData = SingletonScriptableObject<PlayerConfig>.Instance.GetGunData(GamePrefs.ShootingAttackLevel);
        // With no gun data for the shooting level, gun damage and ammo keep their previous bases.
        if (gunData != null)
        {
            _gunDamageInfo.Base = gunData.NormalBullet.Damage;
            _ammoInfo.Base = gunData.Ammo;
        }
    }

    public static void UpdateBonus()
    {
        // Bonuses are cleared first so that repeated calls do not stack.
        _damageInfo.ClearBonus();
        _hpInfo.ClearBonus();
        _manaInfo.ClearBonus();
        _criticalInfo.ClearBonus();
        _gunDamageInfo.ClearBonus();
        _ammoInfo.ClearBonus();
        // Hat and shirt are looked up through separate combo indices, and both add to the same six
        // stats.
        AddCostumeBonus(SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.Combos[GamePrefs.PlayerHatIndex].HatBonusData);
        AddCostumeBonus(SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.Combos[GamePrefs.PlayerShirtIndex].ShirtBonusData);
    }

    private static void AddCostumeBonus(CostumeBonusData costumeBonus)
    {
        _damageInfo.AddBonus(costumeBonus.Damage);
        _criticalInfo.AddBonus(costumeBonus.Critical);
        _ammoInfo.AddBonus(costumeBonus.Ammo);
        _gunDamageInfo.AddBonus(costumeBonus.GunDamage);
        _hpInfo.AddBonus(costumeBonus.HP);
        _manaInfo.AddBonus(costumeBonus.Mana);
    }

    public static int Level { get { return GamePrefs.PlayerLevel; } }
    public static bool IsMaxLevel { get { return Level >= Configs.PlayerMaxLevel; } }

    public static int Exp { get { return GamePrefs.Star; } }

    /// <summary>
    /// Adds stars and spends them on as many level-ups as they cover, keeping the remainder. At
    /// level 1 with 3 stars, adding 10 gives 13. If level 2 costs 5, the player reaches level 2
    /// with 8 left; if level 3 costs 10, the loop stops there. At the max level the loop does not
    /// run and all stars are kept.
    /// </summary>
    public static void AddStar(int star)
    {
        var self = GamePrefs.Star + star;
        var playerLevel = GamePrefs.PlayerLevel;
        // i tracks the level being left and advances in step with playerLevel, so
        // ExpToNextLevel(i) is the cost of each next step.
        for (int i = Level; i < Configs.PlayerMaxLevel; ++i)
        {
            var exp = ExpToNextLevel(i);
            if (exp <= self)
            {
                self -= exp;
                ++playerLevel;
            }
            else
            {
                break;
            }
        }
        GamePrefs.PlayerLevel = playerLevel;
        GamePrefs.Star = self;

        // Listeners receive the number of stars added, not the new total. Only the bases are
        // refreshed, since UpdateBonus reads costume indices and not the level.
        Messenger.Broadcast<int>(EventID.ExpChanged, star);
        UpdateBase();
    }

    // 取得升至下一級所需經驗
    public static int ExpToNextLevel(int level = -1)
    {
        // Zero or negative, including the default -1, means the current level.
        if (level <= 0)
        {
            level = GamePrefs.PlayerLevel;
        }

        if (level >= Configs.PlayerMaxLevel)
        {
            return 0;
        }

        // The cost of leaving a level is stored on the next level's data.
        return SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(level + 1).Exp;
    }

    public static int TotalStarToLevelUp(int numLevelUp = 1)
    {
        // Sums the costs of the next numLevelUp levels, capped at the max level, and subtracts the
        // stars already held. At level 3 with a max of 5, a request for 4 is clamped to 5 and adds
        // the costs stored on levels 4 and 5.
        if (IsMaxLevel || numLevelUp <= 0)
        {
            return 0;
        }
        var l = Mathf.Clamp(Level + numLevelUp, 1, Configs.PlayerMaxLevel);
        var totalExp = 0;
        for (int i = Level + 1; i <= l; ++i)
        {
            totalExp += SingletonScriptableObject<PlayerLevelConfig>.Instance.GetLevelData(i).Exp;
        }
        return totalExp - GamePrefs.Star;
    }
}
