/*
 * A breakable door that blocks movement on every side until hits from the player bring its hit
 * points to zero; it then plays a break effect and removes itself.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(BoxCollider2D))]
public class Door : ObjectBehaviour, ICollidable, IDamageable
{
    [SerializeField]
    private GameObject _destroyedEffect;
    [SerializeField]
    private int _hp = 100;

    private Animator _animator;
    private bool _isCollidable = true;

    public override ObjectType Type { get { return ObjectType.Door; } }

    protected override void Awake()
    {
        base.Awake();
        _animator = GetComponentInChildren<Animator>();
    }

    private bool OnDamaged(int damage)
    {
        // Damage is applied only while hp is above zero, and the return value says whether it was.
        // From 100, a hit of 30 leaves 70 and plays the hit animation. From 20, the same hit
        // leaves -10, which plays the break animation, spawns the effect 0.9 above the door, turns
        // off collision and destroys the object 0.1 seconds later. Hits that arrive during that
        // delay find hp at or below zero and return false.
        if (_hp > 0)
        {
            _hp -= damage;
            _animator.SetInteger(TriggerHelper.Hp, _hp);
            if (_hp <= 0)
            {
                _animator.SetTrigger(TriggerHelper.Broken);
                var pos = transform.position;
                pos.y += 0.9f;
                EffectManager.PlayEffect2(_destroyedEffect, pos);
                _isCollidable = false;
                gameObject.DelayCall(0.1f, () => Destroy(gameObject));
            }
            else
            {
                _animator.SetTrigger(TriggerHelper.BeHit);
            }
            return true;
        }
        return false;
    }

    // ICollidable
    public bool IsCollidableLeft() { return _isCollidable; }
    public bool IsCollidableTop() { return _isCollidable; }
    public bool IsCollidableRight() { return _isCollidable; }
    public bool IsCollidableBottom() { return _isCollidable; }

    public bool CanDamagedBy(ObjectType type)
    {
        return type.IsPlayer();
    }
    public bool OnDamaged(DamageData3 data)
    {
        // Ignores damage whose sender is not a Player component, even when CanDamagedBy accepted
        // the type.
        if (data.IsSenderPlayer())
        {
            return OnDamaged(data.Damage);
        }
        return false;
    }

}
