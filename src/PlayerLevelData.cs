using System;
using UnityEngine;

/// <summary>
/// Stats of the base player at one level, the stars (Exp) needed to reach it from the level
/// before, and the coins paid on reaching it.
/// </summary>
[Serializable]
public class PlayerLevelData
{
    [SerializeField] private int _hp = 36;
    [SerializeField] private int _mana = 42;
    [SerializeField] private int _damage = 36;
    [SerializeField] private int _weight = 10;
    [SerializeField] private int _exp;
    [SerializeField] private int _bonusCoin;

    public int Hp { get { return _hp; } }

    public int Mana { get { return _mana; } }

    public int Damage { get { return _damage; } }

    public int Weight { get { return _weight; } }

    public int Exp { get { return _exp; } }

    public int BonusCoin { get { return _bonusCoin; } }
}
