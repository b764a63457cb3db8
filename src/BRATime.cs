using System;
using UnityEngine;

/// <summary>
/// Timeline of one attack, in seconds from its start: Bullet when the hit spawns, Ready when the
/// next input is taken, Attack when the attack ends.
/// </summary>
[Serializable]
public class BRATime
{
    [SerializeField] private float _bullet;
    [SerializeField] private float _ready;
    [SerializeField] private float _attack;

    public BRATime()
    {
    }

    public BRATime(float bullet, float ready, float attack)
    {
        _bullet = bullet;
        _ready = ready;
        _attack = attack;
    }

    public float Bullet { get { return _bullet; } }

    public float Ready { get { return _ready; } }

    public float Attack { get { return _attack; } }

    public override string ToString()
    {
        return string.Format("[Bullet:{0} Ready:{1} Attack:{2}]", _bullet, _ready, _attack);
    }
}
