/*
 * Swings a float back and forth between randomly placed left and right targets at a constant
 * speed, then settles on an end value. Play stores the ranges and starts the first leg, and Next
 * plans each leg from the current value. Update must be called every frame to advance the value;
 * it passes each new value to Callback and returns true once finished. A count of -1 swings until
 * Stop, which sends the value to the end.
 */
using System;
using UnityEngine;


public class ShakeFloatHelper
{
    private enum Target
    {
        Left,
        Right,
        End
    }

    private float _minLeft;
    private float _maxLeft;
    private float _minRight;
    private float _maxRight;
    private float _start;
    private float _end;
    private float _speed;
    private int _remainingCount;
    private Target _target;

    private float _delta;
    private float _length;
    private float _length2;
    private float _current;
    private bool _finished;

    /// <summary>
    /// A do-nothing default keeps _callback non-null so Update can call it without checks; the
    /// property reports it as null.
    /// </summary>
    private Action<float> _callback = DefaultCallback;

    public Action<float> Callback
    {
        get { return _callback == DefaultCallback ? null : _callback; }
        set { _callback = value != null ? value : DefaultCallback; }
    }

    public void Play(float left, float right, float start, float end, float speed, bool toLeft = true, int count = -1)
    {
        Play(left, left, right, right, start, end, speed, toLeft, count);
    }

    public void Play(float deltaAngle, float speed, bool toLeft = true, int count = -1)
    {
        // Swings between deltaAngle and -deltaAngle and both starts and ends at 0.
        Play(deltaAngle, -deltaAngle, 0, 0, speed, toLeft, count);
    }

    public void Play(float minLeft, float maxLeft, float minRight, float maxRight, float start, float end, float speed, bool toLeft = true, int count = -1)
    {
        _minLeft = minLeft;
        _maxLeft = maxLeft;
        _minRight = minRight;
        _maxRight = maxRight;
        _start = start;
        _end = end;
        _speed = speed;
        _remainingCount = count;
        _current = start;
        _finished = false;

        if (count == 0)
        {
            if (start != end)
            {
                Next(Target.End);
            }
            else
            {
                _finished = true;
            }
        }
        else
        {
            Next(toLeft ? Target.Left : Target.Right);
        }
    }

    public void Stop(bool toEnd = true)
    {
        if (!_finished)
        {
            if (toEnd && _current != _end)
            {
                Next(Target.End);
            }
            else
            {
                _finished = true;
            }
        }
    }

    private void Next(Target target)
    {
        _target = target;
        _start = _current;

        switch (target)
        {
            case Target.Left:
                _delta = _minLeft.RandomTo(_maxLeft) - _start;
                break;

            case Target.Right:
                _delta = _minRight.RandomTo(_maxRight) - _start;
                break;

            default:
                _delta = _end - _start;
                break;
        }
        // _length is the distance of this leg and _length2 the distance covered so far.
        _length = Mathf.Abs(_delta);
        _length2 = 0;
    }

    public bool Update(float deltaTime)
    {
        if (_finished)
        {
            return true;
        }

        _length2 += _speed * deltaTime;
        // A zero-length leg completes at once here, so the division below never sees zero.
        // Distance beyond the target is not carried into the next leg.
        if (_length2 >= _length)
        {
            _current = _start + _delta;
            _callback(_current);

            if (_target == Target.End)
            {
                _finished = true;
            }
            else
            {
                if (_remainingCount > 0)
                {
                    // Each finished left or right leg uses one count, and a negative count is
                    // never decremented. Example: count 2 starting left goes left, then right,
                    // then to the end.
                    _remainingCount--;
                    if (_remainingCount == 0)
                    {
                        if (_current == _end)
                        {
                            _finished = true;
                        }
                        else
                        {
                            Next(Target.End);
                        }
                        return _finished;
                    }
                }

                Next(_target != Target.Left ? Target.Left : Target.Right);
            }
        }
        else
        {
            // Linear interpolation: with start 0, delta 10, speed 20 and deltaTime 0.1, 2 of 10 is
            // covered, so the value is 2.
            _current = _start + _delta * _length2 / _length;
            _callback(_current);
        }

        return _finished;
    }

    private static void DefaultCallback(float value)
    {
    }
}
