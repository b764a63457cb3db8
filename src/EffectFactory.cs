/*
 * Acts as a table of effect prefabs set in the inspector, grouped by header into common, burned,
 * rhino, text, UI, item-collect and platform effects. Most prefabs are handed out unchanged
 * through read-only properties. Item effects are picked by ItemType through two switches, and
 * platform effects are picked from an array by the platform collider's width in tiles through
 * GetByWidth. An unmatched item type, or an empty or unassigned platform array, gives null.
 */
using UnityEngine;

/// <summary>
/// Prefab table of the visual effects that EffectManager and the entities spawn.
/// </summary>
public class EffectFactory : SingletonScriptableObject<EffectFactory>
{
    [Header("Common")]
    [SerializeField] private GameObject _damagedEffect;
    [SerializeField] private GameObject _jumpEffect;
    [SerializeField] private GameObject _landingEffect;
    [SerializeField] private GameObject _landing;
    [SerializeField] private GameObject _enemyAppear;
    [SerializeField] private GameObject _enemyHitPlatform;
    [SerializeField] private GameObject _enemySlide;
    [SerializeField] private GameObject _enemyStun;
    [SerializeField] private GameObject _standAttack;
    [SerializeField] private GameObject _standAttackUp;
    [SerializeField] private GameObject _callStone;
    [SerializeField] private GameObject _stoneHitEffect;
    [SerializeField] private GameObject _laserElectric;
    [SerializeField] private GameObject _flameGunEffect;
    [SerializeField] private GameObject _checkpointAppear;
    [SerializeField] private GameObject _roadSignAppear;
    [SerializeField] private GameObject _collectSecretItem;
    [SerializeField] private GameObject _mapOverlay;

    /// <summary>
    /// Burned prefabs exist only for the wolf and the bird, and no method chooses among them, so
    /// callers read each property directly.
    /// </summary>
    [Header("Burned")]
    [SerializeField] private GameObject _wolfBurned;
    [SerializeField] private GameObject _birdBurned;

    [Header("Rhino")]
    [SerializeField] private GameObject _rhinoAttack;
    [SerializeField] private GameObject _rhinoAttackUp;
    [SerializeField] private GameObject _rhinoCrawlAttackHit;
    [SerializeField] private GameObject _rhinoCrawlAttackPrepare;
    [SerializeField] private GameObject _rhinoDie;
    [SerializeField] private GameObject _rhinoStandUp;
    [SerializeField] private GameObject _rhinoStun;

    [Header("Text")]
    [SerializeField] private GameObject _textNormalDamage;
    /// <summary>
    /// There is one prefab for normal damage numbers and one for critical ones, and nothing here
    /// chooses between them, so the caller does.
    /// </summary>
    [SerializeField] private GameObject _textCriticalDamage;

    [Header("UI")]
    [SerializeField] private GameObject _button;
    [SerializeField] private GameObject _breakLock;
    [SerializeField] private GameObject _unlockUse;
    [SerializeField] private GameObject _selectedItem;
    [SerializeField] private GameObject _shopUnlockNew;
    [SerializeField] private GameObject _finishProgress;
    [SerializeField] private GameObject _fXStarCollect;
    [SerializeField] private GameObject _fXBoosterDamage;
    [SerializeField] private GameObject _fxOpenChest;
    [SerializeField] private GameObject _fXBuyHP;
    [SerializeField] private GameObject _fXBuyMana;
    [SerializeField] private GameObject _hPTrail;
    [SerializeField] private GameObject _manaTrail;

    [Header("Item Collect")]
    [SerializeField] private GameObject _coinCollect;
    [SerializeField] private GameObject _gemCollect;
    [SerializeField] private GameObject _hpCollect;
    [SerializeField] private GameObject _manaCollect;
    [SerializeField] private GameObject _ammoCollect;
    /// <summary>
    /// The tooltip covers only _hpCollectChild, but the mana and ammo fields below are its
    /// counterparts, returned by GetItemEffectChild for Mana and Gun.
    /// </summary>
    [SerializeField, Tooltip("Played on the player when the item is collected")]
    private GameObject _hpCollectChild;
    [SerializeField] private GameObject _manaCollectChild;
    [SerializeField] private GameObject _ammoCollectChild;

    [Header("Platform")]
    [SerializeField, Tooltip("One per platform width in tiles, 1 tile first")]
    private GameObject[] _platformAppears;
    /// <summary>
    /// This array must be ordered by width like _platformAppears, because GetByWidth indexes both
    /// arrays the same way.
    /// </summary>
    [SerializeField, Tooltip("One per platform width in tiles, 1 tile first")]
    private GameObject[] _platformDisappears;

