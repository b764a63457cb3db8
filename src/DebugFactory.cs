using System;
using UnityEngine;

/// <summary>
/// Editor preview sprites of placed enemies, by enemy type and level.
/// </summary>
public class DebugFactory : SingletonScriptableObject<DebugFactory>
{
    [Serializable]
    public class EnemySprites
    {
        [SerializeField] private EnemyType _enemyType;
        [SerializeField, Tooltip("Level 1 first")] private Sprite[] _levels;

        public EnemyType EnemyType { get { return _enemyType; } }

        public Sprite[] Levels { get { return _levels; } }
    }

    [SerializeField] private EnemySprites[] _enemies;

    /// <summary>
    /// Null for a type with no sprites; a level past the list shows the last sprite.
    /// </summary>
    public Sprite GetEnemy(EnemyType type, int level)
    {
        if (_enemies == null)
        {
            return null;
        }
        for (int i = 0; i < _enemies.Length; i++)
        {
            var levels = _enemies[i].Levels;
            if (_enemies[i].EnemyType == type && levels != null && levels.Length > 0)
            {
                return levels[Mathf.Clamp(level, 1, levels.Length) - 1];
            }
        }
        return null;
    }
}
