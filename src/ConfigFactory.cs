using System;
using UnityEngine;

/// <summary>
/// Enemy configs by enemy type, difficulty and level. Each list holds one config per level,
/// level 1 first; a level past the list uses the last config.
/// </summary>
public class ConfigFactory : SingletonScriptableObject<ConfigFactory>
{
    [Serializable]
    public class SoldierConfigs
    {
        [SerializeField] private EnemyType _enemyType;
        [SerializeField] private DifficultType _difficultType = DifficultType.Normal;
        [SerializeField] private SoldierConfig[] _levels;

        public EnemyType EnemyType { get { return _enemyType; } }

        public DifficultType DifficultType { get { return _difficultType; } }

        public SoldierConfig GetConfig(int level)
        {
            return GetByLevel(_levels, level);
        }
    }

    [SerializeField] private SoldierConfigs[] _soldierConfigs;
    [SerializeField] private BirdConfig[] _birdConfigs;

    /// <summary>
    /// A difficulty with no configs of its own for the type falls back to the Normal ones; null if
    /// the type has none at all.
    /// </summary>
    public SoldierConfig GetSoldierConfig(EnemyType type, int level, DifficultType difficultType)
    {
        SoldierConfigs normal = null;
        for (int i = 0; i < _soldierConfigs.Length; i++)
        {
            var configs = _soldierConfigs[i];
            if (configs.EnemyType != type)
            {
                continue;
            }
            if (configs.DifficultType == difficultType)
            {
                return configs.GetConfig(level);
            }
            if (configs.DifficultType == DifficultType.Normal)
            {
                normal = configs;
            }
        }
        return normal != null ? normal.GetConfig(level) : null;
    }

    public BirdConfig GetBirdConfig(int level)
    {
        return GetByLevel(_birdConfigs, level);
    }

    private static T GetByLevel<T>(T[] configs, int level) where T : class
    {
        if (configs == null || configs.Length == 0)
        {
            return null;
        }
        return configs[Mathf.Clamp(level, 1, configs.Length) - 1];
    }
}
