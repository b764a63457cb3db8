using System;

/// <summary>
/// Moves a distance horizontally at a speed, in HDirection (which may change during the move),
/// then calls its callback. The owner applies DeltaX after each Update that returns true.
/// </summary>
public class HByMover
{
    private float _remaining;
    private float _speed;
    private Action _callback;
    private bool _isMoving;

    public HDirection HDirection { get; set; } = HDirection.None;

    public float DeltaX { get; private set; }

    public float DeltaY
    {
        get { return 0f; }
    }

    public void MoveBy(float distance, float speed, Action callback)
    {
        _remaining = Math.Abs(distance);
        _speed = speed;
        _callback = callback;
        _isMoving = true;
    }

    /// <summary>
    /// Returns false when no move is running. The step that finishes the distance calls the
    /// callback after DeltaX is set, so the callback may start the next move.
    /// </summary>
    public bool Update(float deltaTime)
    {
        DeltaX = 0;
        if (!_isMoving)
        {
            return false;
        }

        float step = Math.Min(_speed * deltaTime, _remaining);
        _remaining -= step;
        DeltaX = HDirection == HDirection.Left ? -step : HDirection == HDirection.Right ? step : 0f;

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
