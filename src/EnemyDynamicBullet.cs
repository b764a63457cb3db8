/*
 * Enemy projectile that moves on its own and handles its own collisions. Construct places it at
 * the spawn offset of the given prefab and stores the owner and direction; subclasses move it each
 * frame. On trigger contact it damages a damageable player or an enemy that accepts enemy bullets,
 * or it is removed when it meets a solid obstacle. Every ending destroys the GameObject, in some
 * cases with an obstacle effect first.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(BoxCollider2D))]
public class EnemyDynamicBullet : EnemyBullet
{
    [SerializeField]
    private GameObject _hitObstacleEffect;

    private Entity _owner;
    private HDirection _direction;

    public override bool IsDynamic => true;

    /// <summary>
    /// Uses the prefab's local position as an offset from the current position, with x mirrored and
    /// the transform flipped when facing left. For example, an offset x of 0.5 from x 3 gives 2.5
    /// facing left and 3.5 facing right.
    /// </summary>
    public virtual void Construct(GameObject prefab, Entity owner, HDirection direction)
    {
        _owner = owner;
        _direction = direction;

        Vector3 position = transform.position;
        Vector3 offset = prefab.transform.localPosition;

        if (direction.IsLeft())
        {
            position.x -= offset.x;

            transform.SetFlipX(true);
        }
        else
        {
            position.x += offset.x;
        }

        position.y += offset.y;

        transform.position = position;
    }

    public override void Cancel()
    {
        if (_hitObstacleEffect != null)
        {
            _hitObstacleEffect.Create(transform.position);
        }

        OnCancelled();
    }

    protected void OnCancelled()
    {
        Destroy(gameObject);
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if (col.IsPlayer())
        {
            Player player = col.GetComponent<Player>();
            if (player != null && player.Damageable)
            {
                DamageData3 damageData = GetDamageData(_owner, _direction);
                // The collision effect and the hit box are attached only when a collision effect
                // prefab is set.
                if (_collisionEffect != null)
                {
                    damageData.SetEffectPrefab(_collisionEffect);
                    damageData.SetAABB(GetComponent<Collider2D>());
                }

                player.OnDamaged(damageData);

                Destroy(gameObject);
            }
        }
        else if (col.IsEnemy())
        {
            Enemy enemy = col.GetComponent<Enemy>();
            if (enemy != null && enemy.CanDamagedBy(BulletType.EnemyBullet) && enemy.Damageable)
            {
                enemy.OnDamaged(GetDamageData(_owner, _direction));

                Destroy(gameObject);
            }
        }
        else if ((IsObstacle(col) && CanCollide(col)))
        {
            if (_hitObstacleEffect != null)
            {
                _hitObstacleEffect.Create(transform.position);
            }
            OnCancelled();
        }
    }

    /// <summary>
    /// Chests count as obstacles whatever their tag; other colliders need the Platform or Obstacle
    /// tag.
    /// </summary>
    private bool IsObstacle(Collider2D col)
    {
        Chest chest = col.GetComponent<Chest>();
        if (chest != null)
        {
            return true;
        }
        return col.tag == Constants.Platform || col.tag == Constants.Obstacle;
    }

    /// <summary>
    /// A platform stops the bullet only if it is not one-way, an ObstacleBehaviour always does, and
    /// an ICollidable does if either side is collidable. Any other collider, including a chest with
    /// none of these components, lets the bullet pass.
    /// </summary>
    private bool CanCollide(Collider2D col)
    {
        Platform platform = col.GetComponent<Platform>();
        if (platform != null)
        {
            return !platform.IsOneway();
        }

        ObstacleBehaviour obstacle = col.GetComponent<ObstacleBehaviour>();
        if (obstacle != null)
        {
            return true;
        }

        ICollidable collidable = col.GetComponent<ICollidable>();
        if (collidable != null)
        {
            return collidable.IsCollidableLeft() || collidable.IsCollidableRight();
        }

        return false;
    }
}
