/*
 * Static facade over the player's saved state. Most properties read and write fields of the
 * GameData object taken from GameDataManager at Init, while the older key-based helpers near the
 * top go straight to Unity PlayerPrefs. Init must run before anything else, because every
 * GameData-backed member dereferences _gameData and the hat and shirt arrays are built from it.
 * Several setters clamp values, or broadcast a Messenger event only when the stored value really
 * changes, so listeners hear about coin, gem, level and chest-key updates. Hat and shirt ownership
 * is cached in two int arrays and written through to GameData on purchase.
 */
using System;
using UnityEngine;

public static class GamePrefs
{
    /// <summary>
    /// Cached reference assigned by Init. It is null until then, so any GameData-backed member used
    /// earlier throws NullReferenceException.
    /// </summary>
    private static GameData _gameData;

    public static void Init()
    {
        // Assigned before InitItemClother because the hat and shirt state reads go through
        // _gameData.
        _gameData = GameDataManager.GameData;
        // Each Init, including the one run by Reset, puts the preview skill level back to 0.
        _previewSkillLevel = 0;
        InitItemClother();
    }

    public static void Reset()
    {
        // Wipes every PlayerPrefs key, including everything written by the key-based helpers
        // below. It then reruns Init to rebuild the cached reference and the costume arrays.
        PlayerPrefs.DeleteAll();
        Init();
    }

    #region old

    private static int _previewSkillLevel; // Service for setup skill level on gameplay

    public static int PreviewSkillLevel
    {
        get => _previewSkillLevel;
        set => _previewSkillLevel = value;
    }

    /// <summary>
    /// Never assigned, so it holds the int default 0. It is the lower clamp bound for skills that
    /// can be fully locked, while SkillUnlockLevel 1 is the floor for skills that can never be
    /// locked.
    /// </summary>
    public readonly static int SkillLockLevel;
    public readonly static int SkillUnlockLevel = 1;

