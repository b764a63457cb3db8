/*
 * Serializable inspector data: each RewardData pairs an array of items with a selection weight,
 * and each RewardItemData pairs a type with an amount.
 */
using System;
using UnityEngine;

namespace Mission2.Chest.Reward {
  [Serializable]
  public class RewardData {
    [SerializeField] private RewardItemData[] _items;
    /// <summary>
    /// New entries default to a weight of 1.
    /// </summary>
    [SerializeField] private int _weight = 1;

    public RewardItemData[] Items { get { return _items; } }
    public int Weight { get { return _weight; } }
  }

  [Serializable]
  public class RewardItemData {
    [SerializeField] private RewardItemType _type;
    [SerializeField] private int _count;

    public RewardItemType Type { get { return _type; } }
    public int Count { get { return _count; } }
  }
}
