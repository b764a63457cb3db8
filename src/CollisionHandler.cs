/*
 * Tracks how far a 2D trigger collider moved between frames and uses that movement to decide which
 * side of another collider it touched. On contact it snaps against that collider, stores it in one
 * of four side slots and tells the listener; on exit it clears the matching slot. _deltaPos holds
 * the movement between the two most recent OnUpdate calls, so OnUpdate needs to run each frame
 * before contacts are judged. A null listener is swapped for NullCollisionListener.Instance, so
 * listener calls need no null checks. While disabled, every public entry point returns at once.
 */
using System;
using UnityEngine;

public class CollisionHandler
{
	private ICollisionListener _collisionListener;
	
	private Transform _transform;
	private Collider2D _collider;

	private Vector3 _lastPos;
	private Vector3 _deltaPos;

	private bool _isEnabled = true;

	private Collider2D _bottomCollider;
	private Collider2D _topCollider;
	private Collider2D _rightCollider;
	private Collider2D _leftCollider;

	public CollisionHandler(Collider2D collider, ICollisionListener collisionListener = null)
	{
		_collisionListener = collisionListener ?? NullCollisionListener.Instance;
		
		_transform = collider.transform;
		_collider = collider;
		// Starting from the current position means the first OnUpdate measures movement since
		// construction rather than from the origin.
		_lastPos = _transform.position;
	}

	public bool Enabled
	{
		set
		{
			_isEnabled = value;
			// Disabling also switches off the collider itself, so no further trigger events arrive
			// until it is enabled again.
			_collider.enabled = value;
		}
	}

	public ICollisionListener CollisionListener
	{
		set { _collisionListener = value == null ? NullCollisionListener.Instance : value; }
	}

	public void OnUpdate()
	{
		if (!_isEnabled)
		{
			return;
		}
		
		// The delta is taken before _lastPos is overwritten; moving from (0, 1) to (0.5, 1) gives
		// (0.5, 0).
		_deltaPos = _transform.position - _lastPos;
		_lastPos = _transform.position;
	}

	public void OnTriggerEnter(Collider2D col)
	{
		if (!_isEnabled)
		{
			return;
		}
		
		var collidable = col.GetComponent<ICollidable>();
		if (collidable == null)
		{
			return;
		}

		// Không cho phép va chạm đáy lần 2 trên 1 platform
		if (_bottomCollider != null && _deltaPos.y == 0 && Math.Abs(col.Top() - _bottomCollider.Top()) < Configs.CollisionPadding)
		{
			// When there was no vertical movement and col's top is within the padding of the
			// current floor's top, col counts as the next piece of the same floor. The floor slot
			// moves to col with no snap and no OnEnterBottom.
			_bottomCollider = col;
			return;
		}
		
		// The flags name the face of col that is met: moving right sets Left and moving up sets
		// Bottom. At most one horizontal and one vertical flag is set, so a step of (0.2, -0.1)
		// gives Left | Top. A still collider gives 0. GetClosestSide then picks a single side from
		// these.
		CollisionSide side = 0;
		if (_deltaPos.x > 0)
		{
			side |= CollisionSide.Left;
		}
		else if (_deltaPos.x < 0)
		{
			side |= CollisionSide.Right;
		}
		
		if (_deltaPos.y > 0)
		{
			side |= CollisionSide.Bottom;
		}
		else if (_deltaPos.y < 0)
		{
			side |= CollisionSide.Top;
		}
		
		switch (_collider.GetClosestSide(col, side)) {
            case CollisionSide.Left:
                // A side is accepted only if the collidable allows it; otherwise nothing is
                // snapped or recorded.
                if (!collidable.IsCollidableRight())
                {
                    return;
                }
                _collider.SnapRight(col, Configs.CollisionPadding);
                _leftCollider = col;
                _collisionListener.OnEnterLeft(col);
                break;
            
            case CollisionSide.Right:
                if (!collidable.IsCollidableLeft())
                {
                    return;
                }
                _collider.SnapLeft(col, Configs.CollisionPadding);
                _rightCollider = col;
                _collisionListener.OnEnterRight(col);
                break;
            
            case CollisionSide.Bottom:
                if (!collidable.IsCollidableTop())
                {
                    return;
                }
                // Vertical snaps use no padding, while the horizontal cases above use
                // Configs.CollisionPadding.
                _collider.SnapTop(col, 0f);
                _bottomCollider = col;
                _collisionListener.OnEnterBottom(col);
                break;
            
            case CollisionSide.Top:
                if (!collidable.IsCollidableBottom())
                {
                    return;
                }
                _collider.SnapBottom(col, 0f);
                _topCollider = col;
                _collisionListener.OnEnterTop(col);
                break;
        }
	}

	public void OnTriggerExit(Collider2D col)
	{
		if (!_isEnabled)
		{
			return;
		}
		
		// Only the first slot that matches is cleared, checked in the order bottom, top, left,
		// right.
		if (_bottomCollider == col)
		{
			// Đang đặt chân lên đất, trừ khi có sự chỉnh sửa vật lý
			_collider.SnapTop(_bottomCollider, Configs.CollisionPadding);
            
			// The slot is cleared only after the snap, because the snap reads it.
			_bottomCollider = null;
			_collisionListener.OnExitBottom(col);
		}
		else if (_topCollider == col)
		{
			_topCollider = null;
			_collisionListener.OnExitTop(col);
		}
		else if (_leftCollider == col)
		{
			_leftCollider = null;
			_collisionListener.OnExitLeft(col);
		}
		else if (_rightCollider == col)
		{
			_rightCollider = null;
			_collisionListener.OnExitRight(col);
		}
	}
}
