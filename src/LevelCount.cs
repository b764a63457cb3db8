using System;
using UnityEngine;

/// <summary>
/// A number of items of one level, e.g. three level-2 coins.
/// </summary>
[Serializable]
public class LevelCount
{
    [SerializeField] private int _level = 1;
    [SerializeField] private int _count;

    public LevelCount()
    {
    }

    public LevelCount(int level, int count)
    {
        _level = level;
        _count = count;
    }

    public int Level { get { return _level; } }

    public int Count { get { return _count; } }
}
