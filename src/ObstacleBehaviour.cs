/*
 * A damaging obstacle. On trigger contact with an Entity it may hurt, it picks a hit direction,
 * plays a water splash or laser effect depending on its type, and passes its configured damage to
 * that Entity. Construct sets the type and damage from ObstacleConfig. Start caches the collider
 * and, only for spikes, records the position after each physics step as LastPosition.
 */
using System.Collections;
using UnityEngine;

public class ObstacleBehaviour : ObjectBehaviour, ICollidable
{
	private ObstacleType _obstacleType;
	private int _damage;
	private Vector3 _lastPosition;
	private WaitForFixedUpdate _waitForFixedUpdate = new WaitForFixedUpdate();

	public ObstacleType ObstacleType => _obstacleType;

	public void Construct(ObstacleType obstacleType)
	{
		this._obstacleType = obstacleType;
		// Damage is read once here, so later config changes do not reach this obstacle.
		_damage = ObstacleConfig.Instance.GetDamage(obstacleType);
	}

	public override ObjectType Type => ObjectType.Obstacle;

	public override Vector3 LastPosition => _lastPosition;

	private void Start()
	{
		_collider = GetComponent<Collider2D>();

		_lastPosition = transform.position;
		if (_obstacleType.IsSpike())
		{
			StartCoroutine(LateFixedUpdate());
		}
	}

	private IEnumerator LateFixedUpdate()
	{
		while (true)
		{
			// Waits until after each physics step and then records the position; the loop ends
			// only when the coroutine stops or the object is gone.
			yield return _waitForFixedUpdate;
			_lastPosition = transform.position;
		}
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		Entity entity = other.GetComponent<Entity>();
		if (entity == null || !entity.CanBeDamagedByObstacle(this))
		{
			return;
		}

		// Side hit
		Direction dir = GetCollisionDirection(entity);
			
		// Calculate incoming only for opposite colliding box (in middle)
		if (dir.IsNone())
		{
			// When no side is found, the side depends on where the other object's x lies against
			// the collider's centre: a centre greater than x gives Left.
			dir = ColliderHelper.Center(_collider) > other.transform.position.x ? Direction.Left : Direction.Right;
		}

		// Water
		if (_obstacleType.IsWater())
		{
			// After check direction
			if (dir.IsUp())
			{
				// The splash sits on the water's top edge at the entity's x, and only hits from
				// above trigger it.
				Vector3 position = new Vector3(other.transform.position.x, ColliderHelper.Top(_collider), 0);
				WaterController wc = GetComponentInChildren<WaterController>();
				wc.Splash(position);
			}
		}
		// Laser
		else if (_obstacleType.IsLaser())
		{
			EffectManager.PlayEffect(EffectFactory.Instance.LaserElectric, _collider.GetIntersectionCenter(other));
		}

		// Damage is applied for every valid contact, after any effect has played.
		entity.OnDamaged(this, _damage, 0, dir);
	}
	
	/// <summary>
	/// All four sides report as collidable.
	/// </summary>
	public bool IsCollidableLeft()
	{
		return true;
	}
	
	public bool IsCollidableTop()
	{
		return true;
	}
	
	public bool IsCollidableRight()
	{
		return true;
	}
	
	public bool IsCollidableBottom()
	{
		return true;
	}
}
