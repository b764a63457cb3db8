/*
 * Resolves contacts for a mover that reports each intended step through FixPosition. That step is
 * stored and later used by OnTriggerEnter to choose which side of col was touched. The order per
 * step is FixPosition, then the move, then trigger callbacks. A straight horizontal or vertical
 * move is judged by edge alignment within Eps; a diagonal move traces the step backwards through
 * IsCollideBottom and IsCollideTop. Each Set*Collider helper checks the collidable's flags,
 * records the slot, snaps with _collisionPadding and notifies the listener. The listener has no
 * default, so it needs to be set before any contact or exit is reported.
 */
using UnityEngine;

public class CollisionHandler2
{
	/// <summary>
	/// Tolerance used to decide that two edges meet during a move along one axis.
	/// </summary>
	private static readonly float Eps = 0.01f;
	
	/// <summary>
	/// Stays 0 until SetPadding is called.
	/// </summary>
	private float _collisionPadding;
	private bool _ignoreOneWay;

	private ICollisionListener _collisionListener;
	
	private Collider2D _collider;
	private Transform _transform;

	private Collider2D _bottomCollider;
	private Collider2D _topCollider;
	private Collider2D _rightCollider;
	private Collider2D _leftCollider;

	/// <summary>
	/// The last step passed to FixPosition, kept before any axis is zeroed.
	/// </summary>
	private float _deltaX;
	private float _deltaY;

	/// <summary>
	/// Set on each OnTriggerEnter and read by the Set*Collider helpers, so they always refer to the
	/// collider currently being entered.
	/// </summary>
	private ICollidable _collidable;

	private bool _enabled = true;
	/// <summary>
	/// When false, new contacts are ignored, but exits are still handled.
	/// </summary>
	private bool _canMove = true;

	public CollisionHandler2(Collider2D collider)
	{
		_collider = collider;
		_transform = collider.transform;
	}

	public bool Enabled
	{
		set
		{
			_enabled = value;
			_collider.enabled = value;
		}
	}

	public bool CanMove
	{
		set { _canMove = value; }
	}

	// Oneway platform turns off
	public bool IgnoreOneWay
	{
		set { _ignoreOneWay = value; }
	}

	public ICollisionListener CollisionListener
	{
		set { _collisionListener = value; }
	}

	public void SetCollisionListener(ICollisionListener collisionListener)
	{
		_collisionListener = collisionListener;
	}

	public void SetPadding(float padding)
	{
		_collisionPadding = padding;
	}

	/// <summary>
	/// Re-snaps against every recorded collider; all four slots are checked independently.
	/// </summary>
	public void FixCollision(float collisionPadding)
	{
		if (_bottomCollider != null)
		{
			// Tránh bị lún sau lần va chạm đầu tiên
			_collider.SnapTop(_bottomCollider, collisionPadding);
		}

		if (_topCollider != null)
		{	
			_collider.SnapBottom(_topCollider, collisionPadding);
		}

		if (_rightCollider != null)
		{
			_collider.SnapLeft(_rightCollider, collisionPadding);
		}

		if (_leftCollider != null)
		{
			_collider.SnapRight(_leftCollider, collisionPadding);
		}
	}

	/// <summary>
	/// The z component passes through unchanged.
	/// </summary>
	public void FixPosition(ref Vector3 delta)
	{
		var fDeltaX = delta.x;
		var fDeltaY = delta.y;
		FixPosition(ref fDeltaX, ref fDeltaY);
		delta.Set(fDeltaX, fDeltaY, delta.z);
	}

