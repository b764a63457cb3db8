/*
 * Judges contacts by comparing this collider's position at the last LateUpdate with the other
 * object's earlier position: ObjectBehaviour.LastPosition if it has one, otherwise its current
 * position. The direction comes from GetCollisionDirection and must be allowed by the collidable.
 * The transform is then moved to GetCollisionPosition and col is stored in that direction's slot.
 * LateUpdate must run every frame to keep _lastPos current; Reset sets the baseline again. For the
 * first 0.03 s after Reset, the direction is taken from overlap geometry instead. The listener
 * needs to be set before any contact or exit.
 */
using UnityEngine;

public class CollisionHandler3
{
	private float _collisionPadding;
	private bool _ignoreOneWay;

	private ICollisionListener _collisionListener;
	
	private Collider2D _collider;
	private Transform _transform;

	private Collider2D _bottomCollider;
	private Collider2D _topCollider;
	private Collider2D _rightCollider;
	private Collider2D _leftCollider;
	
	private Vector3 _lastPos;
	/// <summary>
	/// Seconds since Reset, added up in LateUpdate.
	/// </summary>
	private float _lifeTime;

	private bool _enabled = true;
	private bool _canMove = true;

	public CollisionHandler3(Collider2D collider)
	{
		_collider = collider;
		_transform = collider.transform;
		Reset();
	}

	public float CollisionPadding
	{
		set { _collisionPadding = value; }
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

	public bool IgnoreOneWay
	{
		set { _ignoreOneWay = value; }
	}

	public ICollisionListener CollisionListener
	{
		set { _collisionListener = value; }
	}

	public void Reset()
	{
		_lastPos = _transform.position;
		_lifeTime = 0;
	}

	public void LateUpdate()
	{
		// The position is recorded late in the frame, so the next trigger entry compares against
		// where the object stood before it moved.
		_lifeTime += Time.deltaTime;
		_lastPos = _transform.position;
	}

	public void FixMovement(ref Vector3 delta)
	{
		// Only the parts of the step that push into a recorded contact are zeroed; z is never
		// changed.
		if (_bottomCollider != null && delta.y < 0)
		{
			// Tránh bị lún sau lần va chạm đầu tiên
			delta.Set(delta.x, 0, delta.z);
		}
		else if (_topCollider != null && delta.y > 0)
		{
			// Moving up into a recorded ceiling stops vertical motion.
			delta.Set(delta.x, 0, delta.z);
		}
		
		if (_rightCollider != null && delta.x > 0)
		{
			delta.Set(0, delta.y, delta.z);
		}
		else if (_leftCollider != null && delta.x < 0)
		{
			delta.Set(0, delta.y, delta.z);
		}
	}

	public void FixCollision(float padding)
	{
		if (_bottomCollider != null)
		{
			// Tránh bị lún sau lần va chạm đầu tiên
			_collider.SnapTop(_bottomCollider, padding);
		}

		if (_topCollider != null)
		{	
			_collider.SnapBottom(_topCollider, padding);
		}
		
		if (_leftCollider != null)
		{
			_collider.SnapRight(_leftCollider, padding);
		}

		if (_rightCollider != null)
		{
			_collider.SnapLeft(_rightCollider, padding);
		}
	}

	public void OnTriggerEnter(Collider2D col)
	{
		if (!_enabled || !_canMove)
		{
			return;
		}
		
		var collidable = col.GetComponent<ICollidable>();
		if (collidable == null)
		{
			return;
		}

		// With the flag set, one-way platforms are skipped entirely: no parenting, no slot and no
		// callback.
		if (col.IsOnewayPlatform() && _ignoreOneWay)
		{
			return;
		}
		
		// Platform có thể di chuyển
		if (col.IsPlatform() && col.IsMoveable())
		{
			// The object rides a moving platform as its child until exit.
			_transform.SetParent(col.transform);
		}

		var objectBehaviour = col.GetComponent<ObjectBehaviour>();

		var direction = _collider.GetCollisionDirection(_lastPos,
			col, objectBehaviour == null ? col.transform.position : objectBehaviour.LastPosition);

		// A direction the collidable rejects leaves no slot set and moves nothing.
		if (!collidable.CanCollideFromDirection(direction))
		{
			return;
		}

		// Early on, _lastPos may not reflect real movement, so the side is chosen from how deep
		// the overlap is.
		if (_lifeTime <= 0.03f)
		{
			var distanceX = _transform.position.x - col.bounds.center.x;
			var distanceY = _transform.position.y - col.bounds.center.y;
			// The overlap margins are compared on each axis. For a 4 × 1 collider with distances
			// of 1.5 and 0.2, the values are 4 - 3 = 1 and 1 - 0.4 = 0.6. Since 1 is not less than
			// 0.6, the contact is vertical, and a positive distanceY gives Down.
			if (col.Width() - Mathf.Abs(distanceX) * 2 < col.Height() - Mathf.Abs(distanceY) * 2)
			{
				// Horizontal
				if (distanceX > 0)
				{
					direction = Direction.Left;
				}
				else
				{
					direction = Direction.Right;
				}
			}
			else
			{
				// Vertical
				if (distanceY < 0)
				{
					direction = Direction.Up;
				}
				else
				{
					direction = Direction.Down;
				}
			}
		}
		
		// The transform is set directly rather than through a snap helper.
		_transform.position =
			_collider.GetCollisionPosition(col, direction, _collisionPadding);

		// A direction other than these four records nothing and fires no callback.
		switch (direction) {
			case Direction.Down:
				_bottomCollider = col;
				_collisionListener.OnEnterBottom(col);
				break;
            
			case Direction.Up:
				_topCollider = col;
				_collisionListener.OnEnterTop(col);
				break;
            
			case Direction.Left:
				_leftCollider = col;
				_collisionListener.OnEnterLeft(col);
				break;
            
			case Direction.Right:
				_rightCollider = col;
				_collisionListener.OnEnterRight(col);
				break;
		}
	}

	public void OnTriggerExit(Collider2D col)
	{
		if (_transform.parent != null && _transform.parent == col.transform)
		{
			_transform.SetParent(null);
		}
		
		// Only one slot is cleared, checked in the order bottom, top, right, left.
		if (_bottomCollider == col)
		{
			_bottomCollider = null;
			_collisionListener.OnExitBottom(col);
		}
		else if (_topCollider == col)
		{
			_topCollider = null;
			_collisionListener.OnExitTop(col);
		}
		else if (_rightCollider == col)
		{
			_rightCollider = null;
			_collisionListener.OnExitRight(col);
		}
		else if (_leftCollider == col)
		{
			_leftCollider = null;
			_collisionListener.OnExitLeft(col);
		}
	}
}
