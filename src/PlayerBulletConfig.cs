/*
 * Holds the per-level attack tables for the player's ground combo, air attacks, double jump,
 * special skill, hold-and-throw and revive. It turns a bullet type and level into a damage value
 * or a force. Damage is the player's base damage times the entry's DamageFactor, truncated to an
 * int. A level of 0 generally means the level saved in GamePrefs.
 */
using UnityEngine;

public class PlayerBulletConfig : SingletonScriptableObject<PlayerBulletConfig>
{
    [Header("Ground Attack")]
    
    [SerializeField]
    private BulletData[] _level1 = null;
    
    [SerializeField]
    private BulletData[] _level2 = null;
    
    [SerializeField]
    private BulletData[] _level3 = null;
    
    [SerializeField]
    private BulletData[] _level4 = null;
    
    [SerializeField]
    private BulletData[] _level5 = null;

    [Header("Others")]

    [SerializeField]
    private BulletData _revive = null;
    
    [SerializeField]
    private BulletData[] _airAttacks = new BulletData[4];

    [SerializeField]
    private BulletData[] _doubleJumps = new BulletData[Configs.DoubleJumpMaxLevel];
    
    [SerializeField]
    private BulletData[] _specialSkills = new BulletData[Configs.SpecialSkillMaxLevel];

    [SerializeField]
    private BulletData[] _holdThrows = new BulletData[Configs.HoldThrowMaxLevel];

    [SerializeField]
    private BulletData[] _holdThrowBullets = new BulletData[Configs.HoldThrowMaxLevel];
    
    public BulletData[] GetGroundAttackData(int level = 0)
    {
        // Any level outside 1 to 5 falls back to the level 1 table.
        switch (level == 0 ? GamePrefs.GroundAttackLevel : level)
        {
            case 1:
                return _level1;
            case 2:
                return _level2;
            case 3:
                return _level3;
            case 4:
                return _level4;
            case 5:
                return _level5;
            default:
                return _level1;
        }
    }
    
    public BulletData[] GetAirAttackData(int level)
    {
        // Level 3 returns two entries, so at that level an air attack spawns two hits.
        level = Mathf.Clamp(level, 1, 3);
        if (level == 1)
        {
            return new [] { _airAttacks[0] };
        }
        else if (level == 2)
        {
            return new [] { _airAttacks[1] };
        }
        else if (level == 3)
        {
            return new [] { _airAttacks[2], _airAttacks[3] };
        }
        return null;
    }
    
    public BulletData GetHoldThrowData(int level)
    {
        return _holdThrows.Get(level - 1);
    }
    
    public BulletData GetSpecialAttackData(int level)
    {
        return _specialSkills.Get(level - 1);
    }
    
    public BulletData GetDoubleJumpAttackData(int level)
    {
        return _doubleJumps.Get(level - 1);
    }

    /// <summary>
    /// Sums each hit's damage before truncating. With a base damage of 10 and factors 1.0, 1.2 and
    /// 1.5, the total is 37.
    /// </summary>
    public int GetDamageByTotalHitGA(int level)
    {
        var damage = PCInfo.Damage;
        var total = 0f;
        var datas = GetGroundAttackData(level);
        for (var i = 0; i < datas.Length; i++)
        {
            total += damage * datas[i].DamageFactor;
        }
        return (int)total;
    }

    private BulletData GetHit(int hit)
    {
        // Always uses the saved ground-attack level. The table needs at least hit + 1 entries.
        return GetGroundAttackData()[hit];
    }
    private BulletData Hit1() { return GetHit(0); }
    private BulletData Hit2() { return GetHit(1); }
    private BulletData Hit3() { return GetHit(2); }
    private BulletData Hit4() { return GetHit(3); }
    private BulletData Hit5() { return GetHit(4); }

