/*
 * Holds prefab references that are assigned in the Unity inspector on one ScriptableObject asset,
 * and returns them through read-only properties and a few lookup methods. Most members return a
 * serialized field as it is. GetPlayer, GetHighlightText and GetObstacle switch on an enum,
 * GetZonePrefab clamps a 1-based zone number, and GetEnemy fills a static array on its first call
 * and then indexes it by enum value. WarningBoss is the only member that calls CreateUI on a
 * prefab and then moves the object it gets back. The same file defines range attributes and
 * RangedFloat, a serializable min/max pair that can be sampled or tested.
 */
using System;
using UnityEngine;

/// <summary>
/// Every getter returns whatever is assigned on the asset, so a slot left empty in the inspector
/// only shows up as null where a caller uses the prefab.
/// </summary>
public class PrefabFactory : SingletonScriptableObject<PrefabFactory>
{
    /// <summary>
    /// These two are public fields, so Unity serializes them without [SerializeField], and any
    /// caller can also reassign them at runtime.
    /// </summary>
    public GameObject ItemShadow;
    public GameObject EntityShadow;

    #region Object

    [SerializeField] private GameObject _entityShadowUI;
    [SerializeField] private GameObject _playerBlocker;
    /// <summary>
    /// _alex is also the fallback that GetPlayer returns for a PlayerType it has no case for.
    /// </summary>
    [Header("Player")]
    [SerializeField] private GameObject _alex;
    [SerializeField]private GameObject _clex;
    [SerializeField]private GameObject _dlex;
    [Header("Platforms")]
    [SerializeField]
    private GameObject _elastic;

    [Header("Mission")] [SerializeField]
    private GameObject _overLayUI;

    [SerializeField] private GameObject _effectOpenChest;
    [SerializeField] private GameObject _coverBG;
    [Header("Others")]
    [SerializeField]private GameObject _flameBullet;
    [SerializeField] private GameObject _bossStone;
    [SerializeField] private GameObject _playerTruck;
    [SerializeField] private GameObject _floatSprite;
    [SerializeField]private GameObject _jumpBlocker;
    [SerializeField] private GameObject _fireBullet;

    
    [SerializeField]private GameObject _warningBoss;

    [SerializeField] private GameObject _enemyNavigation;
    [SerializeField] private GameObject _countdown;

    #endregion

    #region Text

    [Header("Texts")] [SerializeField] private GameObject _fightText;
    [SerializeField] private GameObject _secretAreaText;
    [SerializeField] private GameObject _stageClearText;
    [SerializeField] private GameObject _finalWaveText;
    [SerializeField] private GameObject _notificationText;

    #endregion

    #region Obstacle

    [Header("Obstacles")]
    [SerializeField] private GameObject _obstacle;
    [SerializeField] private GameObject _spike;
    [SerializeField] private GameObject _spike2;
    [SerializeField] private GameObject _spike3;
    [SerializeField] private GameObject _gear;
    [SerializeField] private GameObject _water;
    [SerializeField] private GameObject _water2;
    [SerializeField] private GameObject _water3;
    [SerializeField] private GameObject _blade;
    [SerializeField] private GameObject _laser;
    [SerializeField] private GameObject _laser2;
    [SerializeField] private GameObject _laser3;

    #endregion Obstacle
    #region Enemy
    [Header("Enemies")]
    [SerializeField]private GameObject _wolf;
    [SerializeField]private GameObject _monkey;
    [SerializeField]private GameObject _puss;
    [SerializeField]private GameObject _fox;
    [SerializeField]private GameObject _redBull;
    [SerializeField]private GameObject _bird;
    [SerializeField]private GameObject _rhino;
    [SerializeField]private GameObject _gorilla;
    [SerializeField]private GameObject _cat;
    [SerializeField]private GameObject _rhinoKnight;

    [Header("Animals")]
    [SerializeField]private GameObject _snail;
    [SerializeField]private GameObject _worm;
    /// <summary>
    /// The worm filament prefabs are not put in the enemy array, so they are exposed through
    /// WormFilament and WormFilamentTop instead.
    /// </summary>
    [SerializeField]private GameObject _wormFilament;
    [SerializeField]private GameObject _wormFilamentTop;
    [SerializeField]private GameObject _chicken;
    [SerializeField]private GameObject _egg;

