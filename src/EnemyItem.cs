/*
 * Serializable drop entry holding item type, level and count, all set from serialized data and
 * only read in code. The shared Default has type None, level 1 and count 1. Enemy.Item stores None
 * items as null and falls back to its default item.
 */
using UnityEngine;
using System;

[Serializable]
public class EnemyItem
{
    [SerializeField]
    private ItemType _type = ItemType.None;
    [SerializeField]
    private Int32 _level = 1;
    [SerializeField]
    private Int32 _count = 1;

    public readonly static EnemyItem Default = new EnemyItem();

    public EnemyItem()
    {
        _type = ItemType.None;
        _level = 1;
        _count = 1;
    }

    public ItemType Type
    {
        get
        {
            return _type;
        }
    }

    public Int32 Level
    {
        get
        {
            return _level;
        }
    }

    public Int32 Count
    {
        get
        {
            return _count;
        }
    }

    public override String ToString()
    {
        return string.Format("{0} Lv{1}: {2}", _type, _level, _count);
    }
}