    public int GetDamage(PlayerBulletType type, int level = 0)
    {
        if (type == PlayerBulletType.Unknown)
        {
            // Unknown bullets deal a flat 1, ignoring player damage.
            return 1;
        }
        var damage = PCInfo.Damage;
        var factor = 1f;
        int index;
        if (type == PlayerBulletType.AirAttack)
        {
            index = level == 0 ? GamePrefs.AirAttackLevel : level;
            factor = _airAttacks[index - 1].DamageFactor;
        }
        else if (type == PlayerBulletType.AirAttack2)
        {
            factor = _airAttacks[3].DamageFactor;
        }
        else if (type == PlayerBulletType.DoubleJump)
        {
            index = level == 0 ? GamePrefs.DoubleJumpLevel : level;
            // Locked skills deal 0. The clamp below keeps the index at or below the table size.
            if (!Configs.IsSkillUnlockUse(index))
            {
                return 0;
            }
            index = Mathf.Clamp(index, 0, Configs.DoubleJumpMaxLevel);
			factor = _doubleJumps[index - 1].DamageFactor;

        }
        else if (type == PlayerBulletType.SpecialSkill)
        {
            index = level == 0 ? GamePrefs.SpecialSkillLevel : level;
            if (!Configs.IsSkillUnlockUse(index))
            {
                return 0;
            }
            index = Mathf.Clamp(index, 0, Configs.SpecialSkillMaxLevel);
			factor = _specialSkills[index - 1].DamageFactor;
        }
        else if (type == PlayerBulletType.HoldAndThrow)
        {
            index = level == 0 ? GamePrefs.HoldThrowLevel : level;
            if (!Configs.IsSkillUnlockUse(index))
            {
                return 0;
            }
            index = Mathf.Clamp(index, 0, Configs.HoldThrowMaxLevel);
			factor = _holdThrows[index - 1].DamageFactor;
        }
        else if (type == PlayerBulletType.GroundAttack1)
        {
            factor = Hit1().DamageFactor;
        }
        else if (type == PlayerBulletType.GroundAttack2)
        {
            factor = Hit2().DamageFactor;
        }
        else if (type == PlayerBulletType.GroundAttack3)
        {
            factor = Hit3().DamageFactor;
        }
        else if(type == PlayerBulletType.GroundAttack4)
        {
            factor = Hit4().DamageFactor;
        }
        else if (type == PlayerBulletType.GroundAttack5)
        {
            factor = Hit5().DamageFactor;
        }
        // Types not matched above keep a factor of 1 and deal full base damage. A base of 25 with
        // a factor of 1.5 gives 37.
        return (int)(damage * factor);
    }
    
    /// <summary>
    /// Unlike GetDamage, this takes no level and always uses the saved levels. Types not matched,
    /// and locked skills, give a force of 1.
    /// </summary>
    public int GetForce(PlayerBulletType type)
    {
        var force = 1;
        if (type == PlayerBulletType.Unknown)
        {
            return force;
        }
        else if (type == PlayerBulletType.AirAttack)
        {
            if (!Configs.IsSkillUnlockUse(GamePrefs.AirAttackLevel))
            {
                return force;
            }
            force = _airAttacks[GamePrefs.AirAttackLevel - 1].Force;
        }
        else if (type == PlayerBulletType.AirAttack2)
        {
            force = _airAttacks[3].Force;
        }
        else if (type == PlayerBulletType.DoubleJump)
        {
            if (!Configs.IsSkillUnlockUse(GamePrefs.DoubleJumpLevel))
            {
                return force;
            }
            force = _doubleJumps[GamePrefs.DoubleJumpLevel - 1].Force;
        }
        else if (type == PlayerBulletType.SpecialSkill)
        {
            // The special skill uses a fixed force of 1000 instead of its table entry.
            return 1000;
        }
        else if (type == PlayerBulletType.HoldAndThrow)
        {
            if (!Configs.IsSkillUnlockUse(GamePrefs.HoldThrowLevel))
            {
                return force;
            }
			force = _holdThrows[GamePrefs.HoldThrowLevel - 1].Force;
        }
        else if (type == PlayerBulletType.GroundAttack1)
        {
            force = Hit1().Force;
        }
        else if (type == PlayerBulletType.GroundAttack2)
        {
            force = Hit2().Force;
        }
        else if (type == PlayerBulletType.GroundAttack3)
        {
            force = Hit3().Force;
        }
        else if(type == PlayerBulletType.GroundAttack4)
        {
            force = Hit4().Force;
        }
        else if (type == PlayerBulletType.GroundAttack5)
        {
            force = Hit5().Force;
        }
        return force;
    }
    
    public void GetReviveBullet(out int damage, out int force)
    {
        damage = _revive.GetDamage(PCInfo.Damage);
        force = _revive.Force;
    }

    /// <summary>
    /// Reads the thrown object and the bullet it releases from parallel tables at the same saved
    /// hold-throw level.
    /// </summary>
    public void GetHoldThrowDamage(out int damage, out int force, out int bulletDamage, out int bulletForce)
    {
        var level = GamePrefs.HoldThrowLevel;
        var dmg = PCInfo.Damage;
        var info = _holdThrows[level - 1];
        damage = info.GetDamage(dmg);
        force = info.Force;
        var bullet = _holdThrowBullets[level - 1];
        bulletDamage = bullet.GetDamage(dmg);
        bulletForce = bullet.Force;
    }
}
