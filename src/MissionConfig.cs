/*
 * Holds the designer-set mission tables and reward settings in one ScriptableObject that
 * MissionManager reads through its shared instance. It covers the start missions handed out in
 * order, the pool drawn at random, one reward entry per MissionLevel, and the chest settings.
 */
using UnityEngine;

public class MissionConfig : SingletonScriptableObject<MissionConfig>
{
    [SerializeField]
    private MissionData[] _startMissions;
    [SerializeField]
    private MissionData[] _missions;

    [Header("Reward")]
    [SerializeField]
    [Tooltip("Key|Coin|Gem to finish")]
    private MissionRewardData[] _rewards = new MissionRewardData[Mission.LevelCount];
    [SerializeField]
    private int _replaceCoin = 100;

    [Header("Chest")]
    [SerializeField]
    [Time("Unlock Time")]
    private float _chestUnlockTime = 86400f;
    [SerializeField]
    [InspectorName("Key")]
    private int _chestKey = 5;

    public MissionData[] StartMissions { get { return _startMissions; } }
    public MissionData[] Missions { get { return _missions; } }

    /// <summary>
    /// Rewards are indexed by the level's ordinal, matching an array sized by Mission.LevelCount.
    /// </summary>
    public MissionRewardData GetReward(MissionLevel level)
    {
        return _rewards.Get((int)level);
    }

    public int ReplaceCoin { get { return _replaceCoin; } }

    public float ChestUnlockTime { get { return _chestUnlockTime; } }
    public int ChestKey { get { return _chestKey; } }
}
