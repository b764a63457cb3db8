using System;
using UnityEngine;

/// <summary>
/// Goes from a start value to an end value in a straight line over a duration; T is float,
/// Vector2, Vector3 or Color.
/// </summary>
public class LerpHelper<T>
{
    private static readonly Func<T, T, float, T> Lerp = CreateLerp();

    private T _start;
    private T _end;
    private float _duration;
    private float _time;

    public void Construct(T start, T end, float duration)
    {
        _start = start;
        _end = end;
        _duration = duration;
        _time = 0;
    }

    /// <summary>
    /// Advances by deltaTime and returns the value reached; it stays at the end value after the
    /// duration.
    /// </summary>
    public T Update(float deltaTime)
    {
        _time = Mathf.Min(_time + deltaTime, Mathf.Max(_duration, 0f));
        return Lerp(_start, _end, _duration > 0 ? _time / _duration : 1f);
    }

    public bool IsFinished()
    {
        return _time >= _duration;
    }

    private static Func<T, T, float, T> CreateLerp()
    {
        Type type = typeof(T);
        object lerp;
        if (type == typeof(float))
        {
            lerp = new Func<float, float, float, float>((a, b, t) => a + (b - a) * t);
        }
        else if (type == typeof(Vector2))
        {
            lerp = new Func<Vector2, Vector2, float, Vector2>((a, b, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t));
        }
        else if (type == typeof(Vector3))
        {
            lerp = new Func<Vector3, Vector3, float, Vector3>((a, b, t) => Vector3.Lerp(a, b, t));
        }
        else if (type == typeof(Color))
        {
            lerp = new Func<Color, Color, float, Color>((a, b, t) => Color.Lerp(a, b, t));
        }
        else
        {
            throw new NotSupportedException("LerpHelper cannot interpolate " + type.Name);
        }
        return (Func<T, T, float, T>)lerp;
    }
}
