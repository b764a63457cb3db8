using System;
using UnityEngine;

/// <summary>
/// Works out how far an entity moves each physics step; the owner applies DeltaX and DeltaY after
/// Update returns true. One move runs at a time and a new one replaces it. Jumps follow the
/// Parabola2 curve: a jump of height h at speedY goes up and back down to the start height in h /
/// speedY seconds and keeps falling on the same curve until Stop is called (on landing). The
/// horizontal part always follows HDirection, so changing it steers the move, and None moves
/// straight up or down.
/// </summary>
public class MoveHelper
{
    private enum Mode
    {
        None,
        HMove,
        HMoveBy,
        Jump,
        DMove
    }

    /// <summary>
    /// Accelerations of the diagonal moves are speed gains per step of this length, so an
    /// acceleration of -0.8 brings a speed of 10 to rest in 0.25 seconds.
    /// </summary>
    private static readonly float AccStep = 0.02f;

    private Mode _mode = Mode.None;
    private float _speedX;

    private float _remaining;
    private Action _callback;

    private float _height;
    private float _speedY;
    private float _phase;

    private float _angle;
    private float _speed;
    private float _acc;
    private float _verticalSign;

    /// <summary>
    /// The moved transform; only HMoveTo needs it.
    /// </summary>
    public Transform Owner { get; set; }

    public float DeltaX { get; private set; }

    public float DeltaY { get; private set; }

    public HDirection HDirection { get; set; } = HDirection.None;

    /// <summary>
    /// Height of the current jump. Changing it during a jump keeps the entity where it is and
    /// reshapes the rest of the arc.
    /// </summary>
    public float JumpHeight
    {
        get { return _height; }
        set { _height = value; }
    }

    /// <summary>
    /// Vertical speed of the current jump.
    /// </summary>
    public float JumpSpeed
    {
        get { return _speedY; }
        set { _speedY = value; }
    }

    public void Stop()
    {
        _mode = Mode.None;
        _callback = null;
    }

    /// <summary>
    /// Changes the horizontal speed of the move in progress.
    /// </summary>
    public void SetSpeed(float speed)
    {
        _speedX = speed;
    }

    /// <summary>
    /// Walks in direction until stopped.
    /// </summary>
    public void HMove(float speed, HDirection direction)
    {
        _mode = Mode.HMove;
        _speedX = speed;
        _callback = null;
        HDirection = direction;
    }

    /// <summary>
    /// Walks delta (its absolute value) in direction, then stops and calls callback at the end of
    /// the Update that finished the distance. A blocked step still counts toward the distance.
    /// </summary>
    public void HMoveBy(float delta, float speed, HDirection direction, Action callback)
    {
        _mode = Mode.HMoveBy;
        _remaining = Mathf.Abs(delta);
        _speedX = speed;
        _callback = callback;
        HDirection = direction;
    }

    /// <summary>
    /// Covers the curve's Target distance in its Duration at an even speed.
    /// </summary>
    public void HMoveBy(AnimationCurveData curveData, HDirection direction, Action callback)
    {
        float duration = curveData.Duration;
        float speed = duration > 0 ? curveData.Target / duration : float.MaxValue;
        HMoveBy(curveData.Target, speed, direction, callback);
    }

    /// <summary>
    /// Walks until Owner reaches x. If x is behind Owner for direction, the move ends at once.
    /// </summary>
    public void HMoveTo(float x, float speed, HDirection direction, Action callback)
    {
        float distance = (x - Owner.position.x) * Sign(direction);
        HMoveBy(Mathf.Max(distance, 0f), speed, direction, callback);
    }

    /// <summary>
    /// Moves down at angle degrees from the vertical toward direction, speeding up by acc per 0.02
    /// seconds (slowing down to a stop when acc is negative).
    /// </summary>
    public void DMoveDown(float angle, float speed, float acc, HDirection direction)
    {
        StartDMove(angle, speed, acc, direction, -1f);
    }

    /// <summary>
    /// Moves up at angle degrees from the vertical toward direction; see DMoveDown.
    /// </summary>
    public void DMoveUp(float angle, float speed, float acc, HDirection direction)
    {
        StartDMove(angle, speed, acc, direction, 1f);
    }

    public void JumpUp(float height, float speedX, float speedY, HDirection direction)
    {
        StartJump(height, speedX, speedY, 0f, direction);
    }

