/*
 * Moves an enemy bullet forward at a constant x speed while adding a vertical arc relative to its
 * spawn height.
 */
using UnityEngine;

public class EnemyParabolaBullet : EnemyDynamicBullet
{
	[SerializeField]
	private float _height = 1;
	[SerializeField]
	private float _speedX = 1;
	[SerializeField]
	private float _speedY = 1;

	private float _curY;
	private float _prevY;

	public override void Construct(GameObject prefab, Entity owner, HDirection direction)
	{
		base.Construct(prefab, owner, direction);

		if (direction.IsLeft())
		{
			_speedX *= -1;
		}

		_curY = 0;
		_prevY = 0;
	}

	private void Update()
	{
		float t = Time.deltaTime;

		Vector3 position = transform.position;
		position.x += _speedX * t;

		_curY += _speedY * t;

		float normalized = _curY / _height;

		// The arc is 4h·n(1−n) with n = _curY/_height, so it peaks at _height when n is 0.5, and
		// only the change since the last frame is applied. With the defaults of 1 and 1, the peak
		// comes at 0.5 s and the start height returns at 1 s, after which y keeps falling.
		float y = _height * 4 * normalized * (1 - normalized);

		position.y += y - _prevY;

		transform.position = position;
		_prevY = y;
	}
}
