/*
 * Holds the player's saved game state as a set of property controllers, one per stored value, and
 * moves that state between three places: a serialized string, the in-memory values, and a cloud
 * store reached through CloudHelper. The constructor collects every controller into one array in a
 * fixed order, and every bulk operation (reset, read, write, sync, serialize, deserialize) walks
 * that array in the same order. Cloud sync compares a stored data version on each side, snapshots
 * both into static fields, and then lets each controller merge its local and cloud values with its
 * own merge function. Controllers marked LocalOnly are skipped by every cloud operation but still
 * serialized.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class GameData
{
    /// <summary>
    /// Key that puts _gameVersion at the front of the Serialize output and reads it back in
    /// Deserialize; _gameVersion is a plain string rather than a controller, so SetDefault and
    /// Deserialize handle it separately.
    /// </summary>
    private const string _gameVersionKey = "a1";

    private string _gameVersion;
    /// <summary>
    /// Filled once by the constructor; its order is the order of the serialized fields and of every
    /// cloud read, write and sync.
    /// </summary>
    private PropertyController[] _propertyControllers;
    private int _controllerCount;

    /// <summary>
    /// Counter that WriteCloud2 and SyncCloud increase by one whenever a controller reports a
    /// change; SyncCloud compares its local and cloud values to decide which side is newer.
    /// </summary>
    private LongController _dataVersion = new LongController("a2", 0);

    /// <summary>
    /// The merge function given here returns false whatever either side holds, so a sync that
    /// applies it leaves this flag false.
    /// </summary>
    private BoolController _firstTime = new BoolController("b1", true, SyncBoolFalse);
    /// <summary>
    /// Coin and gem each take two keys and two character tables, all passed straight to
    /// ProtectedIntController; the tables are static readonly, so they are set before any instance
    /// field initializer runs.
    /// </summary>
    private ProtectedIntController _coin = new ProtectedIntController("b2", "b3", _CoinMaps1, _CoinMaps2, 0);
    private ProtectedIntController _gem = new ProtectedIntController("b4", "b5", _GemMaps1, _GemMaps2, 0);
    /// <summary>
    /// FreeGem and its spawn time are marked LocalOnly in AddCommonControllers, so they never reach
    /// the cloud.
    /// </summary>
    private IntController _freeGem = new IntController("b51", 0);
    private DateTimeController _freeGemSpawnTime = new DateTimeController("b52");

    private IntController _missionMaxLevel = new IntController("f1", 1);
    private IntController _missionStartNextIndex = new IntController("f31", 0);
    private StringController _missionSelectedIndices = new StringController("f2", string.Empty);
    private StringController _missionJson = new StringController("f3", string.Empty);
    private IntController _missionChestId = new IntController("f4", 0);
    private IntController _missionChestCount = new IntController("f5", 1);
    private IntController _missionChestKey = new IntController("f6", 0);
    private DateTimeController _missionChestUnlockTime = new DateTimeController("f7");
    private BoolController _ratedGame = new BoolController("f8", false);
    private BoolController _likedFacebook = new BoolController("f9", false);

    private IntController _playerLevel = new IntController("c1", 1);
    private IntController _star = new IntController("c2", 0);
    /// <summary>
    /// Ground and air attack start at GamePrefs.SkillUnlockLevel, while the other five skill levels
    /// start at GamePrefs.SkillLockLevel.
    /// </summary>
    private IntController _groundAttackLevel = new IntController("c3", GamePrefs.SkillUnlockLevel);
    private IntController _airAttackLevel = new IntController("c4", GamePrefs.SkillUnlockLevel);
    private IntController _doubleJumpLevel = new IntController("c5", GamePrefs.SkillLockLevel);
    private IntController _holdThrowLevel = new IntController("c6", GamePrefs.SkillLockLevel);
    private IntController _specialSkillLevel = new IntController("c7", GamePrefs.SkillLockLevel);
    private IntController _shootingAttackLevel = new IntController("c8", GamePrefs.SkillLockLevel);
    private IntController _runAttackLevel = new IntController("c81", GamePrefs.SkillLockLevel);
    /// <summary>
    /// Flag fields merge with SyncFlags, so a bit set on either device stays set after a sync.
    /// </summary>
    private IntController _skillNotificationFlags = new IntController("e18", 0, SyncFlags);
    private IntController _skillUnlockNewsFlags = new IntController("e19", 0, SyncFlags);

    /// <summary>
    /// These choices merge with SyncLatest&lt;T&gt;, which keeps the whole value from whichever
    /// side has the higher data version.
    /// </summary>
    private IntController _currentHat = new IntController("c9", 0, SyncLatest<int>);
    private IntController _currentShirt = new IntController("c10", 0, SyncLatest<int>);
    private IntController _playerType = new IntController("c11", 0);
    private IntController _characterTypeFlags = new IntController("e20", 0, SyncFlags);

    private BoolController _soundEnabled = new BoolController("g1", true, SyncLatest<bool>);
    private BoolController _musicEnabled = new BoolController("g2", true, SyncLatest<bool>);

    private IntController _unlockShop = new IntController("e1", 0);
    private IntController _totalBoosterMana = new IntController("e4", 0);
    private IntController _totalBoosterShield = new IntController("e5", 0);
    private IntController _totalBoosterDamage = new IntController("e6", 0);

    private BoolController _advertNewCharacter = new BoolController("e21", false);

    private IntController _dailyRewardIndex = new IntController("e9", 0);
    private DateTimeController _dailyRewardTime = new DateTimeController("e10");
    /// <summary>
    /// The offer index, offer state and hard offer index start at -1, unlike the other counters
    /// here, which start at 0.
    /// </summary>
    private IntController _offerIndex = new IntController("e11", -1);
    private DateTimeController _offerTime = new DateTimeController("e12");
    private BoolController _offerBought = new BoolController("e13", false);
    private IntController _offerState = new IntController("e131", -1, SyncLatest<int>);
    private IntController _hardOfferIndex = new IntController("e132", -1);
    private BoolController _noVideoAdsChest = new BoolController("e14", false);
    private BoolController _noEnforcedAds = new BoolController("e15", false);
    private BoolController _doubleCoin = new BoolController("e16", false);
    private BoolController _freeContinue = new BoolController("e17", false);

    private StringController _checkpointJson = new StringController("d2", string.Empty, SyncLatest<string>);
    private StageController _currentStage = new StageController("d3", 1);
    private StageController _newUnlockStage = new StageController("d4", -1);
    private BoolController _seenZoneUnlockNotify = new BoolController("d5", true);
    private BoolController _manaUnlocked = new BoolController("d6", false);

    /// <summary>
    /// The controllers are created by field initializers, and the Add* helpers below also create
    /// _hats, _shirts and _stars, so these arrays are only usable once the constructor has run.
    /// </summary>
    public GameData()
    {
        _gameVersion = VersionHandler.LatestVersion;

        List<PropertyController> controllers = new List<PropertyController>();
        // _dataVersion is added first, so it is the first controller visited in every loop and the
        // first field after the game version in Serialize.
        controllers.Add(_dataVersion);
        AddCommonControllers(controllers);
        AddPlayerControllers(controllers);
        AddZoneControllers(controllers);
        AddShopControllers(controllers);
        AddMissionControllers(controllers);
        AddSettingsControllers(controllers);

        _propertyControllers = controllers.ToArray();
        // The count is cached because the array never changes size after construction.
        _controllerCount = _propertyControllers.Length;
    }

    #region Sync Functions

    /// <summary>
    /// LocalDataVersion and CloudDataVersion are static snapshots written only by SyncCloud; every
    /// GameData instance shares them, and they stay 0 until the first sync.
    /// </summary>
    private static long LocalDataVersion { get; set; }

    private static long CloudDataVersion { get; set; }

    public static bool LocalLatest
    {
        // A tie counts as local-newer; before any sync both are 0, so LocalLatest is true.
        get { return LocalDataVersion >= CloudDataVersion; }
    }

    public static bool SyncBoolTrue(bool localValue, bool cloudValue)
    {
        return true;
    }

    /// <summary>
    /// SyncBoolTrue and SyncBoolFalse ignore both arguments and force a fixed result.
    /// </summary>
    public static bool SyncBoolFalse(bool localValue, bool cloudValue)
    {
        return false;
    }

    /// <summary>
    /// The Max and Min helpers keep the larger or smaller side; with equal inputs the cloud value
    /// is returned, which is the same number.
    /// </summary>
    public static int SyncIntMax(int localValue, int cloudValue)
    {
        return localValue > cloudValue ? localValue : cloudValue;
    }

    public static int SyncIntMin(int localValue, int cloudValue)
    {
        return localValue < cloudValue ? localValue : cloudValue;
    }

    public static int SyncFlags(int localValue, int cloudValue)
    {
        // Bitwise OR of both sides: local 0b0101 and cloud 0b0011 give 0b0111.
        return localValue | cloudValue;
    }

    public static long SyncLongMax(long localValue, long cloudValue)
    {
        return localValue > cloudValue ? localValue : cloudValue;
    }

    public static long SyncLongMin(long localValue, long cloudValue)
    {
        return localValue < cloudValue ? localValue : cloudValue;
    }

    public static float SyncFloatMax(float localValue, float cloudValue)
    {
        return localValue > cloudValue ? localValue : cloudValue;
    }

    public static float SyncFloatMin(float localValue, float cloudValue)
    {
        return localValue < cloudValue ? localValue : cloudValue;
    }

    public static T SyncLatest<T>(T localValue, T cloudValue)
    {
        // Reads the static snapshot, so it gives the intended side only after SyncCloud has set
        // both versions: with local 5 and cloud 7 the cloud value wins.
        return LocalLatest ? localValue : cloudValue;
    }
    #endregion

    #region Local & Cloud Functions

    public bool DataVersionChanged
    {
        // True when the loaded local and cloud data versions differ, before any sync has
        // reconciled them.
        get { return _dataVersion.Value != _dataVersion.CloudValue; }
    }

    public bool Dirty
    {
        // The flag is a static member of PropertyController, so it is one value shared by every
        // controller rather than a per-instance setting.
        get { return PropertyController.Dirty; }
        set { PropertyController.Dirty = value; }
    }

    // Gán lại giá trị mặc định
    public void SetDefault()
    {
        _gameVersion = VersionHandler.LatestVersion;

        // Resets every controller, LocalOnly ones included, then clears the shared Dirty flag.
        for (int i = 0; i < _controllerCount; i++)
        {
            _propertyControllers[i].SetDefault();
        }

        Dirty = false;
    }

    // Đọc dữ liệu từ đám mây
    public void ReadCloud(Action<SyncResult> callback)
    {
        ICloud cloud = CloudHelper.Cloud;
        // If the cloud holds a version this build cannot handle, the callback fires at once with
        // UnknownVersion and nothing is read or saved.
        if (VersionHandler.IsUnknownVersion(cloud))
        {
            callback(SyncResult.UnknownVersion);
            return;
        }

        // Cloud data is brought up to the current format before any controller reads from it.
        VersionHandler.UpdateCloudData(cloud);

        for (int i = 0; i < _controllerCount; i++)
        {
            PropertyController propertyController = _propertyControllers[i];
            // LocalOnly controllers keep their local value.
            if (propertyController.LocalOnly) continue;

            propertyController.ReadCloud();
        }

        // Local values now match the cloud, so the pending-change flag is cleared before saving.
        Dirty = false;
        // The callback runs only after CloudHelper.Save completes.
        CloudHelper.Save(() => callback(SyncResult.None));
    }

    // Ghi dữ liệu lên đám mây
    public void WriteCloud(Action<SyncResult> callback)
    {
        ICloud cloud = CloudHelper.Cloud;
        if (VersionHandler.IsUnknownVersion(cloud))
        {
            callback(SyncResult.UnknownVersion);
            return;
        }

        VersionHandler.UpdateCloudData(cloud);

        // Pushes every cloud-backed value unconditionally and, unlike ReadCloud, leaves Dirty as
        // it was.
        for (int i = 0; i < _controllerCount; i++)
        {
            PropertyController propertyController = _propertyControllers[i];
            if (propertyController.LocalOnly) continue;

            propertyController.WriteCloud();
        }

        CloudHelper.Save(() => callback(SyncResult.None));
    }

    // Ghi dữ liệu lên đám mây - khác dữ liệu mới tăng phiên bản cloud
    public void WriteCloud2(Action<SyncResult> callback)
    {
        ICloud cloud = CloudHelper.Cloud;
        if (VersionHandler.IsUnknownVersion(cloud))
        {
            callback(SyncResult.UnknownVersion);
            return;
        }

        VersionHandler.UpdateCloudData(cloud);

        bool changed = false;
        for (int i = 0; i < _controllerCount; i++)
        {
            PropertyController propertyController = _propertyControllers[i];
            if (propertyController.LocalOnly) continue;

            // WriteCloud2 on a controller reports whether it changed anything; one true is enough
            // to bump the version.
            if (propertyController.WriteCloud2())
                changed = true;
        }

        if (changed)
        {
            // Nếu có chỉ mục điều khiển thay đổi, tăng phiên bản lên
            _dataVersion.Value += 1;
            _dataVersion.WriteCloud();
        }

        CloudHelper.Save(() => callback(SyncResult.None));
    }

    public void SyncCloud(Action<SyncResult, bool> callback)
    {
        ICloud cloud = CloudHelper.Cloud;
        if (VersionHandler.IsUnknownVersion(cloud))
        {
            callback(SyncResult.UnknownVersion, false);
            return;
        }

        VersionHandler.UpdateCloudData(cloud);

        // Both versions must be captured before the loop, because SyncLatest<T>,
        // SyncLatest(PropertyController) and the mission merge read the snapshot while each
        // controller merges.
        LocalDataVersion = _dataVersion.Value;
        CloudDataVersion = _dataVersion.CloudValue;

        bool changed = false;
        for (int i = 0; i < _controllerCount; i++)
        {
            PropertyController propertyController = _propertyControllers[i];
            if (propertyController.LocalOnly) continue;

            // SyncCloud on a controller returns true when the merge changed the local value;
            // _dataVersion itself is merged here too, as the first entry.
            if (propertyController.SyncCloud())
                changed = true;
        }

        if (changed)
        {
            // Nếu có chỉ mục điều khiển thay đổi, tăng phiên bản lên
            _dataVersion.Value += 1;
            _dataVersion.WriteCloud();
        }

        // The callback also reports whether any local value changed, so callers can refresh state
        // that depends on it.
        CloudHelper.Save(() => callback(SyncResult.None, changed));
    }

    public string Serialize()
    {
        // Output starts with "[a1:" and the game version, then each controller's own Serialize
        // text after a comma, then "]"; with two controllers it is "[a1:v,X,Y]".
        StringBuilder builder = new StringBuilder(string.Format("[{0}:{1}", _gameVersionKey, _gameVersion));
        for (int i = 0; i < _controllerCount; i++)
        {
            // No LocalOnly check here, so local-only values are still part of the serialized
            // string.
            builder.Append("," + _propertyControllers[i].Serialize());
        }
        builder.Append("]");

        return builder.ToString();
    }

    public void Deserialize(string json)
    {
        Deserialize(JsonHelper.GetKeyValues(json));
    }

    public void Deserialize(KeyValueList keyValues)
    {
        // A missing version key yields an empty string; each controller then reads its own key
        // from the same list.
        _gameVersion = keyValues.GetString(_gameVersionKey, string.Empty);
        for (int i = 0; i < _controllerCount; i++)
        {
            _propertyControllers[i].Deserialize(keyValues);
        }
    }

    /// <summary>
    /// Đồng bộ hóa dữ liệu - viết lên nếu cục bộ mới hơn, đọc lên nếu đám mây mới hơn
    /// </summary>
    /// <param name="propertyController">Thuộc tính kiểm soát</param>
    private bool SyncLatest(PropertyController propertyController)
    {
        // Resolves a whole group at once: when local is newer it pushes and reports no local
        // change (false); otherwise it takes the cloud values and reports true.
        if (LocalLatest)
        {
            propertyController.WriteCloud();
            return false;
        }
        else
        {
            propertyController.ReadCloud();
            return true;
        }
    }
    #endregion

    #region Common

    public bool FirstTime
    {
        get { return _firstTime.Value; }
        set { _firstTime.Value = value; }
    }

    public int Coin
    {
        get { return _coin.Value; }
        set { _coin.Value = value; }
    }

    public int Gem
    {
        get { return _gem.Value; }
        set { _gem.Value = value; }
    }

    public int FreeGem
    {
        get { return _freeGem.Value; }
        set { _freeGem.Value = value; }
    }

    public DateTime? FreeGemSpawnTime
    {
        get { return _freeGemSpawnTime.Value; }
        set { _freeGemSpawnTime.Value = value; }
    }

    private void AddCommonControllers(List<PropertyController> controllers)
    {
        // FreeGem is given the configured FreeGemMax before it joins the list, and both free-gem
        // fields stay on this device.
        _freeGem.Construct(SingletonScriptableObject<EconomicConfig>.Instance.FreeGemMax);
        _freeGem.LocalOnly = true;
        _freeGemSpawnTime.LocalOnly = true;

        controllers.Add(
            _firstTime,
            _coin,
            _gem,
            _freeGem,
            _freeGemSpawnTime
        );
    }

    #endregion Common

    #region Mission

    public int MissionMaxLevel
    {
        get { return _missionMaxLevel.Value; }
        set { _missionMaxLevel.Value = value; }
    }

    public int MissionStartNextIndex
    {
        get { return _missionStartNextIndex.Value; }
        set { _missionStartNextIndex.Value = value; }
    }

    public string MissionSelectedIndices
    {
        get { return _missionSelectedIndices.Value; }
        set { _missionSelectedIndices.Value = value; }
    }

    public string MissionJson
    {
        get { return _missionJson.Value; }
        set { _missionJson.Value = value; }
    }

    public int MissionChestId
    {
        get { return _missionChestId.Value; }
        set { _missionChestId.Value = value; }
    }

    public int MissionChestCount
    {
        get { return _missionChestCount.Value; }
        set { _missionChestCount.Value = value; }
    }

    public int MissionChestKey
    {
        get { return _missionChestKey.Value; }
        set { _missionChestKey.Value = value; }
    }

    public DateTime? MissionChestUnlockTime
    {
        get { return _missionChestUnlockTime.Value; }
        set { _missionChestUnlockTime.Value = value; }
    }

    public bool RatedGame
    {
        get { return _ratedGame.Value; }
        set { _ratedGame.Value = value; }
    }

    public bool LikedFacebook
    {
        get { return _likedFacebook.Value; }
        set { _likedFacebook.Value = value; }
    }

    private void AddMissionControllers(List<PropertyController> controllers)
    {
        _missionSelectedIndices.LocalOnly = true;
        // The mission JSON merge reads LocalLatest inside the lambda, so it sees the snapshot
        // taken by the current SyncCloud, not the value at construction.
        _missionJson.SyncFunc = (l, c) => Mission.Sync(l, c, LocalLatest);

        // The four chest fields are grouped so they can be read or written together under one
        // merge rule.
        CompositeController missionChest = new CompositeController(
            _missionChestId,
            _missionChestCount,
            _missionChestKey,
            _missionChestUnlockTime
            );

        missionChest.SyncFunc = () =>
        {
            // The chest id decides the direction: with local 3 and cloud 5 the whole cloud chest
            // is taken and a change is reported; with local 5 and cloud 3 the local chest is
            // pushed and nothing changes locally.
            int localId = _missionChestId.Value;
            int cloudId = _missionChestId.CloudValue;

            bool changed = false;

            if (localId < cloudId)
            {
                missionChest.ReadCloud();
                changed = true;
            }
            else if (localId > cloudId)
            {
                missionChest.WriteCloud();
            }
            else
            {
                // With equal ids only count and key are merged, each by its own function; the
                // unlock time is left as it is in this case.
                if (_missionChestCount.SyncCloud())
                    changed = true;

                if (_missionChestKey.SyncCloud())
                    changed = true;
            }

            return changed;
        };

        controllers.Add(
            _missionMaxLevel,
            _missionStartNextIndex,
            _missionSelectedIndices,
            _missionJson,
            missionChest,
            _ratedGame,
            _likedFacebook
        );
    }
    #endregion Mission

    #region Player


    public int PlayerLevel
    {
        get { return _playerLevel.Value; }
        set { _playerLevel.Value = value; }
    }

    public int Star
    {
        get { return _star.Value; }
        set { _star.Value = value; }
    }

    public int GroundAttackLevel
    {
        get { return _groundAttackLevel.Value; }
        set { _groundAttackLevel.Value = value; }
    }

    public int AirAttackLevel
    {
        get { return _airAttackLevel.Value; }
        set { _airAttackLevel.Value = value; }
    }

    public int DoubleJumpLevel
    {
        get { return _doubleJumpLevel.Value; }
        set { _doubleJumpLevel.Value = value; }
    }

    public int HoldThrowLevel
    {
        get { return _holdThrowLevel.Value; }
        set { _holdThrowLevel.Value = value; }
    }

    public int SpecialSkillLevel
    {
        get { return _specialSkillLevel.Value; }
        set { _specialSkillLevel.Value = value; }
    }

    public int ShootingAttackLevel
    {
        get { return _shootingAttackLevel.Value; }
        set { _shootingAttackLevel.Value = value; }
    }

    public int RunAttackLevel
    {
        get { return _runAttackLevel.Value; }
        set { _runAttackLevel.Value = value; }
    }

    public int SkillNotificationFlags
    {
        get { return _skillNotificationFlags.Value; }
        set { _skillNotificationFlags.Value = value; }
    }

    public int SkillUnlockNewFlags
    {
        get { return _skillUnlockNewsFlags.Value; }
        set { _skillUnlockNewsFlags.Value = value; }
    }

    public int CurrentHat
    {
        get { return _currentHat.Value; }
        set { _currentHat.Value = value; }
    }

    public int CurrentShirt
    {
        get { return _currentShirt.Value; }
        set { _currentShirt.Value = value; }
    }

    public int PlayerType
    {
        get { return _playerType.Value; }
        set { _playerType.Value = value; }
    }

    public int CharacterTypeFlags
    {
        get { return _characterTypeFlags.Value; }
        set { _characterTypeFlags.Value = value; }
    }

    private void AddPlayerControllers(List<PropertyController> controllers)
    {
        // The order here fixes where these fields appear in the serialized string.
        controllers.Add(
            _playerLevel,
            _star,
            _groundAttackLevel,
            _airAttackLevel,
            _doubleJumpLevel,
            _holdThrowLevel,
            _specialSkillLevel,
            _shootingAttackLevel,
            _runAttackLevel,
            _skillNotificationFlags,
            _skillUnlockNewsFlags,
            _currentHat,
            _currentShirt,
            _playerType,
            _characterTypeFlags
        );
    }
    #endregion Player

    #region Settings

    public bool SoundEnabled
    {
        get { return _soundEnabled.Value; }
        set { _soundEnabled.Value = value; }
    }

    public bool MusicEnabled
    {
        get { return _musicEnabled.Value; }
        set { _musicEnabled.Value = value; }
    }

    private void AddSettingsControllers(List<PropertyController> controllers)
    {
        // Sound and music settings are kept per device and never synced.
        _soundEnabled.LocalOnly = true;
        _musicEnabled.LocalOnly = true;

        controllers.Add(
            _soundEnabled,
            _musicEnabled
            );
    }

    #endregion Settings

    #region Shop

    public int UnlockShop
    {
        get { return _unlockShop.Value; }
        set { _unlockShop.Value = value; }
    }

    public int TotalBoosterMana
    {
        get { return _totalBoosterMana.Value; }
        set { _totalBoosterMana.Value = value; }
    }

    public int TotalBoosterShield
    {
        get { return _totalBoosterShield.Value; }
        set { _totalBoosterShield.Value = value; }
    }

    public int TotalBoosterDamage
    {
        get { return _totalBoosterDamage.Value; }
        set { _totalBoosterDamage.Value = value; }
    }

    public int GetHat(int index)
    {
        // The index runs over the costume slots created in AddShopControllers.
        return _hats.GetValue(index);
    }

    public void SetHat(int index, int state)
    {
        _hats.SetValue(index, state);
    }

    public int GetShirt(int index)
    {
        return _shirts.GetValue(index);
    }

    public void SetShirt(int index, int state)
    {
        _shirts.SetValue(index, state);
    }

    public bool AdvertNewCharacter
    {
        get { return _advertNewCharacter.Value; }
        set { _advertNewCharacter.Value = value; }
    }

    public int DailyRewardIndex
    {
        get { return _dailyRewardIndex.Value; }
        set { _dailyRewardIndex.Value = value; }
    }

    public DateTime? DailyRewardTime
    {
        get { return _dailyRewardTime.Value; }
        set { _dailyRewardTime.Value = value; }
    }

    public int OfferIndex
    {
        get { return _offerIndex.Value; }
        set { _offerIndex.Value = value; }
    }

    public DateTime? OfferTime
    {
        get { return _offerTime.Value; }
        set { _offerTime.Value = value; }
    }

    public bool OfferBought
    {
        get { return _offerBought.Value; }
        set { _offerBought.Value = value; }
    }

    public int OfferState
    {
        get { return _offerState.Value; }
        set { _offerState.Value = value; }
    }

    public int HardOfferIndex
    {
        get { return _hardOfferIndex.Value; }
        set { _hardOfferIndex.Value = value; }
    }

    public bool NoVideoAdsChest
    {
        get { return _noVideoAdsChest.Value; }
        set { _noVideoAdsChest.Value = value; }
    }

    public bool NoEnforcedAds
    {
        get { return _noEnforcedAds.Value; }
        set { _noEnforcedAds.Value = value; }
    }

    public bool DoubleCoin
    {
        get { return _doubleCoin.Value; }
        set { _doubleCoin.Value = value; }
    }

    public bool FreeContinue
    {
        get { return _freeContinue.Value; }
        set { _freeContinue.Value = value; }
    }

    private IntArrayController _hats;
    private IntArrayController _shirts;

    private void AddShopControllers(List<PropertyController> controllers)
    {
        // Hats and shirts each get one slot per costume, every slot starting at
        // GamePrefs.StateUnlocked.
        int costumeCount = Configs.NumCostume;

        // Khởi tạo
        _hats = new IntArrayController("e7", costumeCount, GamePrefs.StateUnlocked);
        _shirts = new IntArrayController("e8", costumeCount, GamePrefs.StateUnlocked);

        // Phần thưởng hàng ngày
        var dailyReward = new CompositeController(_dailyRewardIndex, _dailyRewardTime);
        // Daily reward index and time are grouped so both come from the same side, chosen by the
        // data versions.
        dailyReward.SyncFunc = () => SyncLatest(dailyReward);

        // Cung cấp ưu đãi
        var offer = new CompositeController(_offerIndex, _offerTime, _offerBought);
        // Offer index, time and bought flag move together; _offerState is added separately and
        // merges on its own with SyncLatest<int>.
        offer.SyncFunc = () => SyncLatest(offer);

        controllers.Add(
            _unlockShop,
            _totalBoosterMana,
            _totalBoosterShield,
            _totalBoosterDamage,
            _hats,
            _shirts,
            dailyReward,
            offer,
            _offerState,
            _hardOfferIndex,
            _noVideoAdsChest,
            _noEnforcedAds,
            _doubleCoin,
            _freeContinue,
            _advertNewCharacter
        );
    }
    #endregion Shop

    #region Zone

    private IntArrayController _stars;

    public int GetStar(int zone, int stage)
    {
        // Stars sit in one flat array indexed by zone and stage, both counted from 1.
        return _stars.GetValue(GetIndex(zone, stage));
    }

    public void SetStar(int zone, int stage, int star)
    {
        _stars.SetValue(GetIndex(zone, stage), star);
    }

    private int GetIndex(int zone, int stage)
    {
        // With Configs.MaxStage 10, zone 2 stage 3 gives (1 * 10) + 2 = 12; zone 1 stage 1 gives
        // 0.
        return ((zone - 1) * Configs.MaxStage) + (stage - 1);
    }

    public string CheckpointJson
    {
        get { return _checkpointJson.Value; }
        set { _checkpointJson.Value = value; }
    }

    public int CurrentZone
    {
        // Zone and stage come from the StageController rather than from separate fields.
        get { return _currentStage.Zone; }
    }

    public int CurrentStage
    {
        get { return _currentStage.Stage; }
    }

    public void SetCurrentStage(int zone, int stage)
    {
        _currentStage.SetStage(zone, stage);
    }

    public int NewUnlockZone
    {
        get { return _newUnlockStage.Zone; }
    }

    public int NewUnlockStage
    {
        get { return _newUnlockStage.Stage; }
    }

    public void SetNewUnlockStage(int zone, int stage)
    {
        _newUnlockStage.SetStage(zone, stage);
    }

    public bool SeenZoneUnlockNotify
    {
        get { return _seenZoneUnlockNotify.Value; }
        set { _seenZoneUnlockNotify.Value = value; }
    }

    public bool ManaUnlocked
    {
        get { return _manaUnlocked.Value; }
        set { _manaUnlocked.Value = value; }
    }

    private void AddZoneControllers(List<PropertyController> controllers)
    {
        // Room for 4 zones of Configs.MaxStage stages each, so indexes from GetIndex fit for zones
        // 1 to 4; every slot starts at -1.
        int storageSize = 4 * Configs.MaxStage;
        _stars = new IntArrayController("d1", storageSize, -1);
        // Current stage, new unlock stage and the two zone flags stay local, while stars and the
        // checkpoint JSON are synced.
        _currentStage.LocalOnly = true;
        _newUnlockStage.LocalOnly = true;
        _seenZoneUnlockNotify.LocalOnly = true;
        _manaUnlocked.LocalOnly = true;

        controllers.Add(
            _stars,
            _checkpointJson,
            _currentStage,
            _newUnlockStage,
            _seenZoneUnlockNotify,
            _manaUnlocked
        );
    }
    #endregion Zone

    #region Variables
    /// <summary>
    /// Static tables handed unchanged to the coin and gem controllers; each holds ten characters.
    /// </summary>
    private static readonly char[] _CoinMaps1 = new[] { 'D', 'H', 'M', 'G', 'T', 'K', 'Q', 'L', 'E', 'I' };
    private static readonly char[] _CoinMaps2 = new[] { 'A', 'X', 'W', 'P', 'S', 'O', 'N', 'Z', 'J', 'F' };

    private static readonly char[] _GemMaps1 = new[] { 'H', 'P', 'W', 'C', 'Q', 'X', 'U', 'K', 'G', 'Y' };
    private static readonly char[] _GemMaps2 = new[] { 'V', 'M', 'L', 'I', 'R', 'E', 'J', 'A', 'F', 'D' };
    #endregion Variables
}
