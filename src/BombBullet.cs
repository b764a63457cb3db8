/*
 * Thrown enemy bomb that moves by its own simple physics and explodes after a fuse. Awake wires
 * CollisionHandler2 to report contacts to PhysicsMovement2. Each frame, Update advances the
 * movement, lets the handler correct the velocity, and then moves the transform. Landing on a
 * collidable while falling starts the fuse, and touching the player sets it off at once.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BombBullet : BaseEnemyBullet
{
	private static readonly float RotateSpeed = 300;

	private Transform _renderTransform;

	[SerializeField] private int _damage;
	[SerializeField] private int _force;
	[SerializeField] private bool _isPlayer;

	[SerializeField] private float _radius = 3.0f;
	[SerializeField] private float _denoteTime = 3.0f;
	[SerializeField] private float _heightOffset = 3.0f;
	[SerializeField] private float _groundDrag = 1.0f;
	[SerializeField] private float _bounceMagnitude = 0.2f;

	[SerializeField] private GameObject _collideFX;
	[SerializeField] private GameObject _explosionFX;
	[SerializeField] private Vector3 _throwConstantForce = new Vector3(100, 100, 0);

	[SerializeField] private float offsetX;
	[SerializeField] private float offsetY;

	private PhysicsMovement2 _physicsMovement;
	private CollisionHandler2 _collisionHandler;

	private bool _isDenoted;
	private Entity _owner;

	private HDirection _direction;
	public float DenoteTime { set { _denoteTime = value; } }

	private void Awake()
	{
		_physicsMovement = new PhysicsMovement2();
		_collisionHandler = new CollisionHandler2(GetComponent<Collider2D>());

		_renderTransform = transform.GetChild(0);

		_collisionHandler.CollisionListener = _physicsMovement;
		_physicsMovement.BounceMagnitude = _bounceMagnitude;
		_physicsMovement.GroundDrag = _groundDrag;
	}

	/// <summary>
	/// Call before Throw: the side offset shifts the spawn point, and Throw(target) aims from the
	/// shifted position. With HDirection.None no offset is applied.
	/// </summary>
	public void Init(Entity owner, HDirection direction = HDirection.None)
	{
		_owner = owner;
		_direction = direction;
		if(direction == HDirection.Right)
		{
			transform.position += new Vector3(offsetX, offsetY, 0);
		}
		else if(direction == HDirection.Left)
		{
			transform.position += new Vector3(-offsetX, offsetY, 0);
		}
	}

	public void Throw(Vector3 target)
	{
		Vector2 vel = GetInitVel(transform.position, target);
		_physicsMovement.VelX = vel.x;
		_physicsMovement.VelY = vel.y;
	}

	/// <summary>
	/// Fixed launch using _throwConstantForce, mirrored horizontally by the direction passed to
	/// Init.
	/// </summary>
	public void Throw()
	{
		_physicsMovement.VelX = _direction.Sign() * _throwConstantForce.x;
		_physicsMovement.VelY = _throwConstantForce.y;
	}

	/// <summary>
	/// Splits the flight into a rise to a peak _heightOffset above the start and a fall to the
	/// target height. With gravity y = -10, _heightOffset 3 and a target 6 units to the right at
	/// the same height: vy = sqrt(60) ≈ 7.75, each half takes sqrt(0.6) ≈ 0.775 s, so vx = 6 / 1.55
	/// ≈ 3.87.
	/// </summary>
	Vector2 GetInitVel(Vector2 startPos, Vector2 targetPos)
	{
        float topY = startPos.y + _heightOffset;

        //Calcualte the velocity needed to throw the object to the target at specified angle.
        Vector2 result = new Vector2();
        result.y = Mathf.Sqrt(-2 * Physics2D.gravity.y* (topY - startPos.y));
        float time1 = Mathf.Sqrt(-2 * (topY - startPos.y) / Physics2D.gravity.y);
        // A target higher than the peak leaves no fall, so the fall time is taken as zero.
        float time2 = Mathf.Sqrt(Mathf.Max(0f, -2 * (topY - targetPos.y) / Physics2D.gravity.y));
        float totalTime = time1 + time2;
        result.x = (targetPos.x - startPos.x) / totalTime;

        return result;
    }

	/// <summary>
	/// Plays the collision effect and removes the bomb without exploding.
	/// </summary>
	public override void Cancel()
	{
		_collideFX.Create(transform.position);
		Destroy(gameObject);
	}

	private void OnTriggerEnter2D(Collider2D col)
	{
		var target = col.GetComponent<ICollidable>();
		// Only a descending bomb counts as landing; such a contact sets _isDenoted, which starts
		// the fuse countdown in Update.
		if (target != null && _physicsMovement.VelY <= 0)
		{
			_collideFX.Create((Transform)null, transform.position);
			_isDenoted = true;
		}

		if (CanCollide(col))
		{
			_collisionHandler.OnTriggerEnter(col);
		}

		// Non-player bombs explode immediately on touching the player, without waiting for the
		// fuse.
		if (!_isPlayer && ColliderHelper.IsPlayer(col))
		{
			Denote();
		}
	}

	private void OnTriggerExit2D(Collider2D col)
	{
		if (CanCollide(col))
		{
			_collisionHandler.OnTriggerExit(col);
		}
	}

	private bool CanCollide(Collider2D col)
	{
		return true;
	}

	private void Update()
	{
		// The velocity is integrated first and then clipped by the collision handler, and only the
		// corrected velocity moves the transform.
		_physicsMovement.OnUpdate();
		_collisionHandler.FixPosition(ref _physicsMovement.VelX, ref _physicsMovement.VelY);

		// Bắt buộc phải gọi ở đây vì tọa độ vật lý do collisionHandler xử lý nên nếu để trong Physics component thì sẽ bị lỗi
		transform.TranslateXY(_physicsMovement.VelX * Time.deltaTime, _physicsMovement.VelY * Time.deltaTime);

		if (_isDenoted)
		{
			// _denoteTime counts down only after landing, so setting DenoteTime before then
			// changes the fuse length.
			_denoteTime -= Time.deltaTime;
			if (_denoteTime < 0)
			{
				Denote();
			}
		}

		// Hack render    
		if (!_physicsMovement.IsGrounded)
        	_renderTransform.Rotate(0, 0, RotateSpeed * Time.deltaTime);
	}

	private void Denote()
	{
		_explosionFX.Create((Transform)null, transform.position);

		// A cast with zero direction acts as a circle overlap of _radius around the bomb.
		var hits = Physics2D.CircleCastAll(transform.position, _radius, Vector2.zero);
		foreach (var col in hits)
		{
			if (!_isPlayer && ColliderHelper.IsPlayer(col.collider))
			{
				{
					Player player = MainGame.MainPlayer;
					// Damage goes to MainGame.MainPlayer, pushed away from the bomb: a player left
					// of the bomb is knocked toward the left.
					player.OnDamaged(_owner, _damage, _force, player.transform.position.x < transform.position.x ? HDirection.Left : HDirection.Right);
				}
			}
		}

		Destroy(gameObject);
	}
}
