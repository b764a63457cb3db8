/*
 * Controllers supply the sequence of target points a Shaker moves through, and returning false
 * ends that sequence. Null ends at once, the circular controller produces random points forever,
 * and the elastic one produces two points and then stops.
 */
using UnityEngine;

public class ShakeController
{
    /// <summary>
    /// Shared default whose sequence is empty, so a Shaker using it goes straight back to the
    /// center.
    /// </summary>
    public static readonly ShakeController Null = new ShakeController();

    public virtual bool GetNextPosition(ref float x, ref float y)
    {
        return false;
    }
}

public class CircularShakeController : ShakeController
{
    private float _radius;
    private float _currentAngle;

    public void Construct(float radius)
    {
        _radius = radius;
        // A negative angle marks that no point has been produced yet.
        _currentAngle = -1f;
    }

    public override bool GetNextPosition(ref float x, ref float y)
    {
        if (_currentAngle < 0f)
        {
            _currentAngle = Random.value * 360f;
        }
        else
        {
            // Each new angle lies 90 to 270 degrees past the last, so every point falls on the far
            // half of the circle from the previous one. One subtraction of 360 is enough to wrap,
            // since the result is below 630.
            _currentAngle = Random.Range(_currentAngle + 90f, _currentAngle + 270f);
        }

        if (_currentAngle >= 360f)
        {
            _currentAngle -= 360f;
        }

        var currentRadian = _currentAngle * Mathf.Deg2Rad;
        // The distance is uniform between 0 and the radius, so points can land anywhere inside the
        // circle, including near its center.
        var length = Random.value * _radius;

        x = Mathf.Cos(currentRadian) * length;
        y = Mathf.Sin(currentRadian) * length;

        // Never reports the end, so a circular shake stops only when the Shaker's duration runs
        // out or Stop is called.
        return true;
    }
}

public class ElasticShakeController : ShakeController
{
    private float _cos;
    private float _sin;
    private float _length;
    private int _count;

    public void Construct(Vector3 dir, float length)
    {
        dir.GetCosSin(out _cos, out _sin);
        _length = length;
        _count = 0;
    }

    /// <summary>
    /// Gives the full length along the direction, then one fifth of it on the opposite side, then
    /// false. For example, length 1 to the right gives (1, 0) and then (-0.2, 0).
    /// </summary>
    public override bool GetNextPosition(ref float x, ref float y)
    {
        if (_count > 1)
        {
            return false;
        }

        if (_count == 0)
        {
            x = _cos * _length;
            y = _sin * _length;
        }
        else if (_count == 1)
        {
            var delta = _length * 0.2f;
            x = -_cos * delta;
            y = -_sin * delta;
        }

        _count++;

        return true;
    }
}
