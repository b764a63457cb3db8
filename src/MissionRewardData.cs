using System;
using UnityEngine;

/// <summary>
/// Reward of a mission of one level, and the gems that finish it at once.
/// </summary>
[Serializable]
public class MissionRewardData
{
    [SerializeField] private int _key = 1;
    [SerializeField] private int _coin;
    [SerializeField] private int _gemToFinish;

    public int Key { get { return _key; } }

    public int Coin { get { return _coin; } }

    public int GemToFinish { get { return _gemToFinish; } }
}
