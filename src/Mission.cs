/*
 * Tracks one mission's progress toward a target count and converts it to and from a short
 * key-value string. Deserialize and Create build the subclass that matches the MissionAction and
 * give it a typed target. The base Construct clamps the values and subscribes to game events
 * unless the mission is already done. Progress changes go through the Count setter, which
 * broadcasts MissionProgressChanged and calls OnCompleted when the total is reached. Sync merges a
 * local and a cloud copy of the serialized string by keeping the higher count.
 */
using UnityEngine;

public enum MissionLevel { Newbie, Beginner, Normal, Elite, Expert, Master }

public abstract class Mission
{
    /// <summary>
    /// These hold the member counts of each target enum and of MissionLevel, computed once when the
    /// class is first used. LevelCount also sizes the reward array in MissionConfig and caps the
    /// level raise in MissionManager.
    /// </summary>
    public static readonly int DefeatCount = Helper.GetEnumCount<DefeatTarget>();
    public static readonly int CollectionCount = Helper.GetEnumCount<CollectionTarget>();
    public static readonly int SkillCount = Helper.GetEnumCount<SkillTarget>();
    public static readonly int DiscoveryCount = Helper.GetEnumCount<DiscoveryTarget>();
    public static readonly int MiscCount = Helper.GetEnumCount<MiscTarget>();
    public static readonly int LevelCount = Helper.GetEnumCount<MissionLevel>();

    /// <summary>
    /// After Construct, _total is at least 1 and _count stays within 0.._total.
    /// </summary>
    protected int _total;
    protected int _count;
    protected MissionLevel _level;

    protected Mission() { }//factory method

    public abstract MissionAction Action { get; }
    public abstract int TargetId { get; }

    public int Id { get; private set; }
    public int Total { get { return _total; } }

    public int Count
    {
        get { return _count; }
        protected set
        {
            // Values are clamped, so with a total of 5, setting 7 stores 5 and setting -2 stores
            // 0. The broadcast and the completion check run only when the stored value changes, so
            // setting 5 twice completes the mission once.
            int newValue = Mathf.Clamp(value, 0, _total);
            if (_count != newValue)
            {
                _count = newValue;
                Messenger.Broadcast(EventID.MissionProgressChanged, this);
                if (IsCompleted) OnCompleted();
            }
        }
    }

    public MissionLevel Level { get { return _level; } }
    public bool IsCompleted { get { return _count >= _total; } }

    public abstract string GetDescription();

    protected void Construct(int total, int count, MissionLevel level)
    {
        // A total of 0 or less becomes 1, so a mission never starts complete because of a bad
        // total. The count is stored without the setter, so loading saved progress raises no
        // event. Listeners are added only for unfinished missions.
        _total = Mathf.Max(total, 1);
        _count = Mathf.Clamp(count, 0, _total);
        _level = level;
        if (!IsCompleted) AddEventListener();
    }

    /// <summary>
    /// An override needs to keep this base call, because it removes the listeners that Construct
    /// added.
    /// </summary>
    protected virtual void OnCompleted()
    {
        RemoveEventListener();
    }

    public void ForceComplete()
    {
        // This goes through the Count setter, so it broadcasts and completes like normal progress.
        // On a mission that is already complete, nothing happens.
        Count = _total;
    }

    protected virtual void AddEventListener()
    {
    }

    protected virtual void RemoveEventListener()
    {
    }

    /// <summary>
    /// These are gameplay hooks forwarded from MissionManager. The base versions do nothing, and
    /// subclasses override the ones they count.
    /// </summary>
    public virtual void OnPlayerAttack(SkillTarget target)
    {
    }

    public virtual void OnDiscover(DiscoveryTarget target)
    {
    }

    public virtual void OnRateGame()
    {
    }

    public virtual void OnLikeFacebook()
    {
    }

    public virtual void OnGetDailyReward()
    {
    }

    public virtual void OnUpgradeSkill()
    {
    }

    public virtual void OnUseBooster()
    {
    }

    public virtual void OnHitCheckpoint()
    {
    }

    public string Serialize()
    {
        // Keys a to e hold the action, target id, total, count and level as ints, for example
        // [id:12,a:0,b:1,c:10,d:3,e:0]. The d key must stay before e, because Sync reads the count
        // as the text between ",d:" and the next comma.
        return string.Format("[id:{0},a:{1},b:{2},c:{3},d:{4},e:{5}]", Id, (int)Action, TargetId, _total, _count, (int)_level);
    }

