/*
 * Moves an enemy bullet in a straight horizontal line at constant speed and removes it once it has
 * covered _maxLength. Construct sets the sign of the speed from the facing.
 */
using UnityEngine;

public class EnemyLinearBullet : EnemyDynamicBullet
{
	[SerializeField]
	private GameObject _disappearEffect;
	[SerializeField]
	private float _speed = 5;
	[SerializeField]
	private float _maxLength = 30;

	private float _length;

	public override void Construct(GameObject prefab, Entity owner, HDirection direction)
	{
		base.Construct(prefab, owner, direction);

		if (direction.IsLeft())
		{
			_speed *= -1;
		}

		_length = 0;
	}

	private void Update()
	{
		float delta = _speed * Time.deltaTime;

		Vector3 position = transform.position;
		position.x += delta;

		transform.position = position;

		// Adds the absolute step, so the limit works in both directions; with the defaults of 5
		// and 30, the bullet disappears after about 6 seconds.
		if (delta > 0)
		{
			_length += delta;
		}
		else
		{
			_length -= delta;
		}

		if (_length >= _maxLength)
		{
			if (_disappearEffect != null)
			{
				_disappearEffect.Create(transform.position);
			}

			OnCancelled();
		}
	}
}