	public void FixPosition(ref float deltaX, ref float deltaY)
	{
		// While disabled, the delta is left as it is and the stored step is not updated.
		if (!_enabled)
		{
			return;
		}
		
		// The unclamped values are stored so that contact classification sees the direction the
		// mover was heading.
		_deltaX = deltaX;
		_deltaY = deltaY;
		
		// Only the parts of the step that push into a recorded contact are zeroed. Standing on a
		// floor with a step of (0.3, -0.2) gives (0.3, 0) unless a right contact also exists.
		if (_bottomCollider != null && _deltaY < 0)
		{
			deltaY = 0;
		}
		else if (_topCollider != null && _deltaY > 0)
		{
			deltaY = 0;
		}
		
		if (_rightCollider != null && _deltaX > 0)
		{
			deltaX = 0;
		}
		else if (_leftCollider != null && _deltaX < 0)
		{
			deltaX = 0;
		}
	}

	public void OnTriggerEnter(Collider2D col)
	{
		// Unlike OnTriggerExit, entry is blocked while disabled or unable to move.
		if (!_enabled || !_canMove)
		{
			return;
		}
		
		_collidable = col.GetComponent<ICollidable>();
		
		// Vật không va chạm
		if (_collidable == null)
		{
			return;
		}
		
		// Platform có thể di chuyển
		if (col.IsPlatform() && col.IsMoveable())
		{
			// Parenting to a moving platform makes the object travel with it until OnTriggerExit
			// releases it.
			_transform.SetParent(col.transform);
		}
		
		// Đi ngang
		if (_deltaY == 0)
		{
			// For example, a bottom edge at 1.005 against a top edge at 1.0 differs by 0.005,
			// which is within Eps, so col becomes the floor.
			if (Mathf.Abs(_collider.Bottom() - col.Top()) <= Eps)
			{
				SetBottomCollider(col);
			} 
			else if (Mathf.Abs(_collider.Top() - col.Bottom()) <= Eps)
			{
				SetTopCollider(col);
			} 
			else
			{
				// No edges are aligned, so col is a wall on the side the object is moving toward.
				SetHCollider(col);
			}
			return;
		}
		
		// Đi dọc
		if (_deltaX == 0)
		{
			// This branch only runs with a nonzero _deltaY, because the branch above returns when
			// it is 0.
			if (Mathf.Abs(_collider.Right() - col.Left()) <= Eps)
			{
				SetRightCollider(col);
			}
			else if (Mathf.Abs(_collider.Left() - col.Right()) <= Eps)
			{
				SetLeftCollider(col);
			}
			else
			{
				SetVCollider(col);
			}
			return;
		}
		
		// Đi chéo
		if (_deltaY > 0)
		{
			// Moving up, col can only be a ceiling or a wall; moving down, only a floor or a wall.
			if (IsCollideBottom(col))
			{
				SetTopCollider(col);
			}
			else
			{
				SetHCollider(col);
			}
		}
		else
		{
			if (IsCollideTop(col))
			{
				SetBottomCollider(col);
			}
			else
			{
				SetHCollider(col);
			}
		}
	}

	public void OnTriggerExit(Collider2D col)
	{
		// The parent is released only if it is this col.
		if (_transform.parent != null && _transform.parent == col.transform)
		{
			_transform.SetParent(null);
		}

		// Only one slot is cleared, even if col fills more than one.
		if (col == _bottomCollider)
		{
			_bottomCollider = null;
			_collisionListener.OnExitBottom(col);
		}
		else if (col == _topCollider)
		{
			_topCollider = null;
			_collisionListener.OnExitTop(col);
		}
		else if (col == _rightCollider)
		{
			_rightCollider = null;
			_collisionListener.OnExitRight(col);
		}
		else if (col == _leftCollider)
		{
			_leftCollider = null;
			_collisionListener.OnExitLeft(col);
		}
	}

	private void SetHCollider(Collider2D col)
	{
		// A zero _deltaX falls through to the left side; that can happen only when both step
		// components are 0.
		if (_deltaX > 0)
		{
			SetRightCollider(col);
		}
		else
		{
			SetLeftCollider(col);
		}
	}

	private void SetVCollider(Collider2D col)
	{
		if (_deltaY > 0)
		{
			SetTopCollider(col);
		}
		else
		{
			SetBottomCollider(col);
		}
	}

