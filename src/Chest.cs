using UnityEngine;

/// <summary>
/// A breakable crate. Each hit from the player counts once, whatever its damage (flames and
/// special skills are kept off chests by the attacks themselves); the hit that uses up HitCount
/// breaks it, spreads its loot, and the crate goes DestroyDelay seconds later.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class Chest : ObjectBehaviour, IDamageable
{
    [SerializeField]
    private int _hitCount = 3;

    [SerializeField]
    private EnemyItem _item = new EnemyItem();

    [SerializeField]
    private GameObject _brokenEffect;

    [SerializeField]
    private float _destroyDelay = 0.5f;

    private Animator _animator;
    private int _remainHits;

    protected override void Awake()
    {
        base.Awake();
        _animator = GetComponentInChildren<Animator>();
        _remainHits = Mathf.Max(_hitCount, 1);
    }

    public bool CanDamagedBy(ObjectType type)
    {
        return type.IsPlayer();
    }

    /// <summary>
    /// Only hits sent by the player count; hits on a broken chest are refused.
    /// </summary>
    public bool OnDamaged(DamageData3 data)
    {
        if (_remainHits <= 0 || !data.IsSenderPlayer())
        {
            return false;
        }

        _remainHits--;
        if (_animator != null)
        {
            _animator.SetInteger(TriggerHelper.Hp, _remainHits);
        }

        if (_remainHits <= 0)
        {
            Break();
        }
        else if (_animator != null)
        {
            _animator.SetTrigger(TriggerHelper.BeHit);
        }
        return true;
    }

    private void Break()
    {
        if (_animator != null)
        {
            _animator.SetTrigger(TriggerHelper.Broken);
        }
        _collider.enabled = false;

        var position = new Vector3(ColliderHelper.Center(_collider), ColliderHelper.Top(_collider), transform.position.z);
        if (_brokenEffect != null)
        {
            EffectManager.PlayEffect2(_brokenEffect, position);
        }
        ItemSpread.SpreadItem(position, _item);

        Destroy(gameObject, _destroyDelay);
    }
}
