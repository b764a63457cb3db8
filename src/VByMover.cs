using System;

/// <summary>
/// Moves a distance vertically at a speed, in VDirection (which may change during the move), then
/// calls its callback. The owner applies DeltaY after each Update that returns true.
/// </summary>
public class VByMover
{
    private float _remaining;
    private float _speed;
    private Action _callback;
    private bool _isMoving;

    public VDirection VDirection { get; set; } = VDirection.Up;

    public float DeltaX
    {
        get { return 0f; }
    }

    public float DeltaY { get; private set; }

    public void MoveBy(float distance, float speed, Action callback)
    {
        _remaining = Math.Abs(distance);
        _speed = speed;
        _callback = callback;
        _isMoving = true;
    }

    /// <summary>
    /// Returns false when no move is running. The step that finishes the distance calls the
    /// callback after DeltaY is set, so the callback may start the next move.
    /// </summary>
    public bool Update(float deltaTime)
    {
        DeltaY = 0;
        if (!_isMoving)
        {
            return false;
        }

        float step = Math.Min(_speed * deltaTime, _remaining);
        _remaining -= step;
        DeltaY = VDirection == VDirection.Down ? -step : step;

        if (_remaining <= 0)
        {
            _isMoving = false;
            Action callback = _callback;
            _callback = null;
            if (callback != null)
            {
                callback();
            }
        }
        return true;
    }
}
