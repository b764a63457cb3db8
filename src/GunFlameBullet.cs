/*
 * Flame hitbox that damages every overlapping enemy on each physics step the contact lasts; Init
 * must set the owner first. Its direction always follows the owner's current facing.
 */
using UnityEngine;

public class GunFlameBullet : MonoBehaviour
{
    [SerializeField]
    private int _damage;
    [SerializeField]
    private int _force;
    [SerializeField]
    private float _burnTime;

    private Entity _owner;
    private HDirection _direction => _owner.Direction;

    public void Init(Entity owner)
    {
        _owner = owner;
    }

    /// <summary>
    /// Uses the same rule as the gun bullets: a burn time of 0 or more burns, and a negative value
    /// gives knockback along the owner's facing.
    /// </summary>
    private DamageData3 Damage
    {
        get
        {
            DamageData3 damageData = DamageData3.Create(this, _damage, _force);
            if (_burnTime >= 0)
            {
                damageData.SetBurnTime(_burnTime);
            }
            else
            {
                damageData.SetForce(_force);
                damageData.SetDirection(_direction);
            }
            damageData.SetAABB(GetComponent<Collider2D>());
            return damageData;
        }
    }

    private void OnTriggerStay2D(Collider2D col)
    {
        // Chest and AdsChest colliders return early, so the enemy branch never runs for them.
        Chest chest = col.GetComponent<Chest>();
        if (chest != null)
        {
            DamageData3 hurt = DamageData3.Create(_owner, _damage, _force, _direction);
            
            hurt.ReturnToPool();
            
            return;
        }
        AdsChest adsChest = col.GetComponent<AdsChest>();
        if (adsChest != null)
        {
            DamageData3 hurt = DamageData3.Create(_owner, _damage, _force, _direction);
            
            hurt.ReturnToPool();
            
            return;
        }
        if (col.IsEnemy())
        {
            Entity entity = col.GetComponent<Entity>();
            entity.OnDamaged(Damage);
        }
    }
}
