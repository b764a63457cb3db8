/*
 * Turns a normal gun into a flamethrower. Shoot applies the base ammo and fire-rate rules but
 * spawns no normal bullets. Instead it shows a flame particle effect and a damaging flame-bullet
 * object, both following the player. A three-state machine advanced in Update runs the flame. The
 * effect plays for FlameDuration, then stops while the bullet stays active for
 * FlameColliderDuration more, then the bullet is hidden. Leaving the ground cancels everything at
 * once. Turning around replaces the effect with one that faces the new way.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class GunFlameComponent : GunNormalComponent
{
    private static readonly float FlameDuration = 1f;
    private static readonly float FlameColliderDuration = 0.2f;

    private enum State
    {
        Idle,
        FlameOnColliderOn,
        FlameOffColliderOn
    }

    private Vector3 _offset;
    private HDirection _direction = HDirection.Right;
    private float _flameTime;
    private float _flameColliderTime;
    private Transform _flameTransform;
    private Transform _flameBullet;
    private State _currentState;

    /// <summary>
    /// Caches the effect prefab's local position, which Update mirrors by facing to place the flame
    /// next to the player.
    /// </summary>
    public override void Contruct(GunData data)
    {
        base.Contruct(data);
        _offset = SingletonScriptableObject<EffectFactory>.Instance.FlameGunEffect.transform.localPosition;
    }

    public override void Shoot(Transform target, Vector3 offset, HDirection direction, float hideDistance = 0)
    {
        // The same ammo and rate checks as base Shoot, so the flame starts only when base fires
        // and spends ammo.
        if (RemainAmmo <= 0 || !ReadyToShoot)
        {
            return;
        }
        base.Shoot(target, offset, direction, hideDistance);
        
        // Each accepted shot resets both timers and returns to the first phase. Shooting again
        // keeps the flame going from zero.
        _direction = direction;
        LazyInit();
        _flameBullet.gameObject.SetActive(true);
        
        _flameTime = 0f;
        _flameColliderTime = 0f;
        _currentState = State.FlameOnColliderOn;
    }

    /// <summary>
    /// The effect is created facing the current direction and is not re-flipped later;
    /// OnChangeDirection replaces it instead. The bullet object is created once and reused, and its
    /// facing is updated on every call.
    /// </summary>
    private void LazyInit()
    {
        if (_flameTransform == null)
        {
            _flameTransform = SingletonScriptableObject<EffectFactory>.Instance.FlameGunEffect.Create().transform;
            _flameTransform.SetScaleX(_direction.IsRight() ? 1f : -1f);
        }
        if (_flameBullet == null)
        {
            _flameBullet = SingletonScriptableObject<PrefabFactory>.Instance.FlameBullet.Create().transform;
            _flameBullet.GetComponent<GunFlameBullet>().Init(_player);
        }
        _flameBullet.SetScaleX(_direction.Sign());
    }

    /// <summary>
    /// Left empty so that base Shoot spends ammo and cooldown without spawning normal bullets.
    /// </summary>
    protected override void SpawnBullet(Transform target, Vector3 offset, HDirection direction, float hideDistance = 0, float delay = 0)
    {
    }

    public override void Update()
    {
        base.Update();
        switch (_currentState)
        {
            case State.Idle:
                // Returning here skips the ground and direction checks and the repositioning. That
                // keeps OnJumpUp from running before Shoot has created the flame bullet.
                return;
            
            case State.FlameOnColliderOn:
                _flameTime += Time.deltaTime;
                if (_flameTime >= FlameDuration)
                {
                    OnStopFlame();
                }
                break;
            
            case State.FlameOffColliderOn:
                _flameColliderTime += Time.deltaTime;
                if (_flameColliderTime >= FlameColliderDuration)
                {
                    OnStopFiring();
                }
                break;
        }
        if (!_player.IsGround)
        {
            OnJumpUp();
        }
        
        if (_player.Direction != _direction)
        {
            _direction = _player.Direction;
            OnChangeDirection();
        }

        if (_flameTransform != null)
        {
            // Mirrors the horizontal offset by facing: with an offset x of 0.5, facing left places
            // the effect at -0.5 from the player.
            _flameTransform.position = _player.transform.position + new Vector3(_offset.x * _direction.Sign(), _offset.y);
        }
        if (_flameBullet != null)
        {
            _flameBullet.position = _player.transform.position;
        }
    }

    private void OnChangeDirection()
    {
        if (_flameTransform != null)
        {
            // Only replaces the effect while one exists. In the collider-only phase the effect is
            // already gone, so just the bullet's scale follows Update's repositioning.
            _flameTransform.GetComponent<GunFlameScript>().Stop();
            _flameTransform = null;
            LazyInit();
        }
    }

    private void OnStopFlame()
    {
        _currentState = State.FlameOffColliderOn;
        // Stop lets the particles fade before the effect destroys itself. Nulling the reference
        // detaches it from this gun right away.
        _flameTransform.GetComponent<GunFlameScript>().Stop();
        _flameTransform = null;
    }

    private void OnStopFiring()
    {
        _currentState = State.Idle;
        _flameBullet.gameObject.SetActive(false);
    }

    private void OnJumpUp()
    {
        _currentState = State.Idle;
        if (_flameTransform != null)
        {
            _flameTransform.GetComponent<GunFlameScript>().Stop();
            _flameTransform = null;
        }
        _flameBullet.gameObject.SetActive(false);
    }
}
