/*
 * Defines the mission enums, the serialized MissionData entries and the static MissionManager that
 * chooses and holds the player's current mission. MissionManager.Init loads the tables from
 * MissionConfig and restores saved state from GamePrefs. After that, the CurrentMission getter
 * creates a mission on demand, first from the start list in order and then from the pool at
 * random. Random picks skip entries already chosen this round, entries above the allowed level,
 * entries equal to the current mission, and locked entries. When no entry is left, the round
 * resets and the allowed level rises. Every change to the current mission is written back to
 * GamePrefs, and gameplay events are forwarded to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public enum MissionAction { Defeat, Collect, Skill, Discover, Misc }

/// <summary>
/// Targets are stored as plain ints in MissionData and in the serialized mission, so reordering
/// members changes what saved data means.
/// </summary>
public enum DefeatTarget { None, Monkey, Puss, Fox, RedBull, Bird, Rhino, Gorilla, Cat, RhinoKnight, Snail, Worm, Egg, Chicken }
public enum CollectionTarget { None, Hp, Star, Gem, Mana, Gun, Coin }
public enum SkillTarget { None, AirAttackDoubleHit, DoubleJumpAttack, HoldThrow, SpecialSkill, Shoot }
public enum DiscoveryTarget { None, SecretArea, SecretItem }
/// <summary>
/// MiscTarget has no None member, so target 0 here is RateGame.
/// </summary>
public enum MiscTarget { RateGame, LikeFacebook, GetDailyReward, UpgradeSkill, UseBooster, HitCheckpoint }

[Serializable]
public class MissionData
{
    [SerializeField]
    private MissionAction _action;
    /// <summary>
    /// _target holds a value of whichever target enum matches _action. The typed properties below
    /// only cast it, so only the one for _action is meaningful.
    /// </summary>
    [SerializeField]
    private int _target;
    [SerializeField]
    private int _count;
    [SerializeField]
    private MissionLevel _level;

    public MissionData(MissionAction action, int target, int count, MissionLevel level)
    {
        _action = action;
        _target = target;
        _count = count;
        _level = level;
    }

    public MissionAction Action
    {
        get { return _action; }
    }

    public DefeatTarget DefeatTarget
    {
        get { return (DefeatTarget)_target; }
    }

    public CollectionTarget CollectionTarget
    {
        get { return (CollectionTarget)_target; }
    }

    public SkillTarget SkillTarget
    {
        get { return (SkillTarget)_target; }
    }

    public DiscoveryTarget DiscoveryTarget
    {
        get { return (DiscoveryTarget)_target; }
    }

    public MiscTarget MiscTarget
    {
        get { return (MiscTarget)_target; }
    }

    public int Count
    {
        get { return _count; }
    }

    public MissionLevel Level
    {
        get { return _level; }
    }

    /// <summary>
    /// A mission is unlocked once the furthest zone and stage reached pass its threshold, or once
    /// the ability it needs is available. Any target not listed, such as a discovery of SecretItem,
    /// falls through to false.
    /// </summary>
    public bool IsUnlocked()
    {
        // Progress is compared as a (zone, stage) pair through IsEqualOrGreaterThan.
        int maxZone = StageDataManager.MaxZone;
        int maxStage = StageDataManager.MaxStage;

        if (_action == MissionAction.Defeat)
        {
            DefeatTarget defeat = DefeatTarget;
            if (defeat == DefeatTarget.None) return true;
            if (defeat == DefeatTarget.Monkey) return true;
            // For example, with furthest progress at zone 3 stage 1, Puss needs (3, 2) and stays
            // locked. At zone 4, any stage unlocks it.
            if (defeat == DefeatTarget.Puss) return IsEqualOrGreaterThan(maxZone, maxStage, 3, 2);
            if (defeat == DefeatTarget.Fox)
            {
                return false;
            }
            if (defeat == DefeatTarget.RedBull)
            {
                return false;
            }
            if (defeat == DefeatTarget.Bird) return IsEqualOrGreaterThan(maxZone, maxStage, 2, 1);
            if (defeat == DefeatTarget.Rhino)   return IsEqualOrGreaterThan(maxZone, maxStage, 1, Configs.MaxStage);
            if (defeat == DefeatTarget.Gorilla) return IsEqualOrGreaterThan(maxZone, maxStage, 2, Configs.MaxStage);
            if (defeat == DefeatTarget.Cat) return IsEqualOrGreaterThan(maxZone, maxStage, 3, Configs.MaxStage);
            if (defeat == DefeatTarget.RhinoKnight) return IsEqualOrGreaterThan(maxZone, maxStage, 4, Configs.MaxStage);
            if (defeat == DefeatTarget.Snail) return IsEqualOrGreaterThan(maxZone, maxStage, 1, 6);
            if (defeat == DefeatTarget.Worm) return IsEqualOrGreaterThan(maxZone, maxStage, 1, 6);
            if (defeat == DefeatTarget.Egg) return IsEqualOrGreaterThan(maxZone, maxStage, 1, 3);
            if (defeat == DefeatTarget.Chicken) return IsEqualOrGreaterThan(maxZone, maxStage, 3, 3);
        }
        else if (_action == MissionAction.Collect)
        {
            CollectionTarget target = CollectionTarget;
            if (target == CollectionTarget.None) return true;
            if (target == CollectionTarget.Hp) return true;
            if (target == CollectionTarget.Star) return true;
            if (target == CollectionTarget.Gem) return true;
            // Mana and Gun goals follow the same GamePrefs flags as the SpecialSkill and Shoot
            // skill goals.
            if (target == CollectionTarget.Mana) return GamePrefs.SpecialSkillAvailable;
            if (target == CollectionTarget.Gun) return GamePrefs.ShootingAvailable;
        }
        else if (_action == MissionAction.Skill)
        {
            SkillTarget target = SkillTarget;
            if (target == SkillTarget.None) return true;
            if (target == SkillTarget.AirAttackDoubleHit)
            {
                return false;
            }
            if (target == SkillTarget.DoubleJumpAttack) return GamePrefs.DoubleJumpAttackAvailable;
            if (target == SkillTarget.HoldThrow) return GamePrefs.HoldThrowAvailable;
            if (target == SkillTarget.SpecialSkill) return GamePrefs.SpecialSkillAvailable;
            if (target == SkillTarget.Shoot) return GamePrefs.ShootingAvailable;
        }
        else if (_action == MissionAction.Discover)
        {
            DiscoveryTarget target = DiscoveryTarget;
            // Secret areas are discovered from stage 1-2 on.
            if (target == DiscoveryTarget.SecretArea) return IsEqualOrGreaterThan(maxZone, maxStage, 1, 2);
            if (target == DiscoveryTarget.SecretItem)
            {
                return false;
            };
        }
        else if (_action == MissionAction.Misc)
        {
            MiscTarget target = MiscTarget;
            if (target == MiscTarget.RateGame) return IsEqualOrGreaterThan(maxZone, maxStage, 1, 3);
            if (target == MiscTarget.LikeFacebook) return IsEqualOrGreaterThan(maxZone, maxStage, 1, 3);
            if (target == MiscTarget.GetDailyReward) return true;
            if (target == MiscTarget.UpgradeSkill) return true;
            if (target == MiscTarget.UseBooster) return true;
            if (target == MiscTarget.HitCheckpoint) return IsEqualOrGreaterThan(maxZone, maxStage, 1, 2);
        }
        return false;
    }

    /// <summary>
    /// This takes ints so MissionManager can pass -1 when there is no current mission. Since -1
    /// matches no defined MissionAction, no entry is rejected in that case.
    /// </summary>
    public bool IsSame(int action, int target)
    {
        return _action == (MissionAction)action && _target == target;
    }

    /// <summary>
    /// The stage matters only when the zones are equal. For a minimum of (2, 1): (2, 1) gives true,
    /// (1, 9) gives false and (3, 0) gives true.
    /// </summary>
    private bool IsEqualOrGreaterThan(int maxZone, int maxStage, int minZone, int minStage)
    {
        if (maxZone == minZone)
        {
            return maxStage >= minStage;
        }
        return (maxZone > minZone);
    }
}

public static class MissionManager
{
    /// <summary>
    /// These are copied from MissionConfig in Init, and every other member assumes Init has run.
    /// </summary>
    private static MissionData[] _startMissions;
    private static MissionData[] _missions;
    /// <summary>
    /// A permutation of pool indices, reshuffled on every random pick.
    /// </summary>
    private static int[] _randomIndices;
    /// <summary>
    /// The position in _startMissions of the next start mission, or -1 once the start list is used
    /// up.
    /// </summary>
    private static int _startNextIndex;
    /// <summary>
    /// Pool indices already handed out in the current round. They are saved to GamePrefs so a
    /// restart does not repeat them.
    /// </summary>
    private static List<int> _selectedIndices = new List<int>();
    private static Mission _currentMission;
    /// <summary>
    /// The action and target of the current mission, or -1 when there is none. IsValid uses them to
    /// avoid offering the same goal twice in a row.
    /// </summary>
    private static int _lastAction = -1;
    private static int _lastTarget = -1;

    public static Mission CurrentMission
    {
        get
        {
            // The mission is created lazily and saved at once, so the next Init restores it
            // instead of drawing a new one. This returns null while missions are locked or if
            // nothing could be built.
            if (_currentMission == null && MissionUnlocked)
            {
                var data = GetNextMission();
                    if (data != null)
                    {
                        CurrentMission = Mission.Create(data);
                        GamePrefs.MissionJson = _currentMission.Serialize();
                    }
            }
            return _currentMission;
        }
        private set
        {
            // Assignments go through this setter so the last action and target stay in step with
            // the current mission.
            _currentMission = value;
            if (_currentMission != null)
            {
                _lastAction = (int)_currentMission.Action;
                _lastTarget = _currentMission.TargetId;
            }
            else
            {
                _lastAction = -1;
                _lastTarget = -1;
            }
        }
    }

    /// <summary>
    /// MissionConfig must be loaded first, and this must run before CurrentMission or
    /// ReplaceMission is used.
    /// </summary>
    public static void Init()
    {
        _startMissions = SingletonScriptableObject<MissionConfig>.Instance.StartMissions;
        _missions = SingletonScriptableObject<MissionConfig>.Instance.Missions;
        _randomIndices = Cydavia.Common.Utils.CreateIndices(_missions.Length);

        var saved = GamePrefs.MissionSelectedIndices;
        // A saved selection means random picks have begun, so the start list is skipped. A saved
        // start index past the end also marks the list as finished; for example, 3 start missions
        // and a saved index of 3 give -1.
        if (string.IsNullOrEmpty(saved))
        {
            _startNextIndex = GamePrefs.MissionStartNextIndex;
            if (_startNextIndex >= _startMissions.Length) _startNextIndex = -1;
        }
        else
        {
            _startNextIndex = -1;
        }
        JsonHelper.Deserialize(saved, _selectedIndices);

        var missionJson = GamePrefs.MissionJson;
        if (!string.IsNullOrEmpty(missionJson))
        {
            // This restores the saved mission with its id and progress. If the saved action is
            // unknown, the result is null, and the getter draws a new mission on first read.
            CurrentMission = Mission.Deserialize(missionJson);
        }
        Messenger.AddListener<Mission>(EventID.MissionProgressChanged, OnMissionProgressChanged, true);
    }

    private static bool MissionUnlocked
    {
        // Missions are offered only when GamePrefs.GetStar(1, 2) returns 0 or more.
        get { return GamePrefs.GetStar(1, 2) >= 0; }
    }

    private static void OnMissionProgressChanged(Mission mission)
    {
        // Only the current mission is saved; progress of any other mission object is ignored.
        if (mission == _currentMission)
        {
            GamePrefs.MissionJson = _currentMission.Serialize();
        }
    }

    private static MissionData GetNextMission()
    {
        // Start missions are given in configured order, and the index is saved after the increment
        // so a restart resumes with the next one. For example, with 3 start missions and index 2,
        // entry 2 is returned, 3 is saved and the index becomes -1.
        if (_startNextIndex >= 0 && _startNextIndex <= _startMissions.Length - 1)
        {
            var mission = _startMissions[_startNextIndex++];
            GamePrefs.MissionStartNextIndex = _startNextIndex;
            if (_startNextIndex == _startMissions.Length) _startNextIndex = -1;
            return mission;
        }
        else
        {
            _startNextIndex = -1;
        }
        return GetRandomMission();
    }

    private static MissionData GetRandomMission()
    {
        while (true)
        {
            // Levels up to maxLevel - 1 are allowed, so maxLevel 2 allows Newbie and Beginner.
            // When no pool entry qualifies, maxLevel rises, at most to LevelCount, which allows
            // every level. The round's selection is then cleared and the search runs again.
            int maxLevel = GamePrefs.MissionMaxLevel;
            int index = GetRandomMissionIndex(maxLevel);
            if (index >= 0)
            {
                // The chosen index is saved right away, so it is not picked again this round, even
                // after a restart.
                _selectedIndices.Add(index);
                GamePrefs.MissionSelectedIndices = JsonHelper.Serialize(_selectedIndices);
                return _missions[index];
            }
            else
            {
                if (maxLevel < Mission.LevelCount) GamePrefs.MissionMaxLevel++;
                _selectedIndices.Clear();
                GamePrefs.MissionSelectedIndices = string.Empty;
            }
        }
    }

    private static int GetRandomMissionIndex(int maxLevel)
    {
        // Shuffling first makes the first qualifying index a random choice among the eligible
        // entries.
        _randomIndices.Shuffle();
        for (int i = 0, count = _randomIndices.Length; i < count; ++i)
        {
            int index = _randomIndices[i];
            if (_selectedIndices.Contains(index)) continue;
            var mission = _missions[index];
            // Level ordinals start at 0, hence the +1 when comparing against maxLevel.
            if (((int)mission.Level + 1) > maxLevel) continue;
            if (IsValid(mission)) return index;
        }
        return -1;
    }

    private static bool IsValid(MissionData mission)
    {
        // This keeps the next or replacement mission from repeating the current action and target.
        if (mission.IsSame(_lastAction, _lastTarget))
        {
            return false;
        }
        if (!mission.IsUnlocked())
        {
            return false;
        }
        if (mission.Action == MissionAction.Misc)
        {
            var target = mission.MiscTarget;
            // Rate and like goals are offered only until the player has done them.
            if (target == MiscTarget.RateGame) return !GamePrefs.RatedGame;
            if (target == MiscTarget.LikeFacebook) return !GamePrefs.LikedFacebook;
        }
        return true;
    }

    /// <summary>
    /// This draws the next mission, makes it current and saves it, dropping the old mission from
    /// the manager. It returns false when nothing could be created.
    /// </summary>
    public static bool ReplaceMission()
    {
        var data = GetNextMission();
        if (data != null)
        {
            var mission = Mission.Create(data);
            if (mission != null)
            {
                CurrentMission = mission;
                GamePrefs.MissionJson = mission.Serialize();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// These forwarders read the field rather than CurrentMission, so an event never creates a
    /// mission. With no current mission, the event is ignored.
    /// </summary>
    public static void OnPlayerAttack(SkillTarget target)
    {
        if (_currentMission != null) _currentMission.OnPlayerAttack(target);
    }

    public static void OnDiscover(DiscoveryTarget target)
    {
        if (_currentMission != null) _currentMission.OnDiscover(target);
    }

    public static void OnRateGame()
    {
        if (_currentMission != null) _currentMission.OnRateGame();
    }

    public static void OnLikeFacebook()
    {
        if (_currentMission != null) _currentMission.OnLikeFacebook();
    }

    public static void OnGetDailyReward()
    {
        if (_currentMission != null) _currentMission.OnGetDailyReward();
    }

    public static void OnUpgradeSkill()
    {
        if (_currentMission != null) _currentMission.OnUpgradeSkill();
    }

    public static void OnUseBooster()
    {
        if (_currentMission != null) _currentMission.OnUseBooster();
    }

    public static void OnHitCheckpoint()
    {
        if (_currentMission != null) _currentMission.OnHitCheckpoint();
    }
}
