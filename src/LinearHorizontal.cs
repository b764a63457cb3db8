/*
 * Moves the object left and right as a Linear subclass. An HByMover tracks each leg's distance,
 * and its per-frame deltas are applied through Translate.
 */
using UnityEngine;

public class LinearHorizontal : Linear
{
    [SerializeField]
    private float _distanceRight;

    [SerializeField]
    private float _distaceLeft;

    private HByMover _mover = new HByMover();

    [SerializeField]
    private HDirection _hDirection = HDirection.Right;

    protected override void OnStart()
    {
        // Example: right 2, left 1, starting Right: the first leg is 2 and every later leg is 3,
        // with ChangeDirection flipping the side each time.
        _distanceTotal = _distaceLeft + _distanceRight;
        _distanceCurrent = _hDirection == HDirection.Right ? _distanceRight : _distaceLeft;

        base.OnStart();
    }

    protected override void Move()
    {        
        _mover.MoveBy(_distanceCurrent, _speed, ChangeDirection);
        _mover.HDirection = _hDirection;
    }

    protected override void ChangeDirection()
    {
        _hDirection = _hDirection.Reverse();
        _distanceCurrent = _distanceTotal;

        base.ChangeDirection();
    }

    protected override void OnUpdate()
    {
        if (_mover.Update(Time.deltaTime))
        {
            Translate(_mover.DeltaX, _mover.DeltaY);
        }
    }
}
