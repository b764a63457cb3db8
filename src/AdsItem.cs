using System;
using UnityEngine;

/// <summary>
/// Loot of an ads chest: Count items of one type and level, spread by ItemSpread.
/// </summary>
[Serializable]
public class AdsItem
{
    [SerializeField] private ItemType _type = ItemType.Coin;
    [SerializeField] private int _level = 1;
    [SerializeField] private int _count = 1;

    public ItemType Type { get { return _type; } }

    public int Level { get { return _level; } }

    public int Count { get { return _count; } }
}