    /// <summary>
    /// Jumps on the arc of height but rises only top: the jump starts part way up the arc, so
    /// near the apex it moves as the full jump would.
    /// </summary>
    public void JumpUp(float height, float speedX, float speedY, float top, HDirection direction)
    {
        StartJump(height, speedX, speedY, GetStartPhase(height, top), direction);
    }

    public void JumpUp(Parabola parabola, HDirection direction)
    {
        JumpUp(parabola.Height, parabola.SpeedX, parabola.SpeedY, direction);
    }

    public void JumpUp(Parabola2 parabola, HDirection direction)
    {
        JumpUp(parabola.Height, parabola.SpeedX, parabola.SpeedY, direction);
    }

    public void JumpUp(Parabola2 parabola, float top, HDirection direction)
    {
        JumpUp(parabola.Height, parabola.SpeedX, parabola.SpeedY, top, direction);
    }

    /// <summary>
    /// Falls from rest as if from the apex of the arc of height.
    /// </summary>
    public void JumpDown(float height, float speedX, float speedY, HDirection direction)
    {
        StartJump(height, speedX, speedY, 0.5f, direction);
    }

    public void JumpDown(Parabola2 parabola, HDirection direction)
    {
        JumpDown(parabola.Height, parabola.SpeedX, parabola.SpeedY, direction);
    }

    /// <summary>
    /// Works out this step's DeltaX and DeltaY. Returns false, with zero deltas, when nothing is
    /// moving. A finished HMoveBy calls its callback last, so the callback may start the next move.
    /// </summary>
    public bool Update(float deltaTime)
    {
        DeltaX = 0;
        DeltaY = 0;

        switch (_mode)
        {
            case Mode.HMove:
                DeltaX = Sign(HDirection) * _speedX * deltaTime;
                return true;

            case Mode.HMoveBy:
                return UpdateHMoveBy(deltaTime);

            case Mode.Jump:
                UpdateJump(deltaTime);
                return true;

            case Mode.DMove:
                UpdateDMove(deltaTime);
                return true;

            default:
                return false;
        }
    }

    private bool UpdateHMoveBy(float deltaTime)
    {
        float step = _speedX * deltaTime;
        bool finished = step >= _remaining;
        if (finished)
        {
            step = _remaining;
        }
        _remaining -= step;
        DeltaX = Sign(HDirection) * step;

        if (finished)
        {
            Action callback = _callback;
            _callback = null;
            _mode = Mode.None;
            if (callback != null)
            {
                callback();
            }
        }
        return true;
    }

    private void UpdateJump(float deltaTime)
    {
        DeltaX = Sign(HDirection) * _speedX * deltaTime;
        if (_height <= 0)
        {
            return;
        }

        float phase = _phase + _speedY * deltaTime / _height;
        DeltaY = ArcY(phase) - ArcY(_phase);
        _phase = phase;
    }

    private void UpdateDMove(float deltaTime)
    {
        _speed = Mathf.Max(0f, _speed + _acc * deltaTime / AccStep);
        float distance = _speed * deltaTime;
        float radian = _angle * Mathf.Deg2Rad;
        DeltaX = Sign(HDirection) * Mathf.Sin(radian) * distance;
        DeltaY = _verticalSign * Mathf.Cos(radian) * distance;
    }

    private void StartJump(float height, float speedX, float speedY, float phase, HDirection direction)
    {
        _mode = Mode.Jump;
        _height = height;
        _speedX = speedX;
        _speedY = speedY;
        _phase = phase;
        _callback = null;
        HDirection = direction;
    }

    private void StartDMove(float angle, float speed, float acc, HDirection direction, float verticalSign)
    {
        _mode = Mode.DMove;
        _angle = angle;
        _speed = speed;
        _acc = acc;
        _verticalSign = verticalSign;
        _callback = null;
        HDirection = direction;
    }

    /// <summary>
    /// Height above the start at a phase of the arc: 0 at 0, the full height at 0.5.
    /// </summary>
    private float ArcY(float phase)
    {
        return 4f * _height * phase * (1f - phase);
    }

    /// <summary>
    /// The phase from which the rise to the apex is top: 4h * p * (1 - p) = h - top. A top above
    /// the height starts before the take-off point of the arc, which the same formula gives.
    /// </summary>
    private static float GetStartPhase(float height, float top)
    {
        if (height <= 0 || top <= 0)
        {
            return 0f;
        }
        return (1f - Mathf.Sqrt(top / height)) * 0.5f;
    }

    private static float Sign(HDirection direction)
    {
        if (direction == HDirection.Left)
        {
            return -1f;
        }
        return direction == HDirection.Right ? 1f : 0f;
    }
}
