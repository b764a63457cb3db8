using UnityEngine;

/// <summary>
/// Base player stats per player level (level 1 is entry 0) and the effect set for each level
/// range. Levels outside 1..count read the nearest end, so level 0 reads level 1.
/// </summary>
public class PlayerLevelConfig : SingletonScriptableObject<PlayerLevelConfig>
{
    [SerializeField] private PlayerLevelData[] _levelDatas = new PlayerLevelData[Configs.PlayerMaxLevel];

    [SerializeField, Tooltip("Sorted by FromLevel, the first starting at level 1")]
    private PlayerEffectConfig[] _effectConfigs;

    /// <summary>
    /// Data of the player's current level.
    /// </summary>
    public PlayerLevelData LevelData { get { return GetLevelData(GamePrefs.PlayerLevel); } }

    public PlayerLevelData GetLevelData(int level)
    {
        return _levelDatas[Mathf.Clamp(level, 1, _levelDatas.Length) - 1];
    }

    public int GetHP(int level) { return GetLevelData(level).Hp; }

    public int GetMana(int level) { return GetLevelData(level).Mana; }

    public int GetDamage(int level) { return GetLevelData(level).Damage; }

    /// <summary>
    /// Coins given on reaching the level.
    /// </summary>
    public int GetBonus(int level) { return GetLevelData(level).BonusCoin; }

    public int GetMaxHP() { return GetLevelData(_levelDatas.Length).Hp; }

    public int GetMaxMana() { return GetLevelData(_levelDatas.Length).Mana; }

    public int GetMaxDamage() { return GetLevelData(_levelDatas.Length).Damage; }

    /// <summary>
    /// The last effect set whose FromLevel is not above the level; the same object is returned for
    /// every level of its range.
    /// </summary>
    public PlayerEffectConfig GetEffectConfig(int level)
    {
        PlayerEffectConfig result = null;
        if (_effectConfigs != null)
        {
            for (int i = 0; i < _effectConfigs.Length; i++)
            {
                if (result == null || _effectConfigs[i].FromLevel <= level)
                {
                    result = _effectConfigs[i];
                }
            }
        }
        return result;
    }
}
