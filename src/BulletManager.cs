/*
 * Central spawning for bullets and projectiles. Player bullets and static enemy bullets are passed
 * to Construct on the prefab's own component, and this class does not instantiate them. Dynamic
 * enemy, air, bomb and fire bullets are instantiated first. The dynamic, bomb and fire bullets go
 * under the parent set beforehand through ParentTransform.
 */
using UnityEngine;

public static class BulletManager
{
    private static Transform _parentTransform;

    public static Transform ParentTransform
    {
        set { _parentTransform = value; }
    }

    /// <summary>
    /// Only prefabs whose PlayerBullet reports Static are handled; their Construct result is
    /// returned, and anything else yields 0. The three overloads differ only in whether damage and
    /// force are passed through.
    /// </summary>
    public static int CreatePlayerBullet(GameObject prefab, Player owner, Vector3 position, HDirection direction, GameObject damageEffectPrefab = null, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        var bullet = prefab.GetComponent<PlayerBullet>();

        if (bullet.Static)
        {
            var staticBullet = (PlayerStaticBullet)bullet;
            return staticBullet.Construct(owner, position, direction, damageEffectPrefab, isForceDamage, isSpecialSkill, isCritical);
        }

        return 0;
    }

    public static int CreatePlayerBullet(GameObject prefab, Player owner, Vector3 position, HDirection direction, int damage, GameObject damageEffectPrefab = null, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        var bullet = prefab.GetComponent<PlayerBullet>();

        if (bullet.Static)
        {
            var staticBullet = (PlayerStaticBullet)bullet;
            return staticBullet.Construct(owner, position, direction, damage, damageEffectPrefab, isForceDamage, isSpecialSkill, isCritical);
        }

        return 0;
    }

    public static int CreatePlayerBullet(GameObject prefab, Player owner, Vector3 position, HDirection direction, int damage, int force, GameObject damageEffectPrefab = null, bool isForceDamage = false, bool isSpecialSkill = false, bool isCritical = false)
    {
        var bullet = prefab.GetComponent<PlayerBullet>();

        if (bullet.Static)
        {
            var staticBullet = (PlayerStaticBullet)bullet;
            return staticBullet.Construct(owner, position, direction, damage, force, damageEffectPrefab, isForceDamage, isSpecialSkill, isCritical);
        }

        return 0;
    }

    public static void CreateEnemyBullet(GameObject prefab, Vector3 position, Entity owner, HDirection direction, bool forceDamage = false)
    {
        var bullet = prefab.GetComponent<EnemyBullet>();

        // Static bullets are constructed from the prefab component at the given position; dynamic
        // ones get a new instance that also receives the prefab. A bullet that is neither is
        // ignored.
        if (bullet.IsStatic)
        {
            var staticBullet = (EnemyStaticBullet)bullet;
            staticBullet.Construct(position, owner, direction, forceDamage);
        }
        else if (bullet.IsDynamic)
        {
            var currentBullet = prefab.Create(_parentTransform, position);
            var dynamicBullet = currentBullet.GetComponent<EnemyDynamicBullet>();
            dynamicBullet.Construct(prefab, owner, direction);
        }
    }

    public static readonly Vector3 OffsetFireBullet = new Vector3(0, 0);

    /// <summary>
    /// The prefab's world x acts as a horizontal offset from the owner, mirrored by facing, while y
    /// stays at the owner's: owner x 10 with prefab x 1.5 spawns at 11.5 facing right and at 8.5
    /// otherwise.
    /// </summary>
    public static GameObject CreateEnemyAirBullet(GameObject prefab, Entity owner, System.Action callback)
    {
        var bullet = UnityEngine.Object.Instantiate(prefab).GetComponent<EnemyAirBullet>();
        bullet.Init(owner, callback);
        Vector3 position = owner.transform.position;
        if(owner.Direction == HDirection.Right)
        {
            position.x += prefab.transform.position.x;
        }
        else
        {
            position.x -= prefab.transform.position.x;
        }
        bullet.transform.position = position;
        return bullet.gameObject;
    }

    public static void CreateThrowBombBullet(GameObject prefab, Vector3 position, Entity owner, HDirection direction, Vector3 throwDestination)
    {
        var bullet = prefab.Create((Transform)null, position).GetComponent<BombBullet>();
        // Init must come before Throw, because Init shifts the spawn position and Throw aims from
        // the current position.
        bullet.Init(owner, direction);
        bullet.Throw(throwDestination);
    }


    public static void CreateBombBullet(GameObject prefab, Vector2 position, Entity owner)
    {
        var obj = prefab.Create(_parentTransform, position);
        var behaviour = obj.GetComponent<EnemyBombBullet>();

        // The landing effect plays on the owner, not at the bomb's spawn point.
        EffectManager.PlayLandingEffect(owner.transform);
        behaviour.Construct(owner);
    }

    public static void CreateFireBullet(Enemy target, Vector3 position, Platform platform = null)
    {
        var go = PrefabFactory.Instance.FireBullet;
        // OffsetFireBullet is zero, so the fireball spawns exactly at position, which Construt
        // also receives unshifted.
        GameObject bullet = go.Create(_parentTransform, position + OffsetFireBullet);

        var fireball = bullet.GetComponent<FireBullet>();

        fireball.Construt(target, position, platform);
    }
}
