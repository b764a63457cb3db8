/*
 * Instant enemy hitbox. Construct works out the collider's world rectangle once from a spawn
 * position, checks it against the main player and deals damage if they overlap. Nothing moves and
 * no physics callbacks are used.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class EnemyStaticBullet : EnemyBullet
{
    public override bool IsStatic => true;

    public void Construct(Vector3 position, Entity owner, HDirection direction, bool forceDamage = false)
    {
        Vector3 localPosition = transform.localPosition;

        BoxCollider2D collider = GetComponent<BoxCollider2D>();
        Vector2 offset = collider.offset;
        Vector2 size = collider.size;

        float x;
        // The local position and the collider offset are mirrored when facing left. For example,
        // position x 10, local x 1, offset x 0.5 and width 2 give a rectangle from 10.5 to 12.5
        // facing right and from 7.5 to 9.5 facing left.
        if (direction.IsLeft())
        {
            x = position.x - localPosition.x - offset.x;
        }
        else
        {
            x = position.x + localPosition.x + offset.x;
        }

        float y = position.y + localPosition.y + offset.y;

        float left = x - size.x * 0.5f;
        float right = left + size.x;

        float bottom = y - size.y * 0.5f;
        float top = bottom + size.y;

        // Debug fill of the rectangle being checked.
        DebugHelper.FillRect(left, bottom, right, top, MyColor.Bullet, 0.1f);

        Player player = MainGame.MainPlayer;
        if (player != null && player.Damageable && player.IsOverlap(left, bottom, right, top))
        {
            DamageData3 damageData = GetDamageData(owner, direction);
            damageData.SetForceDamage(forceDamage);
            if (_collisionEffect != null)
            {
                damageData.SetEffectPrefab(_collisionEffect);
                damageData.SetAABB(left, bottom, right, top);
            }

            player.OnDamaged(damageData);
        }
    }
}
