using UnityEngine;

/// <summary>
/// Stage and zone progress and the one saved checkpoint. Progress is the star entry of each stage
/// in the saved data (GamePrefs.GetStar/SetStar): -1 while the stage is locked, else the StarFlag
/// bits earned there (0 = unlocked, no star yet). Zones 1 to 4 have Configs.ZoneStages[zone - 1]
/// stages each.
/// </summary>
public static class StageDataManager
{
    /// <summary>
    /// The saved data holds four zones (GameData's star storage).
    /// </summary>
    private const int ZoneCount = 4;

    private static CheckpointData _checkpoint;
    private static string _checkpointJson;

    /// <summary>
    /// A stage's progress.
    /// </summary>
    public class StageData
    {
        public StageData(int zone, int stage, int star)
        {
            Zone = zone;
            Stage = stage;
            IsUnlocked = star >= 0;
            Star = Mathf.Max(star, 0);
        }

        public int Zone { get; private set; }

        public int Stage { get; private set; }

        public bool IsUnlocked { get; private set; }

        /// <summary>
        /// StarFlag bits earned (0 when locked).
        /// </summary>
        public int Star { get; private set; }

        public int StarCount
        {
            get
            {
                int count = 0;
                for (int bits = Star; bits != 0; bits >>= 1)
                    count += bits & 1;
                return count;
            }
        }
    }

    /// <summary>
    /// The first stage is always open; the saved checkpoint is read.
    /// </summary>
    public static void Init()
    {
        if (GamePrefs.GetStar(1, 1) < 0)
            GamePrefs.SetStar(1, 1, 0);

        _checkpoint = null;
        _checkpointJson = null;
        GetCheckpoint();
    }

    /// <summary>
    /// The zone of the furthest unlocked stage.
    /// </summary>
    public static int MaxZone
    {
        get
        {
            int zone;
            int stage;
            GetFurthestStage(out zone, out stage);
            return zone;
        }
    }

    /// <summary>
    /// The furthest unlocked stage, within MaxZone.
    /// </summary>
    public static int MaxStage
    {
        get
        {
            int zone;
            int stage;
            GetFurthestStage(out zone, out stage);
            return stage;
        }
    }

    /// <summary>
    /// A stage that does not exist reads as locked with no star.
    /// </summary>
    public static StageData GetStageData(int zone, int stage)
    {
        return new StageData(zone, stage, GetStar(zone, stage));
    }

    #region Checkpoint

    /// <summary>
    /// The saved checkpoint, never null: Zone and Stage are -1 when there is none. The same object
    /// is returned until the saved checkpoint changes, so changes to it are kept by SaveCheckpoint.
    /// </summary>
    public static CheckpointData GetCheckpoint()
    {
        string json = GamePrefs.CheckpoinJson ?? string.Empty;
        if (_checkpoint == null || json != _checkpointJson)
        {
            _checkpoint = CheckpointData.Deserialize(json);
            _checkpointJson = json;
        }
        return _checkpoint;
    }

    /// <summary>
    /// The saved checkpoint when it belongs to this stage, else null.
    /// </summary>
    public static CheckpointData GetCurrentCheckpoint(int zone, int stage)
    {
        CheckpointData checkpoint = GetCheckpoint();
        if (checkpoint.Stage < 0 || checkpoint.Zone != zone || checkpoint.Stage != stage)
            return null;

        return checkpoint;
    }

    /// <summary>
    /// The saved checkpoint when it belongs to the stage being played (GamePrefs.CurrentZone and
    /// CurrentStage), else null.
    /// </summary>
    public static CheckpointData GetCurrentCheckpoint()
    {
        return GetCurrentCheckpoint(GamePrefs.CurrentZone, GamePrefs.CurrentStage);
    }

    /// <summary>
    /// Replaces the saved checkpoint with a new one (nothing paid, no deaths yet) and saves it.
    /// </summary>
    public static void SetCheckpoint(int zone, int stage, int checkpointIndex, int checkpointStar, int hp, int totalHp,
        int mana, int totalMana, int ammo, int totalAmmo, bool boosterDamage, int shieldCount, int extraManaCount,
        PlayerType playerType)
    {
        _checkpoint = new CheckpointData(zone, stage, checkpointIndex, checkpointStar, hp, totalHp, mana, totalMana,
            ammo, totalAmmo, boosterDamage, shieldCount, extraManaCount, playerType);
        SaveCheckpoint();
    }

    public static void SaveCheckpoint()
    {
        CheckpointData checkpoint = GetCheckpoint();
        string json = checkpoint.Stage < 0 ? string.Empty : checkpoint.Serialize();
        GamePrefs.CheckpoinJson = json;
        _checkpointJson = json;
    }

    /// <summary>
    /// Deletes the saved checkpoint, whichever stage it belongs to.
    /// </summary>
    public static void ResetCheckpoint()
    {
        _checkpoint = new CheckpointData();
        SaveCheckpoint();
    }

