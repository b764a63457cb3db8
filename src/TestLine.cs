/*
 * In play mode the mouse can drag either end of a line segment. The scene view shows whether the
 * segment crosses this object's collider: a red fill if it does, an outline if not. On press,
 * Update picks the end to move. Each later frame it passes the mouse movement to that end's
 * callback until release.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class TestLine : MonoBehaviour
{
	/// <summary>
	/// Grab radius in world units around each end.
	/// </summary>
	private static readonly float MaxDistanceToDrag = 0.1f;

	[SerializeField]
	private Vector3 _startPos;

	[SerializeField]
	private Vector3 _endPos = Vector3.one;

	private Collider2D _collider;

	private System.Action<float, float> _dragCallback = null;
	private Vector3 _oldPos;

	private void Awake ()
	{
		_collider = GetComponent<Collider2D> ();
	}

	private void Update ()
	{
		if (Input.GetMouseButtonDown (0))
		{
			_dragCallback = null;
			var pos = ScreenToWorldPoint (Input.mousePosition);
			float distanceToStart = pos.GetDistance (_startPos);
			float distanceToEnd = pos.GetDistance (_endPos);

			// When both ends are within reach, the nearer one wins and a tie goes to the start. A
			// click 0.05 from the start and 0.03 from the end drags the end.
			if (distanceToStart <= MaxDistanceToDrag)
			{
				if (distanceToEnd <= MaxDistanceToDrag)
				{
					if (distanceToStart <= distanceToEnd)
					{
						_dragCallback = OnDragStart;
					}
					else
					{
						_dragCallback = OnDragEnd;
					}
				}
				else
				{
					_dragCallback = OnDragStart;
				}
			}
			else if (distanceToEnd <= MaxDistanceToDrag)
			{
				_dragCallback = OnDragEnd;
			}

			if (_dragCallback != null)
			{
				_oldPos = pos;
			}
		}
		else if (_dragCallback != null)
		{
			// The release frame applies no movement; it only ends the drag.
			if (!Input.GetMouseButtonUp (0))
			{
				var pos = ScreenToWorldPoint (Input.mousePosition);
				_dragCallback.Invoke (pos.x - _oldPos.x, pos.y - _oldPos.y);
				_oldPos = pos;
			}
			else
			{
				_dragCallback = null;
			}
		}
	}

	private void OnDragStart (float deltaX, float deltaY)
	{
		_startPos.x += deltaX;
		_startPos.y += deltaY;
	}

	private void OnDragEnd (float deltaX, float deltaY)
	{
		_endPos.x += deltaX;
		_endPos.y += deltaY;
	}

	private Vector3 ScreenToWorldPoint (Vector3 screenPosition)
	{
		var worldPosistion = Camera.main.ScreenToWorldPoint (screenPosition);
		// z is zeroed so that distances and deltas stay in the XY plane.
		worldPosistion.z = 0;
		return worldPosistion;
	}

	private void OnDrawGizmos ()
	{
		// _collider is set only in Awake, which runs in play mode, so edit-mode gizmos return
		// early.
		if (!Application.isPlaying)
		{
			return;
		}

		if (_collider.IsIntersect (_startPos, _endPos))
		{
			GizmosHelper.FillCollider (_collider, Color.red);
		}
		else
		{
			GizmosHelper.DrawCollider (_collider, MyColor.Collider);
		}

		GizmosHelper.DrawLine (_startPos, _endPos, Color.white);
		GizmosHelper.DrawPoint (_startPos, Color.blue);
		GizmosHelper.DrawPoint (_endPos, Color.yellow);
	}
}
