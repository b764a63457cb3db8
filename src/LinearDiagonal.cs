/*
 * Moves the object back and forth along a straight line tilted by _angle degrees, as a Linear
 * subclass whose legs are driven by Move and ChangeDirection. OnStart sets the first leg to the up
 * or down distance and every later leg to their sum. Move precomputes the sine, the cosine and a
 * horizontal sign. OnUpdate advances by speed each frame, adding up the path walked until the leg
 * is used up, and then calls the stored callback.
 */
using System;
using UnityEngine;

public class LinearDiagonal : Linear
{
    [SerializeField]
    private float _angle = 30;

    [SerializeField]
    private float _distanceUp;

    [SerializeField]
    private float _distanceDown;

    [SerializeField]
    private DiagonalDirection _diagonalDirection;

    private float _cos = 1;
    private Action _callback;
    private float _sin;

    protected override void OnStart()
    {
        Init();

        base.OnStart();
    }

    private void Awake()
    {
    }

    private void Init()
    {
        // Example: up 2, down 3, starting Up: the first leg is 2 units and every later leg is 5,
        // so motion stays between the two end points.
        _distanceCurrent = _diagonalDirection == DiagonalDirection.Up ? _distanceUp : _distanceDown;
        _distanceTotal = _distanceUp + _distanceDown;
    }

    protected override void Move()
    {
        Move(_distanceCurrent, ChangeDirection);
    }

    public void Move(float delta, Action callback)
    {
        var angle = _angle * Mathf.Deg2Rad;

        _sin = Mathf.Sin(angle);
        _cos = Mathf.Cos(angle);

        _delta = delta;
        _length = 0;

        // The cosine is kept positive and its sign moved into _dirX; for example, 120 degrees
        // gives _cos 0.5 and _dirX -1.
        if (_cos < 0)
        {
            _cos = -_cos;
            _dirX = -1;
        }
        else
        {
            _dirX = 1;
        }

        _callback = callback;
    }

    protected override void ChangeDirection()
    {
        _distanceCurrent = _distanceTotal;
        _diagonalDirection = _diagonalDirection.Revense();
        
        Debug.Log(_diagonalDirection);

        base.ChangeDirection();
    }

    float _dirX;

    float _dirY;

    float _deltaX;

    float _deltaY;

    float _delta;

    float _length;

    protected override void OnUpdate()
    {
        _deltaX = _dirX * _speed * _cos * Time.deltaTime;
        _deltaY = _speed * _sin * Time.deltaTime;

        // Direction is read before the callback can flip it, so the frame that ends a leg still
        // moves the old way.
        var direction = _diagonalDirection;

        // Both branches add this step's path length to _length. Once it reaches _delta, the
        // overshoot is taken off _deltaY before the callback runs.
        if (_deltaY < 0)
        {
            _length -= -(float)Math.Sqrt(_deltaY * _deltaY + _deltaX * _deltaX);

            if (_length >= _delta)
            {
                _deltaY += _length - _delta;

                if (_callback != null)
                {
                    _callback();
                }
            }

        }
        else if (_deltaY > 0)
        {
            _length += (float)Math.Sqrt(_deltaY * _deltaY + _deltaX * _deltaX);

            if (_length >= _delta)
            {
                _deltaY -= _length - _delta;

                if (_callback != null)
                {
                    _callback();
                }
            }
        }

        var pos = transform.position;

        // Down mirrors both axes, so the same line is walked in the opposite sense.
        if(direction == DiagonalDirection.Down)
        {
            pos.x -= _deltaX;
            pos.y -= _deltaY;
        }
        else
        {
            pos.x += _deltaX;
            pos.y += _deltaY;
        }

        transform.position = pos;
    }
}