    public GameObject DamagedEffect => _damagedEffect;
    public GameObject JumpEffect => _jumpEffect;
    public GameObject LandingEffect => _landingEffect;
    public GameObject Landing => _landing;
    public GameObject EnemyAppear => _enemyAppear;
    public GameObject EnemyHitPlatform => _enemyHitPlatform;
    public GameObject EnemySlide => _enemySlide;
    public GameObject EnemyStun => _enemyStun;
    public GameObject StandAttack => _standAttack;
    public GameObject StandAttackUp => _standAttackUp;
    public GameObject CallStone => _callStone;
    public GameObject StoneHitEffect => _stoneHitEffect;
    public GameObject LaserElectric => _laserElectric;
    public GameObject FlameGunEffect => _flameGunEffect;
    public GameObject CheckpointAppear => _checkpointAppear;
    public GameObject RoadSignAppear => _roadSignAppear;
    public GameObject CollectSecretItem => _collectSecretItem;
    public GameObject MapOverlay => _mapOverlay;

    public GameObject WolfBurned => _wolfBurned;
    public GameObject BirdBurned => _birdBurned;

    public GameObject RhinoAttack => _rhinoAttack;
    public GameObject RhinoAttackUp => _rhinoAttackUp;
    public GameObject RhinoCrawlAttackHit => _rhinoCrawlAttackHit;
    public GameObject RhinoCrawlAttackPrepare => _rhinoCrawlAttackPrepare;
    public GameObject RhinoDie => _rhinoDie;
    public GameObject RhinoStandUp => _rhinoStandUp;
    public GameObject RhinoStun => _rhinoStun;

    public GameObject TextNormalDamage => _textNormalDamage;
    public GameObject TextCriticalDamage => _textCriticalDamage;

    public GameObject Button => _button;
    public GameObject BreakLock => _breakLock;
    public GameObject UnlockUse => _unlockUse;
    public GameObject SelectedItem => _selectedItem;
    public GameObject ShopUnlockNew => _shopUnlockNew;
    public GameObject FinishProgress => _finishProgress;
    public GameObject FXStarCollect => _fXStarCollect;
    public GameObject FXBoosterDamage => _fXBoosterDamage;
    public GameObject FxOpenChest => _fxOpenChest;
    public GameObject FXBuyHP => _fXBuyHP;
    public GameObject FXBuyMana => _fXBuyMana;
    public GameObject HPTrail => _hPTrail;
    public GameObject ManaTrail => _manaTrail;

    /// <summary>
    /// Only the appear array is exposed directly; the disappear array is reached only through
    /// GetPlatformDisappear.
    /// </summary>
    public GameObject[] PlatformAppears => _platformAppears;

    /// <summary>
    /// Effect played where an item of this type is collected; null for types without one.
    /// </summary>
    public GameObject GetItemEffect(ItemType type)
    {
        switch (type)
        {
            case ItemType.Coin:
                return _coinCollect;
            case ItemType.Gem:
                return _gemCollect;
            case ItemType.Hp:
                return _hpCollect;
            case ItemType.Mana:
                return _manaCollect;
            // ItemType.Gun is paired with the ammo prefab.
            case ItemType.Gun:
                return _ammoCollect;
            // Every other ItemType returns null, so callers must allow for a missing effect.
            default:
                return null;
        }
    }

    /// <summary>
    /// Second effect played on the player for items that refill it (HP, mana, ammo); null for
    /// the others.
    /// </summary>
    public GameObject GetItemEffectChild(ItemType type)
    {
        // Coin and Gem fall to default here, so they get only the prefab from GetItemEffect.
        switch (type)
        {
            case ItemType.Hp:
                return _hpCollectChild;
            case ItemType.Mana:
                return _manaCollectChild;
            case ItemType.Gun:
                return _ammoCollectChild;
            default:
                return null;
        }
    }

    /// <summary>
    /// Effect sized to the platform: its width in tiles, rounded, picks the entry (1 tile reads
    /// entry 0); wider platforms than the list use the last entry.
    /// </summary>
    public GameObject GetPlatformAppear(Collider2D platform)
    {
        return GetByWidth(_platformAppears, platform);
    }

    public GameObject GetPlatformDisappear(Collider2D platform)
    {
        // Appear and disappear share GetByWidth, so both follow the same width-to-index rule.
        return GetByWidth(_platformDisappears, platform);
    }

    /// <summary>
    /// Width is read from the collider's world-space bounds, so scaling or rotating the platform
    /// changes which entry is chosen.
    /// </summary>
    private static GameObject GetByWidth(GameObject[] prefabs, Collider2D platform)
    {
        // An empty or unassigned array returns null before the platform is read, so in that case
        // the collider is never touched.
        if (prefabs == null || prefabs.Length == 0)
        {
            return null;
        }
        // A collider 3.4 tiles wide rounds to 3 and picks index 2. A width of 2.5 tiles rounds to
        // 2, since Mathf.RoundToInt sends halves to the even number, and picks index 1.
        int columns = Mathf.RoundToInt(platform.bounds.size.x / Configs.TileWidth);
        // The clamp covers both ends. Widths under half a tile round to 0 and take entry 0, and
        // widths beyond the array take the last entry, e.g. 7 tiles with 4 prefabs gives index 3.
        return prefabs[Mathf.Clamp(columns - 1, 0, prefabs.Length - 1)];
    }
}