    public static Mission Deserialize(string json)
    {
        // Missing keys fall back to defaults: action Defeat, target 0, total 1, count 0, level
        // Newbie. An action outside the five known ones yields null, and the id is set only on a
        // mission that was built.
        var kv = JsonHelper.GetKeyValues(json);
        MissionAction action = (MissionAction)kv.GetInt("a", 0);
        int target = kv.GetInt("b", 0);
        int total = kv.GetInt("c", 1);
        int count = kv.GetInt("d", 0);
        MissionLevel level = (MissionLevel)kv.GetInt("e", 0);

        Mission mission = null;
        if (action == MissionAction.Defeat)
        {
            var data = new DefeatMission();
            data.Construct(target.ToDefeatTarget(), total, count, level);
            mission = data;
        }
        else if (action == MissionAction.Collect)
        {
            var data = new CollectionMission();
            data.Construct(target.ToCollectionTarget(), total, count, level);
            mission = data;
        }
        else if (action == MissionAction.Skill)
        {
            var data = new SkillMission();
            data.Construct(target.ToSkillTarget(), total, count, level);
            mission = data;
        }
        else if (action == MissionAction.Discover)
        {
            var data = new DiscoveryMission();
            data.Construct(target.ToDiscoveryTarget(), total, count, level);
            mission = data;
        }
        else if (action == MissionAction.Misc)
        {
            var data = new MiscMission();
            data.Construct(target.ToMiscTarget(), total, count, level);
            mission = data;
        }

        if (mission != null)
        {
            mission.Id = kv.GetInt("id", 0);
        }
        return mission;
    }

    public static Mission Create(MissionData data)
    {
        var action = data.Action;
        // The configured count becomes the goal, and progress always starts at 0.
        int total = data.Count;
        int count = 0;
        MissionLevel level = data.Level;

        Mission mission = null;
        if (action == MissionAction.Defeat)
        {
            var m = new DefeatMission();
            m.Construct(data.DefeatTarget, total, count, level);
            mission = m;
        }
        else if (action == MissionAction.Collect)
        {
            var m = new CollectionMission();
            m.Construct(data.CollectionTarget, total, count, level);
            mission = m;
        }
        else if (action == MissionAction.Skill)
        {
            var m = new SkillMission();
            m.Construct(data.SkillTarget, total, count, level);
            mission = m;
        }
        else if (action == MissionAction.Discover)
        {
            var m = new DiscoveryMission();
            m.Construct(data.DiscoveryTarget, total, count, level);
            mission = m;
        }
        else if (action == MissionAction.Misc)
        {
            var m = new MiscMission();
            m.Construct(data.MiscTarget, total, count, level);
            mission = m;
        }

        if (mission != null)
        {
            // UnityEngine.Random.Range with int arguments excludes the upper bound, so ids run
            // from 1 to 999. Sync compares these ids to decide whether two saves describe the same
            // mission.
            mission.Id = Random.Range(1, 1000);
        }
        return mission;
    }

    public override string ToString()
    {
        // This builds a readable line such as "Defeat Monkey: 3/10 (42)". Rate and like missions
        // return fixed text without progress.
        MissionAction action = Action;
        int target = TargetId;
        string format = "{0} {1}: {2}/{3} ({4})";
        if (action == MissionAction.Misc)
        {
            var misc = target.ToMiscTarget();
            if (misc == MiscTarget.RateGame) return "Rate us";
            if (misc == MiscTarget.LikeFacebook) return "Like us";
            if (misc == MiscTarget.GetDailyReward) return string.Format(format, "Get", "daily reward", _count, _total, Id);
            if (misc == MiscTarget.UpgradeSkill) return string.Format(format, "Upgrade", "skill", _count, _total, Id);
            if (misc == MiscTarget.UseBooster) return string.Format(format, "Use", "booster", _count, _total, Id);
            if (misc == MiscTarget.HitCheckpoint) return string.Format(format, "Hit", "checkpoint", _count, _total, Id);
            return misc.ToString();
        }

        string act = null;
        if (action == MissionAction.Defeat)
        {
            act = target.ToDefeatTarget().ToString();
        }
        else if (action == MissionAction.Collect)
        {
            act = target.ToCollectionTarget().ToString();
        }
        else if (action == MissionAction.Skill)
        {
            act = target.ToSkillTarget().ToString();
        }
        else if (action == MissionAction.Discover)
        {
            act = target.ToDiscoveryTarget().ToString();
        }
        return string.Format(format, action, act, _count, _total, Id);
    }

    /// <summary>
    /// This returns the save that localLatest picks, with one exception. When both saves have the
    /// same id and different counts, the picked save's count is replaced by the larger one. For
    /// example, local d:3, cloud d:7 and localLatest true give the local string with d:7.
    /// </summary>
    public static string Sync(string localJson, string cloudJson, bool localLatest)
    {
        //check for same id -> merge count
        int localId = JsonHelper.GetInt(localJson, "id", 0);
        int cloudId = JsonHelper.GetInt(cloudJson, "id", 0);
        if (localId == cloudId)
        {
            int localCount = JsonHelper.GetInt(localJson, "d", 0);
            int cloudCount = JsonHelper.GetInt(cloudJson, "d", 0);
            if (localCount != cloudCount)
            {
                string json = localLatest ? localJson : cloudJson;
                int count = Mathf.Max(localCount, cloudCount);
                // Adding 3 skips ",d:", so the prefix ends just before the old digits. The suffix
                // starts at the comma that follows them.
                int index = json.IndexOf(",d:");
                int endIndex = json.IndexOf(",", index + 1);

                return string.Format("{0}{1}{2}",
                                     json.Substring(0, index + 3),
                                     count,
                                     json.Substring(endIndex));
            }
        }
        return localLatest ? localJson : cloudJson;
    }
}
