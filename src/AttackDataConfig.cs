using System;
using UnityEngine;

/// <summary>
/// Per-level attack settings of the base player. As elsewhere in the configs, a level of 0 or less
/// means the level the player has now; levels above the data use the last entry.
/// </summary>
[Serializable]
public class AttackDataConfig
{
    [Header("Ground Attack")]
    [SerializeField] private AttackData[] _level1;
    [SerializeField] private AttackData[] _level2;
    [SerializeField] private AttackData[] _level3;
    [SerializeField] private AttackData[] _level4;
    [SerializeField] private AttackData[] _level5;

    /// <summary>
    /// One gun per shooting level, level 1 first; a locked (0) or unknown level has no gun.
    /// </summary>
    [Header("Shooting")]
    [SerializeField] private GunData[] _gunDatas;

    [Header("Special Skill")]
    [SerializeField] private int[] _manaUseSpecialSkills;

    [Header("Hold Throw")]
    [SerializeField] private float[] _throwFallSlideDistances;

    /// <summary>
    /// Level 0 means the saved ground attack level; an unknown level falls back to level 1, as in
    /// PlayerBulletConfig.GetGroundAttackData.
    /// </summary>
    public AttackData[] GetAttackDatas(int level = 0)
    {
        switch (level <= 0 ? GamePrefs.GroundAttackLevel : level)
        {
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

    public AttackData Hit1() { return GetHit(0); }
    public AttackData Hit2() { return GetHit(1); }
    public AttackData Hit3() { return GetHit(2); }
    public AttackData Hit4() { return GetHit(3); }
    public AttackData Hit5() { return GetHit(4); }

    /// <summary>
    /// Null when the level has no gun (shooting locked, or past the configured levels).
    /// </summary>
    public GunData GetGunData(int level)
    {
        if (_gunDatas == null || level < 1 || level > _gunDatas.Length)
        {
            return null;
        }
        return _gunDatas[level - 1];
    }

    public int GetManaUseSpecialSkill(int level)
    {
        if (level <= 0)
        {
            level = GamePrefs.SpecialSkillLevel;
        }
        return GetByLevel(_manaUseSpecialSkills, level);
    }

    public float GetThrowFallSlideDistance(int level)
    {
        if (level <= 0)
        {
            level = GamePrefs.HoldThrowLevel;
        }
        return GetByLevel(_throwFallSlideDistances, level);
    }

    /// <summary>
    /// Hit of the combo at the saved ground attack level, or null past the combo's end.
    /// </summary>
    private AttackData GetHit(int index)
    {
        var datas = GetAttackDatas();
        if (datas == null || index >= datas.Length)
        {
            return null;
        }
        return datas[index];
    }

    /// <summary>
    /// Level 1 reads entry 0; levels are clamped to the entries there are, and no entries give 0.
    /// </summary>
    private static T GetByLevel<T>(T[] values, int level)
    {
        if (values == null || values.Length == 0)
        {
            return default(T);
        }
        return values[Mathf.Clamp(level - 1, 0, values.Length - 1)];
    }
}
