using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Game-wide settings: ad ids, level caps, counts, world geometry, UI layout, timings and the
/// texts shown to the player. Lengths in world units, UI sizes in canvas pixels, times in seconds.
/// </summary>
public static class Configs
{
    #region Ads

    /// <summary>
    /// AdMob app id and ad units (placeholders; the real ids belong to the publisher account).
    /// </summary>
    public static readonly string AdsID = "ca-app-pub-0000000000000000~0000000000";
    public static readonly string BannerID = "ca-app-pub-0000000000000000/0000000001";
    public static readonly string InterstitialID = "ca-app-pub-0000000000000000/0000000002";
    public static readonly string RewardedVideoID = "ca-app-pub-0000000000000000/0000000003";

    /// <summary>
    /// Unity Ads game id (placeholder) and placement ids.
    /// </summary>
    public static readonly string UnityGameID = "0000000";
    public static readonly string UnityBannerID = "banner";
    public static readonly string UnityInterstitialID = "video";
    public static readonly string UnityRewardedVideoID = "rewardedVideo";

    /// <summary>
    /// A failed ad load is retried after this many seconds times the number of failures, capped
    /// at MaxAdsRequestInterval.
    /// </summary>
    public static readonly float AdsRequestInterval = 10f;
    public static readonly float MaxAdsRequestInterval = 60f;

    #endregion

    #region Level caps

    public static readonly int PlayerMaxLevel = 10;

    /// <summary>
    /// Item levels: coins come in three values (1, 2, 3), and so do hp and mana pick-ups.
    /// </summary>
    public static readonly int CoinMaxLevel = 3;
    public static readonly int HpMaxLevel = 3;
    public static readonly int ManaMaxLevel = 3;

    public static readonly int EnemyMaxLevel = 5;

    /// <summary>
    /// Skill caps (ground attack 5, air attack 3 and shooting 5 are fixed in GamePrefs). Double
    /// jump: level 1 plain, 2-3 attack. Run attack: level 1 plain run, 2 and 3 punch one and two
    /// enemies. Special skill: five combo steps (ShopInspector.SpecialSkillCombo).
    /// </summary>
    public static readonly int DoubleJumpMaxLevel = 3;
    public static readonly int HoldThrowMaxLevel = 3;
    public static readonly int RunAttackMaxLevel = 3;
    public static readonly int SpecialSkillMaxLevel = 5;

    #endregion

    #region Economy

    public static readonly int CoinsPerGem = 10;

    /// <summary>
    /// Points of hp, mana and damage per segment of the stat bars.
    /// </summary>
    public static readonly int HPPerSeed = 4;
    public static readonly int ManaPerSeed = 6;
    public static readonly int DamagePerSeed = 4;

    /// <summary>
    /// End-of-stage bonus coins per percent of hp or mana left.
    /// </summary>
    public static readonly float BonusPerHPPercent = 1f;
    public static readonly float BonusPerManaPercent = 1f;

    #endregion

    #region Counts

    public static readonly int NumCharacter = Enum.GetValues(typeof(PlayerType)).Length;

    public static readonly int NumCostume = Enum.GetValues(typeof(CostumeType)).Length;

    /// <summary>
    /// Shop display order of the costumes: every CostumeType once.
    /// </summary>
    public static readonly CostumeType[] CostumeOrder = Enum.GetValues(typeof(CostumeType)).Cast<CostumeType>().OrderBy(c => (int)c).ToArray();

    /// <summary>
    /// Stages in a zone, and the number of stages each of the four zones has.
    /// </summary>
    public static readonly int MaxStage = 10;
    public static readonly int[] ZoneStages = { 10, 10, 10, 10 };

    /// <summary>
    /// Skills shown in the shop: every SkillType but None.
    /// </summary>
    public static readonly int TotalSkill = Enum.GetValues(typeof(SkillType)).Cast<SkillType>().Count(s => s != SkillType.None);

    #endregion

    #region Geometry

    public static readonly float TileWidth = 0.64f;
    public static readonly float TileHeight = 0.64f;

