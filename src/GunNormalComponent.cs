/*
 * Runs a standard ammo-based gun. It keeps ammo and the fire-rate cooldown, spawns pooled bullets
 * for single shots or staggered vertical spreads, and every few shots mixes in a pooled special
 * bullet. Contruct must run first, because it builds the pools and spread offsets from GunData.
 * Update counts the cooldown down, Reload refills ammo, and Shoot spends one round per accepted
 * trigger pull.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class GunNormalComponent : GunComponent
{
    private GunData _gunData;

    private int _maxAmmo;
    private int _remainAmmo;
    
    private float _shootRateCD;

    private int _specialBulletCD;

    private BasePool _bulletPool;
    private BasePool _specialBulletPool;
    private Vector3[] _deltaSpawnPoint;

    public override int MaxAmmo
    {
        get { return _maxAmmo; }
        set { _maxAmmo = value; }
    }
    public override int RemainAmmo { get { return _remainAmmo; } }
    
    public override bool OutOfAmmo { get { return _remainAmmo == 0; } }
    public override bool ReadyToShoot { get { return _shootRateCD <= 0; } }
    public override bool Automatic { get { return _gunData.Automatic; } }

    public override GunData GunData { get { return _gunData; } }

    /// <summary>
    /// Ammo starts at zero, so Reload must be called before the first shot. The cooldown starts at
    /// ShootRate, so the first shot also waits one full interval.
    /// </summary>
    public override void Contruct(GunData data)
    {
        _gunData = data;

        _maxAmmo = data.Ammo;
        _remainAmmo = 0;

        _shootRateCD = data.ShootRate;

        if (_bulletPool != null)
        {
            _bulletPool.Destroy();
        }

        if (data.NormalBullet.BulletPrefab != null)
        {
            _bulletPool = new BasePool(data.NormalBullet.BulletPrefab, 5);
        }

        // Spreads the bullets evenly from +half to -half the range. With 3 bullets and a range of
        // 2, spanY is 1, height is 1, and the offsets are 1, 0 and -1.
        if (data.NumBulletPerShot > 1)
        {
            _deltaSpawnPoint = new Vector3[data.NumBulletPerShot];
            var spanY = data.MultiShotRangeY / 2;
            var height = data.MultiShotRangeY / (data.NumBulletPerShot - 1);
            for (int i = 0; i < data.NumBulletPerShot; i++)
            {
                _deltaSpawnPoint[i] = new Vector3(0, spanY - i * height, 0);
            }
        }

        if (_specialBulletPool != null)
        {
            _specialBulletPool.Destroy();
            _specialBulletPool = null;
        }

        if (data.SpecialBullet.BulletPrefab != null)
        {
            // Counts shots until the next special bullet, rolled from SpecialBulletRate.
            _specialBulletCD = data.SpecialBulletRate.Random;
            _specialBulletPool = new BasePool(data.SpecialBullet.BulletPrefab, 2);
        }
    }

    public override void Update()
    {
        if (_shootRateCD > 0)
        {
            _shootRateCD -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Does nothing for guns with MaxAmmo of 0 or less. A negative ammo value (the default) fills
    /// to MaxAmmo. AmmoChanged fires only when the count actually changes.
    /// </summary>
    public override void Reload(int ammo = -1)
    {
        if (_maxAmmo <= 0) return;

        var newAmmo = ammo >= 0 ? ammo : _maxAmmo;
        if (newAmmo != _remainAmmo)
        {
            _remainAmmo = newAmmo;
            AmmoChanged();
        }
    }

    public override void Shoot(Transform target, Vector3 offset, HDirection direction, float hideDistance = 0)
    {
        if (_remainAmmo <= 0 || _shootRateCD > 0)
        {
            return;
        }

        if (_gunData.SpecialBullet.BulletPrefab != null)
        {
            // The special bullet fires when the counter drops below zero. If the roll was 2, the
            // third shot fires it, and then the counter is rolled again.
            _specialBulletCD -= 1;
            if (_specialBulletCD < 0)
            {
                if (_gunData.SpecialBullet.ShootSound != SoundID.None) 
                {
                    SoundManager.PlaySound(_gunData.SpecialBullet.ShootSound);
                }
                SpawnSpecialBullet(target, offset, direction, hideDistance);
                _specialBulletCD = _gunData.SpecialBulletRate.Random;
            }
        }
        
        if (_gunData.NormalBullet.BulletPrefab != null)
        {
            if (_gunData.NormalBullet.ShootSound != SoundID.None) 
            {
                SoundManager.PlaySound(_gunData.NormalBullet.ShootSound);
            }

            if (_gunData.NumBulletPerShot > 1)
            {
                for (int i = 0; i < _gunData.NumBulletPerShot; i++)
                {
                    // Adds random jitter of up to one slot height, range divided by count, on top
                    // of each fixed offset. Each bullet is delayed MultiShotRate times its index,
                    // which staggers the volley.
                    var delta = Random.Range(-1f, 1) * (_gunData.MultiShotRangeY / _gunData.NumBulletPerShot);
                    SpawnBullet(target, offset + _deltaSpawnPoint[i] + Vector3.up * delta, direction, hideDistance, _gunData.MultiShotRate * i);
                }
            }
            else
            {
                SpawnBullet(target, offset, direction, hideDistance);
            }
        }
        
        // Cooldown and ammo are charged once per Shoot, whatever the number of bullets, and even
        // when a prefab is missing.
        _shootRateCD = _gunData.ShootRate;
        
        _remainAmmo -= 1;
        AmmoChanged();
    }

    protected virtual void SpawnBullet(Transform target, Vector3 offset, HDirection direction, float hideDistance = 0, float delay = 0)
    {
        // Reschedules itself with zero delay through DOTween in the late update. target.position
        // is read when the delay ends, not when the gun fires.
        if (delay > 0)
        {
            DOVirtual.DelayedCall(delay, () =>
            {
                SpawnBullet(target, offset, direction, hideDistance);
            }).SetUpdate(UpdateType.Late);
            return;
        }
        
        var bullet = _bulletPool.GetObject().GetComponent<BaseGunBullet>();
        bullet.Init(
            target.position + offset,
            direction,
            _gunData.NormalBullet,
            _player,
            hideDistance);
        // Pooled bullets keep their callback between uses, so the return-to-pool hook is attached
        // only the first time an object comes out of the pool.
        if (bullet.OnDestroyCallback == null)
        {
            bullet.OnDestroyCallback = () => 
            { 
                _bulletPool.ReturnObject(bullet.gameObject);
            };
        }
    }

    private void SpawnSpecialBullet(Transform target, Vector3 offset, HDirection direction, float hideDistance = 0, float delay = 0)
    {
        if (delay > 0)
        {
            DOVirtual.DelayedCall(delay, () =>
            {
                SpawnSpecialBullet(target, offset, direction, hideDistance);
            }).SetUpdate(UpdateType.Late);
            return;
        }
        
        var bullet = _specialBulletPool.GetObject().GetComponent<BaseGunBullet>();
        bullet.Init(
            target.position + offset,
            direction,
            _gunData.SpecialBullet,
            _player,
            hideDistance);
        if (bullet.OnDestroyCallback == null)
        {
            bullet.OnDestroyCallback = () => 
            { 
                _specialBulletPool.ReturnObject(bullet.gameObject);
            };
        }
    }

    /// <summary>
    /// Destroys and drops both pools. Contruct must run again before the next shot.
    /// </summary>
    public override void DestroyGun()
    {
        if (_bulletPool != null)
        {
            _bulletPool.Destroy();
            _bulletPool = null;
        }
        if (_specialBulletPool != null)
        {
            _specialBulletPool.Destroy();
            _specialBulletPool = null;
        }
    }
}
