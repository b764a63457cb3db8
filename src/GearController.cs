/*
 * Builds a row or column of gear sprites from a prefab and spins them every frame, with alternate
 * gears turning the opposite way. Construct must run before Update, since Update reads the _gears
 * and _count that Construct sets.
 */
using UnityEngine;

public class GearController : MonoBehaviour
{
	private int _count;
	private float _angleOffset;
	private float _speed;
	private Transform[] _gears;

	private float _angle;

	public void Construct(GameObject prefab, Color color, int count, float angleOffset, float speed, bool isVertical, int sortingOrder = 0)
	{
		_count = count;
		_angleOffset = angleOffset;
		_speed = speed;
		
		_gears = new Transform[_count];
		float tileWidth = Configs.TileWidth;
		float tileHeight = Configs.TileHeight;
		// The first gear sits at the centre of the first tile; each later gear steps one tile
		// right, or one tile down when vertical.
		Vector3 position = new Vector3(tileWidth * 0.5f, -tileHeight * 0.5f, 0);
		Vector3 scale = Vector3.one;
		Quaternion rotation = Quaternion.Euler(0, 0, angleOffset);

		for (int i = 0; i < _count; i++)
		{
			Transform gear = prefab.Create(transform).transform;
			gear.localPosition = position;
			gear.localScale = scale;
			
			if ((i & 1) > 0)
			{
				gear.localRotation = rotation;
			}

			_gears[i] = gear;

			if (isVertical)
			{
				position.y -= tileHeight;
			}
			else
			{
				position.x += tileWidth;
			}
			// Flipping scale.x mirrors every other gear.
			scale.x *= -1;

			var sr = gear.GetComponent<SpriteRenderer>();
			if (sr != null)
			{
				sr.sortingOrder = sortingOrder;
				sr.color = color;
			}
		}
	}

	private void Update()
	{
		_angle += _speed * Time.deltaTime;
		while (_angle >= 360)
		{
			_angle -= 360;
		}
		
		Quaternion rotation1 = Quaternion.Euler(0, 0, _angle);
		// Odd gears get _angleOffset minus the angle, so they counter-rotate with a fixed phase
		// shift.
		Quaternion rotation2 = Quaternion.Euler(0, 0, _angleOffset - _angle);
		
		for (int i = 0; i < _count; i++)
		{
			_gears[i].localRotation = (i & 1) > 0 ? rotation2 : rotation1;
		}
	}
}