	private bool IsCollideBottom(Collider2D col)
	{
		// If the top edge before the step was already above col's bottom, the two overlapped
		// vertically before the step, so this is not a ceiling hit. For example, top 2.1 with
		// _deltaY 0.2 gives 1.9; against a bottom of 2.0 the check continues.
		if (_collider.Top() - _deltaY > col.Bottom())
		{
			return false;
		}

		return IsCollideV(col, false);
	}

	private bool IsCollideTop(Collider2D col)
	{
		// This mirrors IsCollideBottom: the bottom edge before the step has to be at or above
		// col's top.
		if (_collider.Bottom() - _deltaY < col.Top())
		{
			return false;
		}

		return IsCollideV(col, true);
	}

	private bool IsCollideV(Collider2D col, bool isBottom)
	{
		// These are the horizontal edges as they were before the step.
		var rectRight = _collider.Right() - _deltaX;
		var rectLeft = _collider.Left() - _deltaX;

		// Check if in range
		if (rectRight >= col.Left() && rectRight <= col.Right())
		{
			// If either earlier edge lay within col's width, the object was directly above or
			// below col, so the hit is vertical.
			return true;
		}

		if (rectLeft >= col.Left() && rectLeft <= col.Right())
		{
			return true;
		}

		// The step started wholly beside col. The near corner's path is followed back to the line of
		// col's facing side: if the corner was still above the top (below the bottom) there, the hit
		// is a floor (ceiling) hit, otherwise a side hit.
		if (rectRight < col.Left() || rectLeft > col.Right())
		{
			// For example, with an earlier right edge of 0.9, a current right edge of 1.1,
			// col.Left 1.0 and a step of (0.2, -0.4), sideDist is 0.1. A bottom of 1.9 then gives
			// y = 1.9 + 0.2 = 2.1, which is at least a col top of 2.0, so it is a floor hit.
			float sideDist = rectRight < col.Left() ? _collider.Right() - col.Left() : _collider.Left() - col.Right();
			float y = (isBottom ? _collider.Bottom() : _collider.Top()) - sideDist * _deltaY / _deltaX;
			return isBottom ? y >= col.Top() : y <= col.Bottom();
		}

		// Reached only when the earlier span covered all of col's width, with the left edge before
		// col.Left and the right edge past col.Right.
		return true;
	}

	private void SetBottomCollider(Collider2D col)
	{
		if (!_collidable.IsCollidableTop())
		{
			return;
		}

		// With _ignoreOneWay set, a one-way collider is never taken as a floor.
		if (_ignoreOneWay && IsOneWay(_collidable))
		{
			return;
		}

		_bottomCollider = col;
		_collider.SnapTop(col, _collisionPadding);
		_collisionListener.OnEnterBottom(col);
	}
	
	private void SetTopCollider(Collider2D col)
	{
		if (!_collidable.IsCollidableBottom())
		{
			return;
		}

		_topCollider = col;
		_collider.SnapBottom(col, _collisionPadding);
		_collisionListener.OnEnterTop(col);
	}

	private void SetLeftCollider(Collider2D col)
	{
		if (!_collidable.IsCollidableRight())
		{
			return;
		}

		_leftCollider = col;
		_collider.SnapRight(col, _collisionPadding);
		_collisionListener.OnEnterLeft(col);
	}
	
	private void SetRightCollider(Collider2D col)
	{
		if (!_collidable.IsCollidableLeft())
		{
			return;
		}

		_rightCollider = col;
		_collider.SnapLeft(col, _collisionPadding);
		_collisionListener.OnEnterRight(col);
	}

	/// <summary>
	/// A collider counts as one-way when it cannot be hit from below.
	/// </summary>
	private bool IsOneWay(ICollidable collidable)
	{
		return !collidable.IsCollidableBottom();
	}
}
