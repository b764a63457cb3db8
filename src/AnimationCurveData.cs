using System;
using UnityEngine;

/// <summary>
/// A move of Target units done in Duration seconds, e.g. (2.7, 1) moves 2.7 units in one second.
/// </summary>
[Serializable]
public class AnimationCurveData
{
    [SerializeField] private float _target;
    [SerializeField] private float _duration = 1f;

    public AnimationCurveData()
    {
    }

    public AnimationCurveData(float target, float duration)
    {
        _target = target;
        _duration = duration;
    }

    public float Target { get { return _target; } }

    public float Duration { get { return _duration; } }
}
