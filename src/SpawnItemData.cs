/*
 * Serializable spawn entry holding an item type, level and count, defaulting to one level-1 coin.
 * ToString gives a short readable summary.
 */
using System;
using UnityEngine;

[Serializable]
public class SpawnItemData
{
    [SerializeField]
    private ItemType _type;
    [SerializeField]
    private int _level;
    [SerializeField]
    private int _count;

    public SpawnItemData()
    {
        _type = ItemType.Coin;
        _level = 1;
        _count = 1;
    }

    public SpawnItemData(ItemType type, int level, int count)
    {
        _type = type;
        _level = level;
        _count = count;
    }

    public ItemType Type { get { return _type; } }
    public int Level { get { return _level; } }
    public int Count { get { return _count; } }

    public override string ToString()
    {
        // A None type, or a level or count below 1, prints "None". Otherwise count 3 at level 2
        // prints "3 ", the type name and "Lv2", and types without levels drop the level.
        if (_type == ItemType.None || _level < 1 || _count < 1)
            return "None";

        if (_type.HasLevel())
            return string.Format("{0} {1}Lv{2}", _count, _type, _level);
        else
            return string.Format("{0} {1}", _count, _type);
    }
}
