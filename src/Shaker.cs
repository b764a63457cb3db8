/*
 * Moves a point along straight segments at a fixed speed, taking each next target from a
 * ShakeController, and reports how far the point moved each update. When the controller runs out,
 * the duration ends, or Stop is called, it heads back to the origin and then finishes. Instances
 * are pooled, and Play resets every field so that a reused Shaker starts clean.
 */
using System.Collections.Generic;
using UnityEngine;

public class Shaker
{
    private static Queue<Shaker> _pool = new Queue<Shaker>();

    private float _speed;
    private float _duration;
    private float _startX, _startY;
    private float _endX, _endY;
    private float _lastX, _lastY;
    private float _curX, _curY;
    private float _distance;
    private float _delta;
    private float _cos, _sin;
    private float _time;
    private bool _isMovingToCenter;
    /// <summary>
    /// Starts true, so a Shaker that has never been played does nothing in Update.
    /// </summary>
    private bool _isFinished = true;
    private ShakeController _controller = ShakeController.Null;

    public bool IsFinished => _isFinished;

    public void Shake(float radius, float speed, float duration)
    {
        var controller = new CircularShakeController();
        controller.Construct(radius);

        Play(controller, speed, duration);
    }

    public void Shake(Vector3 dir, float length, float speed)
    {
        var controller = new ElasticShakeController();
        controller.Construct(dir, length);

        // The duration is left at -1, so the time check in Update never triggers and this shake
        // ends only when the elastic controller runs out of points.
        Play(controller, speed);
    }

    private void Play(ShakeController controller, float speed, float duration = -1)
    {
        _controller = controller;
        _speed = speed;
        _duration = duration;

        _startX = _endX = 0f;
        _startY = _endY = 0f;

        _lastX = _curX = _endX;
        _lastY = _curY = _endY;

        _time = 0f;
        _isMovingToCenter = false;
        _isFinished = false;

        MoveToNext();
    }

    /// <summary>
    /// Each segment starts from the current point, not the previous target. A zero-length segment
    /// draws another point instead, which for the circular controller can happen when the point
    /// lands exactly where the shaker already is.
    /// </summary>
    private void MoveToNext()
    {
        if (_controller.GetNextPosition(ref _endX, ref _endY))
        {
            _startX = _curX;
            _startY = _curY;

            var deltaX = _endX - _startX;
            var deltaY = _endY - _startY;

            _distance = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);

            if (_distance > 0)
            {
                DebugHelper.DrawLine(_startX, _startY, _endX, _endY, Color.green, 0.1f);

                _cos = deltaX / _distance;
                _sin = deltaY / _distance;
                _delta = 0f;
            }
            else
            {
                // try again
                MoveToNext();
            }
        }
        else
        {
            MoveToCenter();
        }
    }

    private void MoveToCenter()
    {
        _isMovingToCenter = true;

        _startX = _curX;
        _startY = _curY;
        _endX = _endY = 0f;

        var deltaX = _endX - _startX;
        var deltaY = _endY - _startY;

        _distance = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);

        if (_distance > 0)
        {
            DebugHelper.DrawLine(_startX, _startY, _endX, _endY, Color.green, 0.1f);

            _cos = deltaX / _distance;
            _sin = deltaY / _distance;
            _delta = 0;
        }
        else
        {
            // Already at the origin, so the shake finishes with no return segment.
            _isFinished = true;
        }
    }

    /// <summary>
    /// Begins the return to center rather than stopping at once, and does nothing if it is already
    /// finished or returning.
    /// </summary>
    public void Stop()
    {
        if (!_isFinished && !_isMovingToCenter)
        {
            MoveToCenter();
        }
    }

    public void Update(float deltaTime, ref float deltaX, ref float deltaY)
    {
        if (_isFinished)
        {
            return;
        }

        var isReached = false;

        _delta += _speed * deltaTime;
        // Overshoot is clamped to the segment end and the leftover distance is discarded, so a
        // large frame time never carries into the next segment. For example, speed 10 with 0.016 s
        // advances 0.16 per frame.
        if (_delta >= _distance)
        {
            _curX = _endX;
            _curY = _endY;

            isReached = true;
        }
        else
        {
            _curX = _startX + _cos * _delta;
            _curY = _startY + _sin * _delta;
        }

        deltaX = _curX - _lastX;
        deltaY = _curY - _lastY;
        _lastX = _curX;
        _lastY = _curY;

        if (_isMovingToCenter)
        {
            if (isReached)
            {
                _isMovingToCenter = false;
                _isFinished = true;
            }

            return;
        }

        // Time only counts while it is below the duration. Reaching it cuts the current segment
        // short and starts the return from wherever the point is.
        if (_time < _duration)
        {
            _time += deltaTime;

            if (_time >= _duration)
            {
                MoveToCenter();
                return;
            }
        }

        if (isReached)
        {
            MoveToNext();
        }
    }

    public static Shaker GetFromPool()
    {
        if (_pool.Count > 0)
        {
            var shaker = _pool.Dequeue();
            return shaker;
        }

        return new Shaker();
    }

    /// <summary>
    /// Nothing stops a Shaker from being enqueued twice, so each one should be returned only once.
    /// </summary>
    public void ReturnToPool()
    {
        _pool.Enqueue(this);
    }

    public static void ClearPool()
    {
        _pool.Clear();
    }

    public static Shaker Create(float radius, float speed, float duration)
    {
        var shaker = GetFromPool();
        shaker.Shake(radius, speed, duration);
        return shaker;
    }

    public static Shaker Create(Vector3 dir, float length, float speed)
    {
        var shaker = GetFromPool();
        shaker.Shake(dir, length, speed);
        return shaker;
    }
}
