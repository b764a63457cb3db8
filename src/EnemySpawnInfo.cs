/*
 * Serializable, read-only record of one enemy group to spawn: how many, which type, what level and
 * which difficulty, set in the Inspector and only read back through its properties.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemySpawnInfo
{
    [SerializeField] private int _amount;
    [SerializeField] private EnemyType _type;
    [SerializeField] private int _level;
    [SerializeField] private DifficultType _difficult;

    public int Amount
    {
        get { return _amount; }
    }

    public DifficultType Difficult
    {
        get { return _difficult; }
    }

    public int Level
    {
        get { return _level; }
    }

    public EnemyType Type
    {
        get { return _type; }
    }
}
