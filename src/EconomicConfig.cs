using UnityEngine;

/// <summary>
/// Prices that grow with each death, and the free gem pool.
/// </summary>
public class EconomicConfig : SingletonScriptableObject<EconomicConfig>
{
    [Header("Free Gem")]
    [SerializeField, Tooltip("Gem drops available before the pool must refill")]
    private int _freeGemMax = 5;
    [SerializeField, Tooltip("Seconds to refill one free gem")]
    private float _freeGemSpawnTime = 3600f;

    [Header("Continue From Checkpoint (coins)")]
    [SerializeField] private int _checkpointCost = 100;
    [SerializeField] private int _checkpointCostStep = 100;

    [Header("Revive (gems)")]
    [SerializeField] private int _reviveCost = 5;
    [SerializeField] private int _reviveCostStep = 5;

    public int FreeGemMax { get { return _freeGemMax; } }

    public float FreeGemSpawnTime { get { return _freeGemSpawnTime; } }

    /// <summary>
    /// Coins to continue a checkpoint after dieTime paid deaths: the first costs the base price
    /// and each later one a step more, e.g. 100, 200, 300. Counts below 1 price as the first.
    /// </summary>
    public int GetCheckpointCost(int dieTime)
    {
        return _checkpointCost + _checkpointCostStep * (Mathf.Max(dieTime, 1) - 1);
    }

    /// <summary>
    /// Gems for the dieCount-th paid revive of a run, rising by a step each time, e.g. 5, 10, 15.
    /// Counts below 1 price as the first.
    /// </summary>
    public int GetReviveCost(int dieCount)
    {
        return _reviveCost + _reviveCostStep * (Mathf.Max(dieCount, 1) - 1);
    }
}