    public static bool GetBool(string key, bool defaultValue = false)
    {
        // Bools are stored as the ints 1 and 0. Any stored value above 0 reads as true, so a
        // negative value written under the same key with SetInt reads as false.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) > 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value? 1 : 0);
    }

    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static float GetFloat(string key, float defaultValue = 0)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Returns null when the key was never written or was removed by SetDateTime with null.
    /// Otherwise it parses the saved string with the ToDateTime extension.
    /// </summary>
    public static DateTime? GetDateTime(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).ToDateTime();
        }

        return null;
    }

    /// <summary>
    /// Same lookup, but a missing key yields the caller's defaultTime instead of null.
    /// </summary>
    public static DateTime GetDateTime(string key, DateTime defaultTime)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).ToDateTime();
        }

        return defaultTime;
    }

    /// <summary>
    /// Same lookup, but it falls back to Helper.CurrentTime, so a missing key reads as the present
    /// moment.
    /// </summary>
    public static DateTime GetDateTimeOrCurrentTime(string key)
    {
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key).ToDateTime();
        }

        return Helper.CurrentTime;
    }

    public static void SetDateTime(string key, DateTime value)
    {
        PlayerPrefs.SetString(key, value.ToSaveString());
    }
    /// <summary>
    /// A null value deletes the key, so a later GetDateTime(key) returns null and the defaulting
    /// overloads return their fallback. A non-null value is saved exactly like the non-nullable
    /// overload.
    /// </summary>
    public static void SetDateTime(string key, DateTime? value)
    {
        if (value != null)
        {
            PlayerPrefs.SetString(key, value.Value.ToSaveString());
        }
        else
        {
            PlayerPrefs.DeleteKey(key);
        }
    }
    #endregion

    #region Shop
    /// <summary>
    /// Adds value (default 1; a negative value subtracts) to the matching Total* property. An enum
    /// value with no case only logs a warning and changes nothing.
    /// </summary>
    public static void AddTotalBooster(Booster type, int value = 1)
    {
        switch (type)
        {
            case Booster.Mana:
                TotalBoosterMana += value;
                break;
            case Booster.Shield:
                TotalBoosterShield += value;
                break;
            case Booster.Damage:
                TotalBoosterDamage += value;
                break;
            default:
                Debug.LogWarningFormat("Undefined {0}:{1}", typeof(Booster).ToString(), type);
                break;
        }
    }

    /// <summary>
    /// Mirror of AddTotalBooster: an unknown type logs the same warning and reports 0.
    /// </summary>
    public static int GetTotalBooster(Booster type)
    {
        switch (type)
        {
            case Booster.Mana:
                return TotalBoosterMana;
            case Booster.Shield:
                return TotalBoosterShield;
            case Booster.Damage:
                return TotalBoosterDamage;
            default:
                Debug.LogWarningFormat("Undefined {0}:{1}", typeof(Booster).ToString(), type);
                return 0;
        }
    }

    #endregion
    #region Clothes

    /// <summary>
    /// State codes are ordered so that comparisons work. 0 (the int default) and StateUnlocked mean
    /// not owned; StateCanUse and StateUsing mean owned.
    /// </summary>
    public readonly static int StateUnlocked = 1;
    public readonly static int StateCanUse = 2;
    public readonly static int StateUsing = 3;

    private static int[] _stateItemHats; // State of the hats
    private static int[] _stateItemShirts; // State of the shirts

    /// <summary>
    /// Called from Init after _gameData is set. Both arrays are rebuilt with length
    /// Configs.NumCostume on every Init.
    /// </summary>
    private static void InitItemClother()
    {
        InitItemHat();
        InitItemShirt();
    }

    /// <summary>
    /// A combo index counts as owned only if the hat and the shirt at that same index are both
    /// owned. Index 0 is therefore owned after every Init.
    /// </summary>
    public static bool IsComboOwned(int comboIndex)
    {
        return IsHatOwned(comboIndex) && IsShirtOwned(comboIndex);
    }

    #region Hat
    private static void InitItemHat()
    {
        _stateItemHats = new int[Configs.NumCostume];
        for (int i = 0; i < _stateItemHats.Length; i++)
        {
            _stateItemHats[i] = GetHatState(i);
        }

        // The cached entry for index 0 becomes StateCanUse whatever GetHatState returned, and
        // nothing is written back to GameData here. This needs NumCostume to be at least 1.
        _stateItemHats[0] = StateCanUse; // always can use first item
    }

    /// <summary>
    /// True for StateCanUse or StateUsing. An index outside 0..NumCostume-1 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static bool IsHatOwned(int index)
    {
        return _stateItemHats[index] >= StateCanUse;
    }

    public static void PurchaseHat(int index)
    {
        // Only state 0 or StateUnlocked is raised, so buying an owned item leaves StateUsing
        // intact. The cache and GameData are updated together so they stay in step.
        if(_stateItemHats[index] <= StateUnlocked)
        {
            _stateItemHats[index] = StateCanUse;
            SetHatState(index, StateCanUse);
        }
    }

    #endregion
    #region Shirt

    private static void InitItemShirt()
    {
        _stateItemShirts = new int[Configs.NumCostume];
        for (int i = 0; i < _stateItemShirts.Length; i++)
        {
            _stateItemShirts[i] = GetShirtState(i);
        }

        // Same rule as for hats: the cached shirt at index 0 is forced to StateCanUse.
        _stateItemShirts[0] = StateCanUse; // always can use first item
    }

    public static bool IsShirtOwned(int index)
    {
        return _stateItemShirts[index] >= StateCanUse;
    }

    public static void PurchaseShirt(int index)
    {
        // Same purchase rule as PurchaseHat, writing through SetShirtState.
        if (_stateItemShirts[index] <= StateUnlocked)
        {
            _stateItemShirts[index] = StateCanUse;
            SetShirtState(index, StateCanUse);
        }
    }

    #endregion
    #endregion

    public static bool NoVideoAdsChest
    {
        get => _gameData.NoVideoAdsChest;
        set => _gameData.NoVideoAdsChest = value;
    }

    public static bool NoEnforcedAds
    {
        get => _gameData.NoEnforcedAds;
        set => _gameData.NoEnforcedAds = value;
    }

    public static bool DoubleCoin
    {
        get => _gameData.DoubleCoin;
        set => _gameData.DoubleCoin = value;
    }

    public static bool FreeContinue
    {
        get => _gameData.FreeContinue;
        set => _gameData.FreeContinue = value;
    }

    /// <summary>
    /// Read-only alias: its value changes whenever NoVideoAdsChest is set.
    /// </summary>
    public static bool GetRewardWithoutWatchAds => NoVideoAdsChest;

    #region MISSION

    public static int MissionMaxLevel
    {
        get => _gameData.MissionMaxLevel;
        set => _gameData.MissionMaxLevel = value;
    }
    public static int MissionStartNextIndex
    {
        get => _gameData.MissionStartNextIndex;
        set => _gameData.MissionStartNextIndex = value;
    }
    public static string MissionSelectedIndices
    { 
        get => _gameData.MissionSelectedIndices;
        set => _gameData.MissionSelectedIndices = value;
    }
    public static string MissionJson
    {
        get => _gameData.MissionJson;
        set => _gameData.MissionJson = value;
    }
    public static int MissionChestId
    {
        get => _gameData.MissionChestId;
        set => _gameData.MissionChestId = value;
    }
    public static int MissionChestCount
    {
        get => _gameData.MissionChestCount;
        set => _gameData.MissionChestCount = value;
    }
    public static int MissionChestKey
    {
        get => _gameData.MissionChestKey;
        set
        {
            // The event fires only on a real change, so assigning the current value is silent.
            if (_gameData.MissionChestKey != value)
            {
                _gameData.MissionChestKey = value;
                Messenger.Broadcast<int>(EventID.MissionChestKeyChanged, value);
            }
        }
    }
    public static DateTime? MissionChestUnlockTime
    {
        get => _gameData.MissionChestUnlockTime;
        set => _gameData.MissionChestUnlockTime = value;
    }
    #endregion

    public static bool RatedGame
    {
        get => _gameData.RatedGame;
        set => _gameData.RatedGame = value;
    }

    public static bool LikedFacebook
    {
        get => _gameData.LikedFacebook;
        set => _gameData.LikedFacebook = value;
    }

    #region PLAYER INFO

    public static int PlayerLevel
    {
        // Reads are clamped to 1..Configs.PlayerMaxLevel, so a stored 0 reads as 1.
        get => Mathf.Clamp(_gameData.PlayerLevel, 1, Configs.PlayerMaxLevel);
        set
        {
            var level = Mathf.Clamp(value, 1, Configs.PlayerMaxLevel);
            // The check uses the clamped value. With a PlayerMaxLevel of 10, setting 15 stores 10;
            // setting 15 again while 10 is stored does nothing. So the PlayerLevelChanged
            // broadcast and ShopNotificationManager.Update run only on an actual change.
            if(_gameData.PlayerLevel != level)
            {
                _gameData.PlayerLevel = level;
                Messenger.Broadcast<int>(EventID.PlayerLevelChanged, level);
                ShopNotificationManager.Update();
            }
        }

    }

    public static int Star
    {
        get => _gameData.Star;
        set => _gameData.Star = value;
    }

    /// <summary>
    /// Ground and air attacks clamp to a floor of SkillUnlockLevel (1), so they cannot be set to
    /// locked, and their ceilings are fixed at 5 and 3. The skills below use SkillLockLevel (0) as
    /// the floor, with mostly Configs maxima.
    /// </summary>
    public static int GroundAttackLevel
    {
        get => _gameData.GroundAttackLevel;
        set => _gameData.GroundAttackLevel = Mathf.Clamp(value, SkillUnlockLevel, 5);
    }
    public static int AirAttackLevel
    {
        get => _gameData.AirAttackLevel;
        set => _gameData.AirAttackLevel = Mathf.Clamp(value, SkillUnlockLevel, 3);
    }
    public static int DoubleJumpLevel
    {
        get => _gameData.DoubleJumpLevel;
        set => _gameData.DoubleJumpLevel = Mathf.Clamp(value, SkillLockLevel, Configs.DoubleJumpMaxLevel);
    }
    public static int HoldThrowLevel
    {
        get => _gameData.HoldThrowLevel;
        set => _gameData.HoldThrowLevel = Mathf.Clamp(value, SkillLockLevel, Configs.HoldThrowMaxLevel);
    }
    public static int SpecialSkillLevel
    {
        get => _gameData.SpecialSkillLevel;
        set => _gameData.SpecialSkillLevel = Mathf.Clamp(value, SkillLockLevel, Configs.SpecialSkillMaxLevel);
    }
    public static int ShootingAttackLevel
    {
        get => _gameData.ShootingAttackLevel;
        set => _gameData.ShootingAttackLevel = Mathf.Clamp(value, SkillLockLevel, 5);
    }
    public static int RunAttackLevel
    {
        get => _gameData.RunAttackLevel;
        set => _gameData.RunAttackLevel = Mathf.Clamp(value, SkillLockLevel, Configs.RunAttackMaxLevel);
    }

    /// <summary>
    /// Hero player types get every optional skill. Otherwise DoubleJump needs level 2 or more,
    /// while the other three need only 1. Example: DoubleJumpLevel 1 gives false, but
    /// HoldThrowLevel 1 gives true.
    /// </summary>
    public static bool DoubleJumpAttackAvailable => PlayerType.IsHero() ? true : DoubleJumpLevel > 1;
    public static bool HoldThrowAvailable => PlayerType.IsHero() ? true : HoldThrowLevel > 0;
    public static bool SpecialSkillAvailable => PlayerType.IsHero() ? true : SpecialSkillLevel > 0;
    public static bool ShootingAvailable => PlayerType.IsHero() ? true : ShootingAttackLevel > 0;

    public static SkillTypeFlag SkillNotificationFlags
    {
        // Flags are kept as a plain int and cast both ways, so combined bits survive the round
        // trip.
        get => (SkillTypeFlag)_gameData.SkillNotificationFlags;
        set => _gameData.SkillNotificationFlags = (int)value;
    }

    public static SkillTypeFlag SkillUnlockNewFlags
    {
        get => (SkillTypeFlag)_gameData.SkillUnlockNewFlags;
        set => _gameData.SkillUnlockNewFlags = (int)value;
    }

    #endregion

    #region PLAYER SKIN

    public static int PlayerHatIndex
    {
        get
        {
            // Clamped on both read and write to 0..NumCostume-1, so even an out-of-range stored
            // value maps to a valid index into the costume arrays.
            return Mathf.Clamp(_gameData.CurrentHat, 0, Configs.NumCostume - 1);
        }
        set
        {
            _gameData.CurrentHat = Mathf.Clamp(value, 0, Configs.NumCostume - 1);
        }
    }

    public static int PlayerShirtIndex
    {
        get
        {
            return Mathf.Clamp(_gameData.CurrentShirt, 0, Configs.NumCostume - 1);
        }
        set
        {
            _gameData.CurrentShirt = Mathf.Clamp(value, 0, Configs.NumCostume - 1);
        }
    }

    #endregion

    #region CHARACTER SELECT
    

    public static PlayerType PlayerType
    {
        get => (PlayerType)_gameData.PlayerType;
        set => _gameData.PlayerType = (int)value;
    }
    public static PlayerTypeFlag CharacterTypeFlags
    {
        get => (PlayerTypeFlag)_gameData.CharacterTypeFlags;
        set => _gameData.CharacterTypeFlags = (int)value;
    }

    /// <summary>
    /// global:: selects the PlayerType enum rather than this class's PlayerType property.
    /// </summary>
    public static bool AnyHeroUnlocked => global::PlayerType.Clex.IsPurchased() || global::PlayerType.Dlex.IsPurchased();
    #endregion

    #region BOOSTER

    public static int TotalBoosterMana
    {
        get => _gameData.TotalBoosterMana;
        set => _gameData.TotalBoosterMana = value;
    }

    public static int TotalBoosterShield
    {
        get => _gameData.TotalBoosterShield;
        set => _gameData.TotalBoosterShield = value;
    }

    public static int TotalBoosterDamage
    {
        get => _gameData.TotalBoosterDamage;
        set => _gameData.TotalBoosterDamage = value;
    }

    #endregion

    #region SkinBox
    private static int GetHatState(int index)
    {
        return _gameData.GetHat(index);
    }

    private static void SetHatState(int index, int state)
    {
        _gameData.SetHat(index, state);
    }

    private static int GetShirtState(int index)
    {
        return _gameData.GetShirt(index);
    }

    private static void SetShirtState(int index, int state)
    {
        _gameData.SetShirt(index, state);
    }

    #endregion

    public static bool AdvertNewCharacter
    {
        get => _gameData.AdvertNewCharacter;
        set => _gameData.AdvertNewCharacter = value;
    }
    public static int CurrentDailyRewardIndex
    {
        get => _gameData.DailyRewardIndex;
        set => _gameData.DailyRewardIndex = value;
    }

    public static DateTime? DailyRewardTime
    {
        get => _gameData.DailyRewardTime;
        set => _gameData.DailyRewardTime = value;
    }

    // Offer

    public static int HardOfferIndex
    { 
        get => _gameData.HardOfferIndex;
        set => _gameData.HardOfferIndex = value;
    }
    public static int OfferIndex
    {
        get => _gameData.OfferIndex;
        set => _gameData.OfferIndex = value;
    }

    public static DateTime? OfferTime
    {
        get => _gameData.OfferTime;
        set => _gameData.OfferTime = value;
    }

    public static bool OfferBought
    {
        get => _gameData.OfferBought;
        set => _gameData.OfferBought = value;

    }
    public static int OfferState
    {
        get => _gameData.OfferState;
        set => _gameData.OfferState = value;
    }

    // Notification Unlock New Zone
    public static bool SeenZoneUnlockNotify
    {
        get => _gameData.SeenZoneUnlockNotify;
        set => _gameData.SeenZoneUnlockNotify = value;
    }

    public static bool FirstTime
    {
        get => _gameData.FirstTime;
        set => _gameData.FirstTime = value;
    }

    public static int UnlockShop
    {
        get => _gameData.UnlockShop;
        set => _gameData.UnlockShop = value;
    }

    public static bool ManaUnlocked
    {
        get => _gameData.ManaUnlocked;
        set => _gameData.ManaUnlocked = value;
    }

    public static int Coin
    {
        get => _gameData.Coin;
        set
        {
            int v = Mathf.Max(value, 0);
            // Negative requests floor at 0, and spend is the new value minus the old. From 100,
            // setting 70 gives spend -30, so UserTracker.UseCoin(30) runs and CoinChanged
            // broadcasts 70. Setting 130 broadcasts without tracking, and setting the same value
            // does nothing.
            int spend = v - _gameData.Coin;

            if (spend != 0)
            {
                if (spend < 0)
                {
                    UserTracker.UseCoin(-spend);
                }
                _gameData.Coin = v;
                Messenger.Broadcast<int>(EventID.CoinChanged, v);
            }

        }
    }

    public static int Gem
    {
        get => _gameData.Gem;
        set
        {
            // Same floor at 0 and change-only broadcast as Coin, but without spend tracking.
            int v = Mathf.Max(value, 0);

            if (_gameData.Gem != v)
            {
                _gameData.Gem = v;
                Messenger.Broadcast<int>(EventID.GemChanged, v);
            }

        }
    }

    public static int FreeGem
    {
        get => _gameData.FreeGem;
        set => _gameData.FreeGem = value;
    }

    public static DateTime? FreeGemSpawnTime
    {
        get => _gameData.FreeGemSpawnTime;
        set => _gameData.FreeGemSpawnTime = value;
    }

    public static bool SoundEnabled
    {
        get => _gameData.SoundEnabled;
        set => _gameData.SoundEnabled = value;
    }

    public static bool MusicEnabled
    {
        get => _gameData.MusicEnabled;
        set => _gameData.MusicEnabled = value;
    }

    #region IN - GAME

    public static int GetStar(int zone, int stage)
    {
        return _gameData.GetStar(zone, stage);
    }

    public static void SetStar(int zone, int stage, int star)
    {
        _gameData.SetStar(zone, stage, star);
    }

    public static int CurrentZone
    {
        // The stored zone is clamped to 1..4 on read.
        get => Mathf.Clamp(_gameData.CurrentZone, 1, 4);
    }

    public static int CurrentStage
    {
        // The upper bound comes from Configs.ZoneStages for the clamped zone, so the array index
        // is CurrentZone-1, in 0..3. Zone 2, for example, reads ZoneStages[1].
        get => Mathf.Clamp(_gameData.CurrentStage, 1, Configs.ZoneStages[CurrentZone - 1]);
    }

    /// <summary>
    /// Zone and stage are written together through GameData; CurrentZone and CurrentStage read them
    /// back clamped.
    /// </summary>
    public static void SetCurrentStage(int zone, int stage)
    {
        _gameData.SetCurrentStage(zone, stage);
    }

    public static int NewUnlockZone => _gameData.NewUnlockZone;

    public static int NewUnlockStage => _gameData.NewUnlockStage;

    public static void SetNewUnlockStage(int zone, int stage)
    {
        _gameData.SetNewUnlockStage(zone, stage);
    }

    public static string CheckpoinJson
    {
        get => _gameData.CheckpointJson;
        set => _gameData.CheckpointJson = value;
    }



    #endregion


}