    /// <summary>
    /// Tolerance for comparing collider edges, and the gap left between colliders after a snap.
    /// </summary>
    public static readonly float CollisionEps = 0.01f;
    public static readonly float CollisionPadding = 0.01f;

    /// <summary>
    /// A resumed player stands this far right of the checkpoint.
    /// </summary>
    public static readonly float PlayerCheckpointOffsetX = 1f;

    /// <summary>
    /// Margins of the camera rectangle inside which an enemy counts as on screen.
    /// </summary>
    public static readonly float EnemyNormalWindowHPadding = 0.5f;
    public static readonly float EnemyNormalWindowVPadding = 0.5f;

    /// <summary>
    /// Insets from the camera edges that keep the enemy arrow clear of the HUD and buttons.
    /// </summary>
    public static readonly float NavigationWindowPaddingLeft = 0.5f;
    public static readonly float NavigationWindowPaddingRight = 0.5f;
    public static readonly float NavigationWindowPaddingTop = 1f;
    public static readonly float NavigationWindowPaddingBottom = 1f;

    #endregion

    #region Control buttons (canvas pixels)

    public static readonly int PhoneNavButtonsPaddingLeft = 40;
    public static readonly int PhoneNavButtonsPaddingBottom = 30;
    public static readonly int PhoneNavButtonsSpace = 20;
    public static readonly int PhoneActionButtonsPaddingRight = 40;
    public static readonly int PhoneActionButtonsPaddingBottom = 30;
    public static readonly int PhoneActionButtonsHSpace = 20;
    public static readonly int PhoneActionButtonsVSpace = 20;
    public static readonly int PhoneButtonsTouchPadding = 20;

    public static readonly int TabletNavButtonsPaddingLeft = 80;
    public static readonly int TabletNavButtonsPaddingBottom = 60;
    public static readonly int TabletNavButtonsSpace = 40;
    public static readonly int TabletActionButtonsPaddingRight = 80;
    public static readonly int TabletActionButtonsPaddingBottom = 60;
    public static readonly int TabletActionButtonsHSpace = 40;
    public static readonly int TabletActionButtonsVSpace = 40;
    public static readonly int TabletButtonsTouchPadding = 30;

    #endregion

    #region Timings

    /// <summary>
    /// A full day: with no saved claim time the daily reward counts as ready.
    /// </summary>
    public static readonly int DailyRewardTime = 24 * 60 * 60;

    /// <summary>
    /// An effect younger than this is removed when its action is cut short; older ones play out.
    /// </summary>
    public static readonly float EffectMinTime = 0.2f;

    /// <summary>
    /// Seconds per number of the countdown shown before the game resumes after an ad.
    /// </summary>
    public static readonly float ResumeCountdownDuration = 1f;

    #endregion

    #region Links

    public static readonly string FacebookURL = "https://www.facebook.com/";

    #endregion

    #region Texts

    public static readonly string ConfirmFinishMission = "Spend gems to complete this mission now?";
    public static readonly string ConfirmReplaceMission = "Replace this mission with a new one?";

    public static readonly string TextWarning = "Warning";
    public static readonly string TextInternetError = "No internet connection. Please check your network and try again.";
    public static readonly string TextAdsNotReady = "No video is available right now. Please try again later.";
    public static readonly string TextConfirmQuitGame = "Do you want to quit the game?";
    public static readonly string TextCloudUnknownVersionTitle = "Update Required";
    public static readonly string TextCloudUnknownVersionMessage = "Your cloud save comes from a newer version of the game. Please update the game to load it.";

    public static readonly string TextResetCheckpoint = "Delete your saved checkpoint?";
    /// <summary>{0} zone, {1} stage of the saved checkpoint.</summary>
    public static readonly string TextOverwriteCheckpointDataFormat = "You have a saved checkpoint in Zone {0} - Stage {1}. Starting this stage will overwrite it. Continue?";
    public static readonly string TextNotOwnCharacter = "You don't own this character yet.";
    public static readonly string TextNewOfferComingSoon = "A new offer is coming soon!";

