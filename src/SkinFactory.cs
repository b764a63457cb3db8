using System;
using UnityEngine;

/// <summary>
/// Enemy skins by enemy type and level. A skin is the set of sprites that replace the enemy's
/// default sprites (SkinController swaps each renderer's sprite for the skin sprite of the same
/// name).
/// </summary>
public class SkinFactory : SingletonScriptableObject<SkinFactory>
{
    [Serializable]
    public class LevelSkin
    {
        [SerializeField] private Sprite[] _sprites;

        public Sprite[] Sprites { get { return _sprites; } }
    }

    [Serializable]
    public class EnemySkins
    {
        [SerializeField] private EnemyType _enemyType;
        [SerializeField, Tooltip("Level 1 first")] private LevelSkin[] _levels;

        public EnemyType EnemyType { get { return _enemyType; } }

        public LevelSkin[] Levels { get { return _levels; } }
    }

    [SerializeField] private EnemySkins[] _skins;

    /// <summary>
    /// Sprites of the level's skin; a level past the list uses the last skin, and a type without
    /// skins gets an empty set, which leaves the enemy's sprites as they are.
    /// </summary>
    public Sprite[] GetSkin(EnemyType type, int level)
    {
        if (_skins != null)
        {
            for (int i = 0; i < _skins.Length; i++)
            {
                var levels = _skins[i].Levels;
                if (_skins[i].EnemyType == type && levels != null && levels.Length > 0)
                {
                    var sprites = levels[Mathf.Clamp(level, 1, levels.Length) - 1].Sprites;
                    return sprites ?? new Sprite[0];
                }
            }
        }
        return new Sprite[0];
    }
}
