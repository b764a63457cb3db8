using System;
using UnityEngine;

/// <summary>
/// A jump arc that rises Height above the start and comes back to the start height Distance
/// further on, travelling at SpeedX. With u = dx / Distance the arc is y = 4 * Height * u * (1 -
/// u), the apex is at u = 0.5 and the curve goes on falling past u = 1. MoveHelper moves along the
/// same curve, so the points given here are where a jumping entity really passes.
/// </summary>
[Serializable]
public class Parabola2
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private float _distance = 1;
    [SerializeField]
    private float _height = 1;
    [SerializeField]
    private float _speedX = 1;

    public Parabola2()
    {
    }

    public Parabola2(float distance, float height, float speedX)
    {
        _distance = distance;
        _height = height;
        _speedX = speedX;
    }

    /// <summary>
    /// Identifies the arc in PathHelper's cache of jump trees.
    /// </summary>
    public int Id { get { return _id; } }

    public float Distance { get { return _distance; } }

    public float Height { get { return _height; } }

    public float SpeedX { get { return _speedX; } }

    public float SpeedY { get { return Utils2.GetParabolaSpeedY(_distance, _height, _speedX); } }

    /// <summary>
    /// The x at which the arc, started at start in direction, comes down through height y. isUp
    /// starts with the full jump from start; otherwise start is the apex and the arc only falls.
    /// A y above the apex gives the apex x.
    /// </summary>
    public float GetX(Vector3 start, HDirection direction, bool isUp, float y)
    {
        float sign = Sign(direction);
        float apexX = start.x;
        float apexY = start.y;
        if (isUp)
        {
            apexX += sign * _distance * 0.5f;
            apexY += _height;
        }

        float drop = apexY - y;
        if (drop <= 0 || _height <= 0)
        {
            return apexX;
        }
        return apexX + sign * _distance * 0.5f * Mathf.Sqrt(drop / _height);
    }

    /// <summary>
    /// Samples the rise from the start (0, 0) to the apex (±Distance / 2, Height) so that two
    /// samples in a row are at most stepX apart in x and stepY in y. The apex is always the last
    /// sample and the start is the first only with includeStart. Returns the number written, at
    /// most the length of the arrays.
    /// </summary>
    public int TraverseUp(HDirection direction, float stepX, float stepY, bool includeStart, float[] xs, float[] ys)
    {
        float sign = Sign(direction);
        float halfDistance = _distance * 0.5f;
        // The rise is steepest at the start, where dy/du is 2 * Height for u going 0..1.
        int count = GetStepCount(halfDistance, 2f * _height, stepX, stepY);
        int written = 0;
        for (int i = includeStart ? 0 : 1; i <= count && written < xs.Length && written < ys.Length; i++)
        {
            float u = (float)i / count;
            float fall = 1f - u;
            xs[written] = sign * halfDistance * u;
            ys[written] = _height * (1f - fall * fall);
            written++;
        }
        return written;
    }

    /// <summary>
    /// Samples a fall from the apex (0, 0) to (offsetX, offsetY) along this arc's shape, with at
    /// most stepX and stepY between samples. The end is always the last sample and the apex is the
    /// first only with includeStart. Returns the number written, at most the length of the arrays.
    /// </summary>
    public int TraverseDown(float offsetX, float offsetY, float stepX, float stepY, bool includeStart, float[] xs,
        float[] ys)
    {
        int written = 0;
        TraverseDown(offsetX, offsetY, stepX, stepY, includeStart, (x, y) =>
        {
            xs[written] = x;
            ys[written] = y;
            written++;
            return written < xs.Length && written < ys.Length;
        });
        return written;
    }

    /// <summary>
    /// The same samples as the array form, handed to visitor in order; returning false from it
    /// stops the walk.
    /// </summary>
    public void TraverseDown(float offsetX, float offsetY, float stepX, float stepY, bool includeStart,
        Func<float, float, bool> visitor)
    {
        // y = offsetY * u^2 is the fall from the apex through the end point; it is steepest at the
        // end, where dy/du is 2 * offsetY.
        int count = GetStepCount(Mathf.Abs(offsetX), 2f * Mathf.Abs(offsetY), stepX, stepY);
        for (int i = includeStart ? 0 : 1; i <= count; i++)
        {
            float u = (float)i / count;
            if (!visitor(offsetX * u, offsetY * u * u))
            {
                return;
            }
        }
    }

    private static float Sign(HDirection direction)
    {
        if (direction == HDirection.Left)
        {
            return -1f;
        }
        return direction == HDirection.Right ? 1f : 0f;
    }

    /// <summary>
    /// Enough equal steps of u over 0..1 that x moves at most stepX and y at most stepY per step,
    /// given the spans and the largest slope of y; at least one.
    /// </summary>
    private static int GetStepCount(float spanX, float maxSlopeY, float stepX, float stepY)
    {
        int count = 1;
        if (stepX > 0)
        {
            count = Mathf.Max(count, Mathf.CeilToInt(spanX / stepX));
        }
        if (stepY > 0)
        {
            count = Mathf.Max(count, Mathf.CeilToInt(maxSlopeY / stepY));
        }
        return count;
    }
}
