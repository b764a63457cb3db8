using System;
using UnityEngine;

/// <summary>
/// Diagonal move: Angle in degrees from the horizontal, start Speed, and Acc added to the speed.
/// </summary>
[Serializable]
public class MoveData
{
    [SerializeField] private float _angle;
    [SerializeField] private float _speed;
    [SerializeField] private float _acc;

    public MoveData()
    {
    }

    public MoveData(float angle, float speed, float acc)
    {
        _angle = angle;
        _speed = speed;
        _acc = acc;
    }

    public float Angle { get { return _angle; } }

    public float Speed { get { return _speed; } }

    public float Acc { get { return _acc; } }
}