    /// <summary>
    /// Being static, this array is not serialized by Unity and is shared by every PrefabFactory
    /// instance. It stays null until the first GetEnemy call fills it from the instance fields.
    /// </summary>
    private static GameObject[] _enemyPrefabs;
    #endregion


    [Header("Map Items")]
    [SerializeField]private GameObject _adsItem;
    [SerializeField]private GameObject _shopInGameTruck;



    public GameObject EntityShadowUI => _entityShadowUI;

    public GameObject PlayerBlocker => _playerBlocker;

    /// <summary>
    /// Unlike PreviewCharacters, this never indexes an array, so an unexpected PlayerType value
    /// cannot throw.
    /// </summary>
    public GameObject GetPlayer(PlayerType type)
    {
        switch (type)
        {
            case PlayerType.Alex:
                return _alex;
            case PlayerType.Clex:
                return _clex;
            case PlayerType.Dlex:
                return _dlex;
        }
        // Any PlayerType without a case falls through to here and gets the Alex prefab instead of
        // null.
        return _alex;
    }

    public GameObject OverlayUI => _overLayUI;

    public GameObject EffectOpenChest => _effectOpenChest;

    public GameObject CoverBG => _coverBG;

    public GameObject FlameBullet => _flameBullet;

    public GameObject BossStone => _bossStone;

    public GameObject PlayerTruck => _playerTruck;

    public GameObject FloatSprite => _floatSprite;

    public GameObject JumpBlocker => _jumpBlocker;

    public GameObject FireBullet
    {
        get { return _fireBullet; }
    }


    /// <summary>
    /// deltaX replaces the world-space x of the created object; it is not added to it. If the
    /// object comes back at (10, 2, 0) and deltaX is 3, it ends at (3, 2, 0), and y and z are kept.
    /// </summary>
    public GameObject WarningBoss(Transform parent, float deltaX)
    {
        GameObject warning = _warningBoss.CreateUI(parent);
        // Transform.position returns a Vector3 struct, so changing x on the property directly
        // would not compile. The copy is edited and then assigned back as a whole.
        Vector3 pos = warning.transform.position;
        pos.x = deltaX;
        warning.transform.position = pos;

        return warning;
    }

    public GameObject EnemyNavigation => _enemyNavigation;
    public GameObject Countdown => _countdown;

    /// <summary>
    /// Only the four listed values map to a prefab. The notification text has its own property and
    /// cannot be reached through this method.
    /// </summary>
    public GameObject GetHighlightText(HighlightText text)
    {
        switch (text)
        {
            case HighlightText.Fight:
                return _fightText;
            case HighlightText.SecretArea:
                return _secretAreaText;
            case HighlightText.StageClear:
                return _stageClearText;
            case HighlightText.FinalWave:
                return _finalWaveText;
        }
        // Any other HighlightText value returns null, so callers must check the result before they
        // instantiate it.
        return null;
    }

    public GameObject NotificationText => _notificationText;

    /// <summary>
    /// This generic obstacle prefab is separate from the typed ones that GetObstacle returns.
    /// </summary>
    public GameObject Obstacle => _obstacle;

    /// <summary>
    /// Each listed ObstacleType maps to exactly one serialized field. A value added to the enum
    /// without a case here returns null.
    /// </summary>
    public GameObject GetObstacle(ObstacleType type)
    {
        switch (type)
        {
            case ObstacleType.Spike:
                return _spike;
            case ObstacleType.Spike2:
                return _spike2;
            case ObstacleType.Spike3:
                return _spike3;
            case ObstacleType.Gear:
                return _gear;
            case ObstacleType.Water:
                return _water;
            case ObstacleType.Water2:
                return _water2;
            case ObstacleType.Water3:
                return _water3;
            case ObstacleType.Blade:
                return _blade;
            case ObstacleType.Laser:
                return _laser;
            case ObstacleType.Laser2:
                return _laser2;
            case ObstacleType.Laser3:
                return _laser3;
        }

        // Reached for any ObstacleType that has no case above.
        return null;
    }

