using System;
using UnityEngine;

/// <summary>
/// Serialized part of the hold throw: the arc the thrown enemy flies (Parabola, capped at Top
/// above the start) and the throw timeline in seconds. Damage and effects are set at run time on
/// a ThrowDataAdapter.
/// </summary>
[Serializable]
public class ThrowData
{
    [SerializeField] private Parabola2 _parabola = new Parabola2(4f, 1.5f, 8f);
    [SerializeField] private float _top;
    [SerializeField] private float _bulletTime = 0.1f;
    [SerializeField] private float _readyTime = 0.4f;
    [SerializeField] private float _throwTime = 0.6f;

    public Parabola2 Parabola { get { return _parabola; } }

    public float Top { get { return _top; } }

    public float BulletTime { get { return _bulletTime; } }

    public float ReadyTime { get { return _readyTime; } }

    public float ThrowTime { get { return _throwTime; } }
}