    public static readonly string TextDailyRewardTitle = "Daily Reward";
    public static readonly string TextDailyRewardContentWait = "Come back later to claim your next free reward.";
    /// <summary>{0} amount, {1} reward type, {2} plural "s" or empty.</summary>
    public static readonly string TextDailyRewardContentFormat = "Claim your free {0} {1}{2} now!";

    /// <summary>{0} extra critical damage.</summary>
    public static readonly string TextBoosterDamageInspectorFormat = "Your critical hits deal {0} more damage in your next game.";
    /// <summary>{0} extra mana.</summary>
    public static readonly string TextBoosterManaInspectorFormat = "Start your next game with {0} extra mana.";
    /// <summary>{0} shield amount.</summary>
    public static readonly string TextBoosterShieldInspectorFormat = "Start your next game with a shield that absorbs {0} damage.";

    /// <summary>{0} number of coins.</summary>
    public static readonly string TextCoinPackInspectorFormat = "Get {0} coins.";
    /// <summary>{0} number of gems.</summary>
    public static readonly string TextGemPackInspectorFormat = "Get {0} gems.";
    public static readonly string TextStarPackInspectorSingular = "Get 1 star.";
    /// <summary>{0} number of stars.</summary>
    public static readonly string TextStarPackInspectorPluralFormat = "Get {0} stars.";

    public static readonly string TextInspectDoubleCoinTitle = "Double Coins";
    public static readonly string TextInspectDoubleCoinContent = "Double the coins you earn at the end of every stage.";
    public static readonly string TextInspectRemoveEnforceAdsTitle = "No Ads";
    public static readonly string TextInspectRemoveEnforceAdsContent = "No more ads between stages.";
    public static readonly string TextInspectRemoveAdsChestTitle = "Ad-Free Chests";
    public static readonly string TextInspectRemoveAdsChestContent = "Open reward chests without watching a video.";
    public static readonly string TextInspectFreeCheckpointTitle = "Free Checkpoints";
    public static readonly string TextInspectFreeCheckpointContent = "Continue from your checkpoints for free.";

    #endregion

    #region Functions

    /// <summary>
    /// A skill level of 1 or more is unlocked and usable; 0 (GamePrefs.SkillLockLevel) is locked.
    /// </summary>
    public static bool IsSkillUnlockUse(int level)
    {
        return level > GamePrefs.SkillLockLevel;
    }

    /// <summary>
    /// Hits in the ground combo at a ground attack level (clamped to 1..5), from the bullet data.
    /// </summary>
    public static int GetGroundAttackMaxHit(int level)
    {
        level = Mathf.Clamp(level, GamePrefs.SkillUnlockLevel, SkillType.GroundAttack.GetMaxLevel());
        var datas = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetGroundAttackData(level);
        return datas != null ? datas.Length : 0;
    }

    /// <summary>
    /// Hits in the air combo at an air attack level, from the bullet data (which clamps the level).
    /// </summary>
    public static int GetAirAttackMaxHit(int level)
    {
        var datas = SingletonScriptableObject<PlayerBulletConfig>.Instance.GetAirAttackData(level);
        return datas != null ? datas.Length : 0;
    }

    /// <summary>
    /// The level an item of the type is made at: a level below 1 (the -1 of map spawners and
    /// items) takes the current zone's number, and the result is clamped to the type's levels.
    /// Types without levels (gems, ammo) are always level 1.
    /// </summary>
    public static int GetItemLevel(ItemType type, int level)
    {
        int maxLevel;
        switch (type)
        {
            case ItemType.Coin:
                maxLevel = CoinMaxLevel;
                break;
            case ItemType.Hp:
                maxLevel = HpMaxLevel;
                break;
            case ItemType.Mana:
                maxLevel = ManaMaxLevel;
                break;
            default:
                return 1;
        }
        if (level < 1)
        {
            level = GamePrefs.CurrentZone;
        }
        return Mathf.Clamp(level, 1, maxLevel);
    }

    #endregion
}
