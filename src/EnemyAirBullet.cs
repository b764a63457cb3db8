/*
 * Enemy projectile that damages the player once on trigger contact, using the owner's facing as
 * the knockback direction. It then runs any callback given to Init and destroys itself.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class EnemyAirBullet : MonoBehaviour
{
    [SerializeField]
    int _damage;
    [SerializeField]
    private int _force;
    private Entity _owner;
    System.Action hitPlayerCallback;

    /// <summary>
    /// Must be called before any contact, since a hit reads the owner's direction.
    /// </summary>
    public void Init(Entity owner, System.Action callback)
    {
        _owner = owner;
        hitPlayerCallback = callback;
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        if(!gameObject.activeSelf)
        {
            return;
        }
        if(ColliderHelper.IsPlayer(col))
        {
            Player player = col.GetComponent<Player>();
            // If the player cannot be hurt right now, nothing happens and the bullet stays alive.
            if (player != null && player.CanDamagedBy(BulletType.EnemyBullet) && player.Damageable)
            {
                player.OnDamaged(_owner, _damage, _force, _owner.Direction);
                if(hitPlayerCallback != null)
                {
                    hitPlayerCallback();
                }
                Destroy(gameObject);
            }
        }
    }

    private void OnDrawGizmos()
    {
        var col = GetComponent<Collider2D>();

        if (col == null)
        {
            return;
        }

        // The collider outline is drawn only in play mode.
        if (Application.isPlaying)
        {
            GizmosHelper.DrawCollider(col, Color.green);
        }
    }
}
