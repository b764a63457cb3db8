/*
 * Moves a player gun bullet along the x axis in fixed steps and decides what happens on each hit.
 * Init places and orients the bullet from a GunBulletData and must run before the first
 * FixedUpdate, which reads that data. FixedUpdate advances the bullet, shows it once it passes the
 * hide distance and ends it past Range. Hits on chests, platforms and live enemies either deal
 * damage or end the bullet. FinishBullet plays hit feedback, applies any area damage and raises
 * OnDestroyCallback.
 */
using System;
using UnityEngine;

public class BaseGunBullet : MonoBehaviour
{
    protected GunBulletData _bulletData;
    protected Entity _owner;
    protected HDirection _direction;
    /// <summary>
    /// Total distance moved since Init, compared against both the hide distance and Range.
    /// </summary>
    protected float _traveledDistance;
    protected float _hideDistance;

    public Callback OnDestroyCallback;

    /// <summary>
    /// Builds a new damage record on every read, with this bullet as the source and the collider
    /// bounds as the hit box. A BurnTime of 0 or more makes it a burn hit; the default -1 gives
    /// knockback with Force along the bullet's direction instead.
    /// </summary>
    private DamageData3 Damage
    {
        get
        {
            DamageData3 damageData = DamageData3.Create(this, _bulletData.Damage, _bulletData.Force);
            damageData.SetForceDamage(_bulletData.ForceDamage);
            if (_bulletData.BurnTime >= 0)
            {
                damageData.SetBurnTime(_bulletData.BurnTime);
            }
            else
            {
                damageData.SetForce(_bulletData.Force);
                damageData.SetDirection(_direction);
            }
            damageData.SetAABB(GetComponent<Collider2D>());
            return damageData;
        }
    }

    public virtual void Init(Vector3 spawnPosition, HDirection direction, GunBulletData gunBulletData, Entity owner, float hideDistance = 0)
    {
        _owner = owner;
        transform.position = spawnPosition;
        _direction = direction;
        // Mirrors the sprite by keeping the scale magnitude and taking the sign from the
        // direction, so a reused instance faces the new way.
        transform.SetScaleX(Mathf.Abs(transform.localScale.x) * _direction.Sign());
        _bulletData = gunBulletData;
        if (_bulletData.ShootEffect != null)
        {
            // The shoot effect is parented to the owner, so it follows the shooter rather than the
            // bullet.
            Transform effectTF = _bulletData.ShootEffect.CreateWithLocal(_owner.transform.position, direction).transform;
            effectTF.SetParent(_owner.transform);
        }

        _traveledDistance = 0;
        _hideDistance = hideDistance;
        // Hidden at spawn; FixedUpdate turns rendering on only after the bullet has moved past
        // hideDistance.
        RendererEnabled(false);
    }

    protected virtual void FixedUpdate()
    {
        MoveBullet();
        RendererEnabled(_traveledDistance > _hideDistance);
        if(_traveledDistance > _bulletData.Range)
        {
            FinishBullet();
        }
    }

    protected virtual void MoveBullet()
    {
        // Distance per physics step is Speed times the fixed step. For example, Speed 15 with a
        // 0.02 s step moves 0.3 units, so a Range of 10 is passed on the 34th step, at 10.2.
        float travelDistance = _bulletData.Speed * Time.fixedDeltaTime;
        _traveledDistance += travelDistance;
        transform.TranslateX(_direction.Sign() * travelDistance);
    }

    protected virtual void RendererEnabled(bool isEnabled)
    {
        
    }

    protected virtual void OnTriggerEnter2D(Collider2D col)
    {
        // Chests are handled before any tag check and return early. Their damage record names the
        // owner rather than the bullet as the source, and it goes back to the pool after use.
        Chest chest = col.GetComponent<Chest>();
        if (chest != null)
        {
            DamageData3 hurt = DamageData3.Create(_owner, _bulletData.Damage, _bulletData.Force, _direction);
            if (chest.OnDamaged(hurt))
            {
                FireEvent();
            }
            hurt.ReturnToPool();

            if (!_bulletData.PassThrough)
            {
                FinishBullet();
            }
            return;
        }
        AdsChest adsChest = col.GetComponent<AdsChest>();
        if (adsChest != null)
        {
            DamageData3 hurt = DamageData3.Create(_owner, _bulletData.Damage, _bulletData.Force, _direction);

            if (adsChest.OnDamaged(hurt))
            {
                FireEvent();
            }
            hurt.ReturnToPool();

            if (!_bulletData.PassThrough)
            {
                FinishBullet();
            }
            return;
        }
        // One-way is tested before platform, so a collider that matches both is governed only by
        // IgnoreOneWay.
        if (col.IsOneway())
        {
            if (!_bulletData.IgnoreOneWay)
            {
                FinishBullet();
            }
        }
        else if(col.IsPlatform())
        {
            if (!_bulletData.IgnorePlatform)
            {
                FinishBullet();
            }
        }
        else if (col.IsEnemy() && !col.GetComponent<Entity>().Died)
        {
            // Dead enemies fall through with no effect. The bullet stops only when the damage
            // landed; a pass-through bullet spawns its effect instead, offset by the effect
            // prefab's own position.
            Entity enemy = col.GetComponent<Entity>();
            bool damageSuccess = OnDealDamage(enemy);
            if (damageSuccess && !_bulletData.PassThrough)
            {
                FinishBullet();
            }
            else if(damageSuccess && _bulletData.PassThroughEffect != null)
            {
                _bulletData.PassThroughEffect.Create(transform.position + _bulletData.PassThroughEffect.transform.position)
                    .transform.SetScaleX(_direction.Sign());
            }
        }
    }

    private bool OnDealDamage(Entity entity)
    {
        // Area bullets deal nothing on contact and report success. A non pass-through one
        // therefore finishes here and deals its damage through the circle cast in FinishBullet.
        if (_bulletData.DamageRadius > 0)
        {
            return true;
        }
        if (entity.OnDamaged(Damage))
        {
            FireEvent();
            return true;
        }
        return false;
    }

    protected virtual void FinishBullet()
    {
        // Deactivating first stops further FixedUpdate and trigger calls; the rest of this method
        // still runs.
        gameObject.SetActive(false);
        if (_bulletData.HitEffect != null)
        {
            _bulletData.HitEffect.Create(transform.position + _bulletData.HitEffect.transform.position)
                .transform.SetScaleX(_direction.Sign());
        }
        
        if (_bulletData.HitSound != SoundID.None)
        {
            SoundManager.PlaySound(_bulletData.HitSound);
        }

        if (_bulletData.DamageRadius > 0)
        {
            // A cast with a zero direction returns the colliders overlapping the circle. Each
            // enemy among them gets its own damage record and may raise the mission event.
            RaycastHit2D[] results = Physics2D.CircleCastAll(transform.position, _bulletData.DamageRadius, Vector2.zero);
            for (int i = 0; i < results.Length; i++)
            {
                if (results[i].collider.IsEnemy())
                {
                    if (results[i].collider.GetComponent<Entity>().OnDamaged(Damage))
                    {
                        FireEvent();
                    }
                }
            }
        }
        // Raised last, after all effects and area damage.
        OnDestroyCallback.SafeInvoke();
    }

    private void FireEvent()
    {
        // Reports a successful shot hit to mission tracking.
        MissionManager.OnPlayerAttack(SkillTarget.Shoot);
    }

    public virtual void OnDrawGizmos()
    {
        // Draws the area damage radius as a red circle in the scene view.
        if(_bulletData != null)
        GizmosHelper.DrawCircle(transform.position, _bulletData.DamageRadius, 10f, Color.red);
    }
}