    /// <summary>
    /// Deletes the saved checkpoint when it belongs to this stage.
    /// </summary>
    public static void ResetCheckpoint(int zone, int stage)
    {
        if (GetCurrentCheckpoint(zone, stage) != null)
            ResetCheckpoint();
    }

    #endregion Checkpoint

    #region Progress

    /// <summary>
    /// Adds the stars to those already earned on the stage (and so unlocks it).
    /// </summary>
    public static void SetStar(int zone, int stage, StarFlag starFlag)
    {
        if (!IsStageExist(zone, stage))
            return;

        int star = Mathf.Max(GamePrefs.GetStar(zone, stage), 0) | (int)starFlag;
        GamePrefs.SetStar(zone, stage, star);
    }

    /// <summary>
    /// Unlocks the stage after the one being played (GamePrefs.CurrentZone and CurrentStage), the
    /// first stage of the next zone after a zone's last stage. A stage unlocked here is recorded as
    /// the new unlock (GamePrefs.SetNewUnlockStage) for the stage selection to show.
    /// </summary>
    public static void UnlockNextStage()
    {
        int zone = GamePrefs.CurrentZone;
        int stage = GamePrefs.CurrentStage;
        NextStage(ref zone, ref stage);

        if (UnlockStage(zone, stage))
            GamePrefs.SetNewUnlockStage(zone, stage);
    }

    /// <summary>
    /// Unlocks every stage from the first one up to this one.
    /// </summary>
    public static void UnlockToStage(int zone, int stage)
    {
        for (int z = 1; z <= ZoneCount && z <= zone; z++)
        {
            int last = z < zone ? GetStageCount(z) : Mathf.Min(stage, GetStageCount(z));
            for (int s = 1; s <= last; s++)
                UnlockStage(z, s);
        }
    }

    /// <summary>
    /// Unlocks the first stage of the zone.
    /// </summary>
    public static void UnlockZone(int zone)
    {
        UnlockStage(zone, 1);
    }

    /// <summary>
    /// The stage after this one: the next in the zone, or the first of the next zone after the
    /// zone's last stage (which may be a zone that does not exist).
    /// </summary>
    public static void NextStage(ref int zone, ref int stage)
    {
        stage++;
        if (stage > GetStageCount(zone))
        {
            zone++;
            stage = 1;
        }
    }

    #endregion Progress

    #region Queries

    public static bool IsZoneExist(int zone)
    {
        return zone >= 1 && zone <= ZoneCount && GetStageCount(zone) > 0;
    }

    public static bool IsZoneUnlocked(int zone)
    {
        return IsZoneExist(zone) && GetStar(zone, 1) >= 0;
    }

    public static int NumZoneUnlocked()
    {
        int count = 0;
        for (int zone = 1; zone <= ZoneCount; zone++)
        {
            if (IsZoneUnlocked(zone))
                count++;
        }
        return count;
    }

    public static int NumStageUnlocked(int zone)
    {
        if (!IsZoneExist(zone))
            return 0;

        int count = 0;
        int stageCount = GetStageCount(zone);
        for (int stage = 1; stage <= stageCount; stage++)
        {
            if (GetStar(zone, stage) >= 0)
                count++;
        }
        return count;
    }

    public static int TotalStageUnlocked()
    {
        int count = 0;
        for (int zone = 1; zone <= ZoneCount; zone++)
            count += NumStageUnlocked(zone);
        return count;
    }

    #endregion Queries

    private static int GetStageCount(int zone)
    {
        if (zone < 1 || zone > ZoneCount || zone > Configs.ZoneStages.Length)
            return 0;

        return Mathf.Min(Configs.ZoneStages[zone - 1], Configs.MaxStage);
    }

    private static bool IsStageExist(int zone, int stage)
    {
        return stage >= 1 && stage <= GetStageCount(zone);
    }

    /// <summary>
    /// The saved star entry; -1 (locked) for a stage that does not exist.
    /// </summary>
    private static int GetStar(int zone, int stage)
    {
        return IsStageExist(zone, stage) ? GamePrefs.GetStar(zone, stage) : -1;
    }

    /// <summary>
    /// True when the stage exists and was locked.
    /// </summary>
    private static bool UnlockStage(int zone, int stage)
    {
        if (GetStar(zone, stage) >= 0 || !IsStageExist(zone, stage))
            return false;

        GamePrefs.SetStar(zone, stage, 0);
        return true;
    }

    /// <summary>
    /// The last unlocked stage in play order; zone 1, stage 1 when none is.
    /// </summary>
    private static void GetFurthestStage(out int zone, out int stage)
    {
        zone = 1;
        stage = 1;
        for (int z = 1; z <= ZoneCount; z++)
        {
            int stageCount = GetStageCount(z);
            for (int s = 1; s <= stageCount; s++)
            {
                if (GetStar(z, s) >= 0)
                {
                    zone = z;
                    stage = s;
                }
            }
        }
    }
}