    /// <summary>
    /// The enum value is used directly as an array index, so each slot number below must equal the
    /// integer value of the matching EnemyType. For example, the type whose value is 12 gets _fox.
    /// </summary>
    public GameObject GetEnemy(EnemyType type)
    {
        if (_enemyPrefabs == null)
        {
            // The array has one slot fewer than the count Helper.GetEnumCount reports for
            // EnemyType. Slots 0 through 13 are written below, so that count must be at least 15,
            // or the write to index 13 throws.
            _enemyPrefabs = new GameObject[Helper.GetEnumCount<EnemyType>() - 1];
            // Assignment order does not matter, only the index does. Because the array is built
            // once, inspector edits to these fields made after the first call are not seen by
            // GetEnemy.
            _enemyPrefabs[0] = _wolf;
            _enemyPrefabs[1] = _monkey;
            _enemyPrefabs[9] = _puss;
            _enemyPrefabs[12] = _fox;
            _enemyPrefabs[13] = _redBull;
            _enemyPrefabs[6] = _bird;
            _enemyPrefabs[5] = _rhino;
            _enemyPrefabs[7] = _gorilla;
            _enemyPrefabs[8] = _cat;
            _enemyPrefabs[11] = _rhinoKnight;
            _enemyPrefabs[2] = _snail;
            _enemyPrefabs[3] = _worm;
            _enemyPrefabs[10] = _chicken;
            _enemyPrefabs[4] = _egg;
        }

        // A value that is negative or at least the array length throws IndexOutOfRangeException.
        // An index inside the array that was never assigned above returns null.
        return _enemyPrefabs[(int)type];

    }
    public GameObject WormFilament => _wormFilament;

    public GameObject WormFilamentTop => _wormFilamentTop;
    public GameObject AdsItem => _adsItem;

    public GameObject ShopInGameTruck => _shopInGameTruck;

    #region UI Commons
    [Header("UI Common")]
    [SerializeField]private GameObject _uiNotificationText;
    [SerializeField]private GameObject _coinBar;
    [SerializeField]private GameObject _gemBar;
    [SerializeField]private GameObject _expBar;
    [SerializeField]private GameObject _bossHPBar;
    [SerializeField]private GameObject _starCollectPopup;
    [SerializeField]private GameObject _shopButton;
    [SerializeField]private GameObject _repeatBG;

    [SerializeField]private GameObject _tooltipPanel;
    /// <summary>
    /// Like the other properties here, this only returns the serialized field; nothing is created
    /// or cached.
    /// </summary>
    public GameObject TooltipPanel => _tooltipPanel;

    public GameObject RepeatBG => _repeatBG;

    public GameObject UINotificationText => _uiNotificationText;
    public GameObject ShopButton => _shopButton;
    /// <summary>
    /// These properties read fields that are declared further down. Member order does not matter to
    /// C#, but the inspector shows those fields in declaration order, after the later [Space]
    /// headers.
    /// </summary>
    public GameObject ExpPlusObj => _expPlusObj;
    public GameObject BoosterPlusObj => _boosterPlusObj;
    public GameObject GemPlusObj => _gemPlusObj;
    public GameObject CoinBar => _coinBar;
    public GameObject CoinPlusObj => _coinPlusObj;
    public GameObject KeyPlusObj => _keyPlusObj;
    public GameObject GemBar => _gemBar;
    public GameObject ExpBar => _expBar;
    public GameObject BossHPBar => _bossHPBar;
    public GameObject StarCollectPopup => _starCollectPopup;

    [Space]
    [SerializeField] private GameObject _winTruckUI;
    [SerializeField] private GameObject _loseTruckUI;
    public GameObject WinTruckUI => _winTruckUI;
    public GameObject LoseTruckUI => _loseTruckUI;

    [Space]
    [SerializeField] private GameObject _gemPlusObj;
    [SerializeField] private GameObject _coinPlusObj;
    [SerializeField] private GameObject _keyPlusObj;
    [SerializeField] private GameObject _expPlusObj;
    [SerializeField] private GameObject _boosterPlusObj;
    [Space]
    [SerializeField]private GameObject _boosterButton;
    public GameObject BoosterButton
    {
        get { return _boosterButton; }
    }
    #endregion

    #region UI Stage

    [Header("UI Stage Selection")]
    [SerializeField]
    private GameObject _stageButton;

    [SerializeField] private GameObject _stageButtonCheckpoint;
    [SerializeField] private GameObject _stageButtonStars;
    [SerializeField] private GameObject _stageButtonText;

    [Space]
    [SerializeField]
    private GameObject _stageButtonGroup;

    [SerializeField]
    private GameObject _unlockZoneButton;

    [SerializeField]
    private GameObject _lockZoneButton;

    [SerializeField]
    private GameObject _comingSoon;

    [Space]
    [SerializeField]
    private GameObject _zoneShop;

    [SerializeField]
    private GameObject _zoneComingSoon;

