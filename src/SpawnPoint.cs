/*
 * Placement marker for one enemy. It deactivates itself on Awake and creates an enemy only when
 * SpawnEnemy is called. In the editor, OnValidate keeps the level in range, renames the object
 * after type and level, and shows a matching sprite.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SpawnPoint : MonoBehaviour
{
    [SerializeField] private EnemyType _enemyType;
    [SerializeField] private int _level;
    [SerializeField] private bool _isRight;
    [SerializeField] private bool _isIdle;

    private void Awake()
    {
        gameObject.SetActive(false);
    }

    public EnemyType EnemyType
    {
        get { return _enemyType; }
    }

    public int Level
    {
        get { return _level; }
    }

    public bool IsRight
    {
        get { return _isRight; }
    }

    public bool IsIdle
    {
        get { return _isIdle; }
    }

    /// <summary>
    /// Creates the enemy at this point under the same parent. Soldiers always use Normal
    /// difficulty. Snails walk unless IsIdle is set, and worms use IsRight as InitDown.
    /// </summary>
    public Enemy SpawnEnemy()
    {
        GameObject prefab = SingletonScriptableObject<PrefabFactory>.Instance.GetEnemy(_enemyType);
        Enemy enemy = prefab.Create(transform.parent, transform.position).GetComponent<Enemy>();
        if (_enemyType.IsSoldier())
        {
            Soldier soldier = (Soldier) enemy;
            SoldierConfig soldierConfig =
                SingletonScriptableObject<ConfigFactory>.Instance.GetSoldierConfig(_enemyType, _level,
                    DifficultType.Normal);
            soldier.Construct(soldierConfig, _level);
            soldier.InitRight = IsRight;
            soldier.InitIdle = IsIdle;
        }
        else if (_enemyType == EnemyType.Bird)
        {
            Bird bird = (Bird) enemy;
            BirdConfig birdConfig = SingletonScriptableObject<ConfigFactory>.Instance.GetBirdConfig(_level);
            bird.Construct(birdConfig, Level);
        }
        else if (_enemyType == EnemyType.Snail)
        {
            Shield shield = (Shield) enemy;
            shield.InitRight = IsRight;
            shield.InitWalk = !IsIdle;
        }
        else if (_enemyType == EnemyType.Worm)
        {
            Worm worm = (Worm) enemy;
            worm.InitDown = IsRight;
        }
        else if (_enemyType == EnemyType.Chicken)
        {
            Chicken chicken = (Chicken) enemy;
            chicken.InitRight = IsRight;
        }

        return enemy;
    }

    private void OnValidate()
    {
        // Prefab assets are left untouched; only scene instances are adjusted.
        if (gameObject.IsPrefab())
        {
            return;
        }

        // Keeps the level between 1 and Configs.EnemyMaxLevel; for example, 0 becomes 1.
        _level = Mathf.Clamp(_level, 1, Configs.EnemyMaxLevel);

        // For example, a Chicken at level 2 is renamed "ChickenLv2".
        name = string.Format("{0}Lv{1}", _enemyType, _level);
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        DebugFactory debugFactory = SingletonScriptableObject<DebugFactory>.Instance;
        // The sprite only changes when a DebugFactory instance exists.
        if (debugFactory != null)
        {
            spriteRenderer.sprite = debugFactory.GetEnemy(_enemyType, _level);
        }
    }

    private void OnDrawGizmosSelected()
    {
        // Draws the sprite's bounds in green while the object is selected.
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            GizmosHelper.DrawBounds(spriteRenderer.bounds, Color.green);
        }
    }
}
