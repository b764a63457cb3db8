using System;
using UnityEngine;

/// <summary>
/// Timing of one ground attack hit, in seconds from the start of the hit.
/// </summary>
[Serializable]
public class AttackData
{
    [SerializeField] private float _bulletTime = 0.1f;
    [SerializeField] private float _readyTime = 0.2f;
    [SerializeField] private float _attackTime = 0.4f;

    public float BulletTime { get { return _bulletTime; } }

    public float ReadyTime { get { return _readyTime; } }

    public float AttackTime { get { return _attackTime; } }
}