    /// <summary>
    /// Zone 1 is stored at index 0. GetZonePrefab relies on that order when it turns a zone number
    /// into an index.
    /// </summary>
    [SerializeField]
    private GameObject[] _zones;

    [Space]
    [SerializeField]
    private GameObject _stageInfoItem;

    public GameObject ZoneShop => _zoneShop;

    public GameObject ZoneComingSoon => _zoneComingSoon;

    /// <summary>
    /// The zone number is 1-based and clamped into range. Zone 1 gives index 0, zone 0 or a
    /// negative zone also gives index 0, and a zone past the end gives the last element. An empty
    /// or unassigned _zones array still fails.
    /// </summary>
    public GameObject GetZonePrefab(int zone)
    {
        return _zones[Mathf.Clamp(zone - 1, 0, _zones.Length - 1)];
    }

    public GameObject StageInfoItem => _stageInfoItem;

    public GameObject UnlockZoneButton => _unlockZoneButton;

    public GameObject StageButtonCheckpoint => _stageButtonCheckpoint;

    public GameObject StageButtonStars => _stageButtonStars;

    public GameObject StageButtonText => _stageButtonText;

    public GameObject ComingSoon => _comingSoon;

    public GameObject LockZoneButton => _lockZoneButton;

    public GameObject StageButtonGroup => _stageButtonGroup;

    public GameObject StageButton => _stageButton;


    #endregion

    #region Popup

    [Header("UI Popup")]
    [SerializeField]private GameObject _viewerText;
    [SerializeField]private GameObject _viewerTextIcon;
    [SerializeField] private GameObject _viewerTitle;
    [SerializeField]private GameObject _viewerBuyMissingCoin;
    [SerializeField]private GameObject _viewerRestore;
    [SerializeField]private GameObject _messagePopup;
    [SerializeField]private GameObject _buttonYes;
    [SerializeField]private GameObject _buttonNo;
    [SerializeField]private GameObject _buttonYesText;
    [Space]
    [SerializeField]private GameObject _restoreItem;
    [SerializeField]private GameObject _claimRewardPopup;
    [SerializeField]private GameObject _confirmBuySpecialOffer;
    [SerializeField]private GameObject _shopUnlockPopup;
    [SerializeField] private GameObject _shopCostumeUnlockPopup;
    [SerializeField]private GameObject _levelUpPopup;
    [SerializeField]private GameObject _shopInGamePopup;
    [SerializeField]private GameObject _stageMenuPopup;
    [SerializeField]private GameObject _pausePopup;
    [SerializeField] private GameObject _settingsPopup;
    [SerializeField] private GameObject _iapInGamePopup;
    [SerializeField] private GameObject _advertNewCharacterPopup;

    public GameObject ViewerRestore => _viewerRestore;

    public GameObject RestoreItem => _restoreItem;

    public GameObject AdvertNewCharacterPopup => _advertNewCharacterPopup;

    public GameObject ViewerBuyMissingCoin => _viewerBuyMissingCoin;

    public GameObject ShopCostumeUnlockPopup => _shopCostumeUnlockPopup;

    public GameObject IAPInGamePopup => _iapInGamePopup;

    public GameObject ClaimRewardPopup => _claimRewardPopup;

    public GameObject ViewerTitle => _viewerTitle;

    public GameObject ConfirmBuySpecialOffer => _confirmBuySpecialOffer;

    public GameObject ShopUnlockPopup => _shopUnlockPopup;

    public GameObject ButtonYesText => _buttonYesText;
    public GameObject ButtonYes => _buttonYes;

    public GameObject ButtonNo => _buttonNo;

    public GameObject ViewerText => _viewerText;

    public GameObject ViewerTextIcon => _viewerTextIcon;

    public GameObject MessagePopup => _messagePopup;

    public GameObject ShopInGamePopup => _shopInGamePopup;

    public GameObject LevelUpPopup => _levelUpPopup;

    public GameObject StageMenu => _stageMenuPopup;

    public GameObject PausePopup => _pausePopup;

    public GameObject SettingsPopup => _settingsPopup;



    #endregion

    #region Mission

    [Header("UI Mission")]
    [SerializeField]private GameObject _miniMissionPanel;
    [SerializeField] private GameObject _fullMissionPanel;
    [SerializeField]private GameObject _missionNotification;
    [SerializeField] private GameObject _missionChest;

    public GameObject MiniMissionPanel => _miniMissionPanel;

