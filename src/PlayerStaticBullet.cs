/*
 * Deals instant damage to everything inside a box instead of moving. Each Construct overload
 * computes the box from this object at a given position and facing and visits each damageable
 * collider in it. It sends pooled damage data to each target that accepts the owner, and returns
 * how many hits took effect. AreaDamage does the same around the owner from any prefab, with a
 * caller-supplied filter.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class PlayerStaticBullet : PlayerBullet
{
    public override bool Static
    {
        get { return true; }
    }

    public int Construct(Player owner, Vector3 position, HDirection direction,
        GameObject damageEffectPrefab, bool isForceDamage, bool isSpecialSkill = false, bool isCritical = false)
    {
        // Uses the configured Damage. The next overload also takes Force from configuration, and
        // the third takes both as arguments.
        return Construct(owner, position, direction, Damage, damageEffectPrefab, isForceDamage, isSpecialSkill, isCritical);
    }

    public int Construct(Player owner, Vector3 position, HDirection direction, int damage,
        GameObject damageEffectPrefab, bool isForceDamage, bool isSpecialSkill = false, bool isCritical = false)
    {
        float left, bottom, right, top;
        int count = 0;

        BulletHelper.GetAABB(gameObject, position, direction, out left, out bottom, out right, out top);
        DebugHelper.FillRect(left, bottom, right, top, MyColor.Bullet, 0.1f);

        BulletHelper.TraverseDamageableObjects(left, bottom, right, top, (collider, iDamageable) =>
        {
            bool shouldDamage = true;
            // Special skills skip chests.
            if (isSpecialSkill && collider.HasComponent<Chest>())
            {
                shouldDamage = false;
            }
            if (shouldDamage && iDamageable.CanDamagedBy(owner.Type))
            {
                var data = DamageData3.Create(owner, damage, Force, isForceDamage, isSpecialSkill, isCritical);
                
                if (direction.IsNone())
                {
                    // With no facing, targets are pushed away from the owner: a collider left of
                    // the owner gets Left, any other gets Right.
                    data.SetDirection(collider.transform.position.x < owner.transform.position.x ? Direction.Left : Direction.Right);
                }
                else
                {
                    data.SetDirection(direction);
                }

                if (damageEffectPrefab != null)
                {
                    data.SetEffectPrefab(damageEffectPrefab);
                }
                data.SetAABB(left, bottom, right, top);
                // Counts only the hits that OnDamaged reports as applied.
                if (iDamageable.OnDamaged(data))
                {
                    count++;
                }
                // The damage data is pooled and is returned after each target. It must not be kept
                // after OnDamaged returns.
                data.ReturnToPool();
            }
            
            return true;
        });
        return count;
    }
    
    public int Construct(Player owner, Vector3 position, HDirection direction, int damage, int force,
        GameObject damageEffectPrefab, bool isForceDamage, bool isSpecialSkill = false, bool isCritical = false)
    {
        float left, bottom, right, top;
        int count = 0;

        BulletHelper.GetAABB(gameObject, position, direction, out left, out bottom, out right, out top);
        DebugHelper.FillRect(left, bottom, right, top, MyColor.Bullet, 0.1f);

        BulletHelper.TraverseDamageableObjects(left, bottom, right, top, (collider, iDamageable) =>
        {
            bool shouldDamage = true;
            if (isSpecialSkill && collider.HasComponent<Chest>())
            {
                shouldDamage = false;
            }
            if (shouldDamage && iDamageable.CanDamagedBy(owner.Type))
            {
                var data = DamageData3.Create(owner, damage, force, isForceDamage, isSpecialSkill, isCritical);
                
                if (direction.IsNone())
                {
                    data.SetDirection(collider.transform.position.x < owner.transform.position.x ? Direction.Left : Direction.Right);
                }
                else
                {
                    data.SetDirection(direction);
                }

                if (damageEffectPrefab != null)
                {
                    data.SetEffectPrefab(damageEffectPrefab);
                }
                data.SetAABB(left, bottom, right, top);
                if (iDamageable.OnDamaged(data))
                {
                    count++;
                }
                data.ReturnToPool();
            }
            
            return true;
        });
        return count;
    }
    
    /// <summary>
    /// The box is built around the owner's position from bulletPrefab. The damage is never a
    /// special-skill or critical hit, and the target check always uses the Player type.
    /// </summary>
    public static void AreaDamage(Player owner, GameObject bulletPrefab, int damage, int force,
        GameObject damageEffectPrefab, bool forceDamage,
        Func<Collider2D, bool> accept)
    {
        float left, bottom, right, top;

        BulletHelper.GetAABB(bulletPrefab, owner.transform.position, out left, out bottom, out right, out top);
        DebugHelper.FillRect(left, bottom, right, top, MyColor.Bullet, 0.1f);

        BulletHelper.TraverseDamageableObjects(left, bottom, right, top, (collider, iDamageable) =>
        {
            if (accept(collider) && iDamageable.CanDamagedBy(ObjectType.Player))
            {
                var data = DamageData3.Create(owner, damage, force, forceDamage, false, false);
                data.SetDirection(collider.transform.position.x < owner.transform.position.x ? Direction.Left : Direction.Right);
                if (damageEffectPrefab != null)
                {
                    data.SetEffectPrefab(damageEffectPrefab);
                }
                data.SetAABB(left, bottom, right, top);
                iDamageable.OnDamaged(data);
                data.ReturnToPool();
            }
        });
    }
}
