using System;
using UnityEngine;

/// <summary>
/// A jump given by its height and its horizontal and vertical speeds, as MoveHelper.JumpUp takes
/// them; see Parabola2 for the arc these make.
/// </summary>
[Serializable]
public class Parabola
{
    [SerializeField]
    private float _height = 1;
    [SerializeField]
    private float _speedX = 1;
    [SerializeField]
    private float _speedY = 1;

    public float Height { get { return _height; } }

    public float SpeedX { get { return _speedX; } }

    public float SpeedY { get { return _speedY; } }
}
