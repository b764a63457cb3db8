using System;
using UnityEngine;

/// <summary>
/// Grab box in front of the player (OffsetX from the collider side, OffsetY from the feet, Width by
/// Height) and its timings in seconds.
/// </summary>
[Serializable]
public class GrabData
{
    [SerializeField] private float _offsetX;
    [SerializeField] private float _offsetY = 0.2f;
    [SerializeField] private float _width = 0.6f;
    [SerializeField] private float _height = 1.5f;
    [SerializeField, Tooltip("How long the grab button must be held")]
    private float _grabTime = 0.3f;
    [SerializeField, Tooltip("Time after grabbing before the enemy can be hit")]
    private float _hitTime = 0.2f;
    [SerializeField, Tooltip("Wait before another grab")]
    private float _reGrabTime = 0.5f;

    public float OffsetX { get { return _offsetX; } }

    public float OffsetY { get { return _offsetY; } }

    public float Width { get { return _width; } }

    public float Height { get { return _height; } }

    public float GrabTime { get { return _grabTime; } }

    public float HitTime { get { return _hitTime; } }

    public float ReGrabTime { get { return _reGrabTime; } }
}