    public GameObject FullMissionPanel => _fullMissionPanel;


    public GameObject MissionNotification => _missionNotification;

    public GameObject MissionChest => _missionChest;

    #endregion

    #region ShopGroupGrid

    [Header("UI Shop")]
    [SerializeField] private GameObject _shopGroupGrid;
    [SerializeField] private GameObject _shopGroupOffer;
    [SerializeField] private GameObject _shopTitle;
    [SerializeField] private GameObject _shopTitleOffer;
    [Space]
    [SerializeField] private GameObject _shopCostumeButton;
    [SerializeField] private GameObject _shopComingSoonButton;
    [SerializeField] private GameObject _shopSkillButton;
    [SerializeField] private GameObject _shopMiscButton;
    [SerializeField] private GameObject _shopDailyRewardButton;
    [SerializeField] private GameObject _shopOfferButton;
    [Space]
    [SerializeField] private GameObject _shopBuyButton;
    [SerializeField] private GameObject _shopActionButton;
    [SerializeField] private GameObject _shopActionFinishedButton;
    [SerializeField] private GameObject _shopTooltipButton;
    [SerializeField] private GameObject _shopBuyCharacterButton;
    [Space]
    [SerializeField] private GameObject _shopFreeObj;
    [SerializeField] private GameObject _shopUpgradeableObj;
    [SerializeField] private GameObject _shopMaxLevelObj;
    [SerializeField] private GameObject _shopLockObj;
    [SerializeField] private GameObject _shopLoadingObj;
    [SerializeField] private GameObject _shopCursorObj;
    [Space]         
    [SerializeField] private GameObject _shopOfferNormal;
    [SerializeField] private GameObject _shopOfferCostume;
    [SerializeField] private GameObject _shopOfferBooster;
    [SerializeField] private GameObject _shopOfferZone;
    [SerializeField] private GameObject _shopOfferPlusObj;
    [SerializeField] private GameObject _shopOfferNormalContainer;
    [SerializeField] private GameObject _shopOfferZoneContainer;
    [SerializeField] private GameObject _shopOfferHeroContainer;
    [Space]
    [SerializeField] private GameObject _shopValueText;

    [SerializeField] private GameObject _shopLevelKnob;

    [SerializeField] private GameObject _shopInspectorStats;

    public GameObject ShopOfferNormalContainer => _shopOfferNormalContainer;

    public GameObject ShopOfferZoneContainer => _shopOfferZoneContainer;

    public GameObject ShopOfferHeroContainer => _shopOfferHeroContainer;

    public GameObject ShopBuyCharacterButton => _shopBuyCharacterButton;

    public GameObject ShopOfferCostume => _shopOfferCostume;

    public GameObject ShopTooltipButton => _shopTooltipButton;

    public GameObject ShopFreeObj => _shopFreeObj;

    public GameObject ShopUpgradeableObj => _shopUpgradeableObj;

    public GameObject ShopLoadingObj => _shopLoadingObj;

    public GameObject ShopOfferBooster => _shopOfferBooster;

    public GameObject ShopComingSoonButton => _shopComingSoonButton;

    public GameObject ShopOfferNormal => _shopOfferNormal;

    public GameObject ShopOfferZone => _shopOfferZone;

    public GameObject ShopOfferPlusObj
    {
        get { return _shopOfferPlusObj; }
    }

    public GameObject ShopOfferButton => _shopOfferButton;

    public GameObject ShopGroupOffer => _shopGroupOffer;

    public GameObject ShopDailyRewardButton => _shopDailyRewardButton;

    public GameObject ShopValueText => _shopValueText;


    public GameObject ShopGroupGrid => _shopGroupGrid;

    public GameObject ShopMiscButton => _shopMiscButton;

    public GameObject ShopLevelKnob => _shopLevelKnob;

    public GameObject ShopInspectorStats => _shopInspectorStats;

    public GameObject ShopCursorObj => _shopCursorObj;

    public GameObject ShopMaxLevelObj => _shopMaxLevelObj;

    public GameObject ShopLockObj => _shopLockObj;

    public GameObject ShopSkillButton => _shopSkillButton;

    public GameObject ShopCostumeButton => _shopCostumeButton;

    public GameObject ShopTitle => _shopTitle;

    public GameObject ShopTitleOffer => _shopTitleOffer;

    public GameObject ShopBuyButton => _shopBuyButton;

    public GameObject ShopActionButton    {  get { return _shopActionButton; } }

