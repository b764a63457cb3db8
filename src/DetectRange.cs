using System;
using UnityEngine;

/// <summary>
/// Detection box around an owner, measured from its pivot: Forward reaches the way it faces,
/// Backward behind it, Up above and Down below (a negative Down lifts the bottom above the pivot).
/// </summary>
[Serializable]
public class DetectRange
{
    [SerializeField] private float _forward;
    [SerializeField] private float _backward;
    [SerializeField] private float _up;
    [SerializeField] private float _down;

    public DetectRange()
    {
    }

    public DetectRange(float forward, float backward, float up, float down)
    {
        _forward = forward;
        _backward = backward;
        _up = up;
        _down = down;
    }

    public float Forward { get { return _forward; } }

    public float Backward { get { return _backward; } }

    public float Up { get { return _up; } }

    public float Down { get { return _down; } }

    /// <summary>
    /// Gives the box as x1 &lt;= x2 and y1 &lt;= y2 (left, bottom, right, top), mirrored when the
    /// owner faces left. Example: pivot (10, 0) facing left with (3, 1, 2, 0) gives 7, 0, 11, 2.
    /// </summary>
    public void GetAABB(Transform transform, out float x1, out float y1, out float x2, out float y2)
    {
        var position = transform.position;
        if (transform.LeftDir())
        {
            x1 = position.x - _forward;
            x2 = position.x + _backward;
        }
        else
        {
            x1 = position.x - _backward;
            x2 = position.x + _forward;
        }

        y1 = position.y - _down;
        y2 = position.y + _up;
    }
}
