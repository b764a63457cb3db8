/*
 * Gizmo test that draws a line between two inspector points through GizmosHelper. The line is
 * horizontal, vertical or free, solid or dashed. The first point is marked red and the second
 * green, and _swap exchanges which point counts as first.
 */
using UnityEngine;

public class TestDrawLine : MonoBehaviour
{
	private enum Direction
	{
		Horizontal,
		Vertical,
		Diagonal,
	}

	[SerializeField]
	private Direction _direction;

	[SerializeField]
	private bool _swap;

	[SerializeField]
	private Vector3 _point1 = Vector3.zero;

	[SerializeField]
	private Vector3 _point2 = Vector3.one;

	[SerializeField]
	private float _thickness = 0.1f;

	[SerializeField]
	private bool _dash;

	[SerializeField]
	private Color _color = Color.blue;

	private void OnDrawGizmos ()
	{
		Vector3 pos1 = _swap ? _point2 : _point1;
		Vector3 pos2 = _swap ? _point1 : _point2;
		GizmosHelper.DrawPoint (pos1, Color.red);
		GizmosHelper.DrawPoint (pos2, Color.green);

		float pos1X = pos1.x, pos1Y = pos1.y;
		float pos2X = pos2.x, pos2Y = pos2.y;

		// Horizontal uses only the first point's y with both x values, so (0,0) to (1,1) draws
		// along y = 0 from x 0 to 1. Vertical likewise keeps the first point's x. Diagonal uses
		// both coordinates of both points.
		if (_direction == Direction.Horizontal)
		{
			if (_dash)
			{
				GizmosHelper.DrawHDashLine (pos1Y, pos1X, pos2X, _thickness, _color);
			}
			else
			{
				GizmosHelper.DrawHLine (pos1Y, pos1X, pos2X, _thickness, _color);
			}
		}
		else if (_direction == Direction.Vertical)
		{
			if (_dash)
			{
				GizmosHelper.DrawVDashLine (pos1X, pos1Y, pos2Y, _thickness, _color);
			}
			else
			{
				GizmosHelper.DrawVLine (pos1X, pos1Y, pos2Y, _thickness, _color);
			}
		}
		else
		{
			if (_dash)
			{
				GizmosHelper.DrawDashLine (pos1X, pos1Y, pos2X, pos2Y, _thickness, _color);
			}
			else
			{
				GizmosHelper.DrawLine (pos1X, pos1Y, pos2X, pos2Y, _thickness, _color);
			}
		}

	}

}