    public GameObject ShopActionFinishedButton    {  get { return _shopActionFinishedButton; } }

    #endregion

    #region Preview
    [Header("UI Preview")]
    [SerializeField]private GameObject[] _previewCharacters;
    [SerializeField]private GameObject _previewPlayer;
    [SerializeField]private GameObject _previewButton;
    [SerializeField]private GameObject _previewLevelDot;

    /// <summary>
    /// There is no fallback here, unlike GetPlayer. A PlayerType whose value is outside the array
    /// bounds throws instead of returning a default.
    /// </summary>
    public GameObject PreviewCharacters(PlayerType type)
    {
        return _previewCharacters[(int)type];
    }
    public GameObject PreviewPlayer => _previewPlayer;

    public GameObject PreviewButton => _previewButton;

    public GameObject PreviewLevelDot => _previewLevelDot;
    #endregion

    #region Level Up
    [Header("UI Level Up")]
    [SerializeField]private GameObject _levelUpStats;

    public GameObject LevelUpStats => _levelUpStats;
    #endregion
    [Header("UI Shop In-Game")]
    [SerializeField]private GameObject _shopInGameProduct;
    [SerializeField]private GameObject _shopInGameSoldOut;

    public GameObject ShopInGameSoldOut => _shopInGameSoldOut;

    public GameObject ShopInGameProduct => _shopInGameProduct;
}

/// <summary>
/// Attribute used to make a float or int variable in a script be restricted to a specific minimum and maximum value.
/// </summary>
public class MinMaxRangeAttribute : System.Attribute
{
    /// <summary>
    /// The constructor only stores the two bounds. Nothing in this file reads them or clamps a
    /// value to them.
    /// </summary>
    public MinMaxRangeAttribute(float min, float max)
    {
        this.Min = min;
        this.Max = max;
    }

    /// <summary>
    /// The setters are private, so the bounds can only be set through the constructor, as the
    /// attribute arguments.
    /// </summary>
    public float Min { get; private set; }
    public float Max { get; private set; }
}

/// <summary>
/// Structure used to represent a range of values.
/// </summary>
[System.Serializable]
public struct RangedFloat
{
    /// <summary>
    /// The fields are private but serialized, so the range is edited in the inspector and read
    /// through Min and Max. Nothing checks that min is not greater than max.
    /// </summary>
    [SerializeField] private float _minValue;
    [SerializeField] private float _maxValue;

    /// <summary>
    /// Constructor used to initialize a RangedFloat with a constant value.
    /// </summary>
    public RangedFloat(float value)
    {
        // A single value gives a zero-width range. Random then always returns that value, and
        // IsInRange is true only for exactly that value.
        _minValue = value;
        _maxValue = value;
    }

    /// <summary>
    /// Constructor used to initialize a RangedFloat.
    /// </summary>
    public RangedFloat(float min, float max)
    {
        _minValue = min;
        _maxValue = max;
    }


    /// <summary>
    /// The minimum value of the range.
    /// </summary>
    public float Min => _minValue;

    /// <summary>
    /// The maximum value of the range.
    /// </summary>
    public float Max => _maxValue;
    
    /// <summary>
    /// The full UnityEngine.Random name is needed because this property is itself called Random,
    /// which would hide the class inside the struct. Each read draws a new sample from the float
    /// overload, which can return either bound; for example, (2, 5) yields a value from 2 to 5.
    /// </summary>
    public float Random => UnityEngine.Random.Range(_minValue, _maxValue);

    /// <summary>
    /// Determines whether the specified value is contained within this range.
    /// </summary>
    public bool IsInRange(float value)
    {
        // Both bounds count as inside. With (2, 5), 5 gives true and 5.01 gives false. A default
        // struct is (0, 0), so only 0 passes, and if min is greater than max, no value passes.
        return value >= _minValue && value <= _maxValue;
    }
}

/// <summary>
/// Attribute used to make a float or int variable in a script be restricted to a specific minimum and maximum value.
/// </summary>
public class MinMaxRangeIntAttribute : System.Attribute
{
    /// <summary>
    /// This is the integer counterpart of MinMaxRangeAttribute. It likewise only stores the bounds
    /// and enforces nothing in this file.
    /// </summary>
    public MinMaxRangeIntAttribute(int min, int max)
    {
        this.Min = min;
        this.Max = max;
    }

    public int Min { get; private set; }
    public int Max { get; private set; }
}
