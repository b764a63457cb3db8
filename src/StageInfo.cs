using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What a stage holds (checkpoints, secrets, enemies and items), shown in the stage menu. Every
/// stage's entry is read from the data asset Resources/Data/StageInfo.json (StageInfoAsset). A
/// count of -1, or a type not listed, means the stage has no data for it.
/// </summary>
[Serializable]
public class StageInfo
{
    private const string AssetPath = "Data/StageInfo";

    private static readonly Dictionary<int, StageInfo> _stageInfos = new Dictionary<int, StageInfo>();

    [SerializeField] private int _zone;
    [SerializeField] private int _stage;
    [SerializeField] private int _checkpointCount = -1;
    [SerializeField] private int _secretAreaCount = -1;
    [SerializeField] private int _secretItemCount = -1;
    [SerializeField] private EnemyCount[] _enemies = new EnemyCount[0];
    [SerializeField] private ItemCount[] _items = new ItemCount[0];

    [Serializable]
    public class EnemyCount
    {
        public EnemyType Type;
        public int Count;
    }

    [Serializable]
    public class ItemCount
    {
        public ItemType Type;
        public int Count;
    }

    public int CheckpointCount
    {
        get { return _checkpointCount; }
    }

    public int SecretAreaCount
    {
        get { return _secretAreaCount; }
    }

    public int SecretItemCount
    {
        get { return _secretItemCount; }
    }

    /// <summary>
    /// -1 when the stage's data does not list that enemy.
    /// </summary>
    public int GetEnemyCount(EnemyType type)
    {
        if (_enemies != null)
        {
            foreach (EnemyCount enemy in _enemies)
            {
                if (enemy != null && enemy.Type == type)
                    return enemy.Count;
            }
        }
        return -1;
    }

    /// <summary>
    /// -1 when the stage's data does not list that item.
    /// </summary>
    public int GetItemCount(ItemType type)
    {
        if (_items != null)
        {
            foreach (ItemCount item in _items)
            {
                if (item != null && item.Type == type)
                    return item.Count;
            }
        }
        return -1;
    }

    /// <summary>
    /// Null when the stage has no entry (or LoadAll has not run).
    /// </summary>
    public static StageInfo Get(int zone, int stage)
    {
        StageInfo stageInfo;
        return _stageInfos.TryGetValue(GetId(zone, stage), out stageInfo) ? stageInfo : null;
    }

    /// <summary>
    /// Reads every stage's entry from the data asset, replacing what was read before.
    /// </summary>
    public static void LoadAll()
    {
        _stageInfos.Clear();

        StageInfoAsset asset = Resources.Load<StageInfoAsset>(AssetPath);
        if (asset == null || asset.Stages == null)
        {
            Debug.LogWarning("Stage info asset not found: " + AssetPath);
            return;
        }

        foreach (StageInfo stageInfo in asset.Stages)
        {
            if (stageInfo != null)
                _stageInfos[GetId(stageInfo._zone, stageInfo._stage)] = stageInfo;
        }
    }

    private static int GetId(int zone, int stage)
    {
        return zone * 1000 + stage;
    }
}
