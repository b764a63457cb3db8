/*
 * Moves the object up and down as a Linear subclass. A VByMover tracks each leg's distance, and
 * its per-frame deltas are applied through Translate.
 */
using UnityEngine;

public class LinearVertical : Linear
{
    [SerializeField]
    private float _distanceUp;

    [SerializeField]
    private float _distaceDown;

    private VByMover _mover = new VByMover();

    [SerializeField]
    private VDirection _vDirection = VDirection.Down;

    protected override void OnStart()
    {
        // Example: down 2, up 1, starting Down: the first leg is 2 and every later leg is 3, with
        // ChangeDirection flipping the side each time.
        _distanceTotal = _distanceUp + _distaceDown;
        _distanceCurrent = _vDirection == VDirection.Down ? _distaceDown : _distanceUp;

        base.OnStart();
    }

    protected override void Move()
    {        
        _mover.MoveBy(_distanceCurrent, _speed, ChangeDirection);
        _mover.VDirection = _vDirection;
    }

    protected override void ChangeDirection()
    {
        _vDirection = _vDirection.Reverse();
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
