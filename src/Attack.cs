/*
 * Attack state. Entering stops the owner, starts the attack animation, the sound and an optional
 * effect, and restarts the clock. OnUpdate fires one bullet once the clock reaches the bullet time
 * and resets the owner at the attack time. Firing also restarts the _attackRate cooldown, which
 * only OnOwnerUpdate counts down and which gates IsReady.
 */
using UnityEngine;

public class Attack : Agent
{
    private float _attackTime;
    private float _bulletTime;
    private float _time;
    private bool _isFired;
    private float _attackRate;
    private GameObject _effect;
    public override bool IsReady
    {
        get
        {
            return _attackRate <= 0;
        }
    }

    protected override bool FallWhenLostPlatform()
    {
        return false;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        _owner.StopMove();
        AnimationTrigger = TriggerHelper.Attack;

        SoundManager.PlaySound(_config.AttackSoundID);
        GameObject effectPrefab = _config.AttackBulletEffect;
        if (effectPrefab != null)
        {
            _effect = _owner.PlayAttackEffect(effectPrefab, (effect) =>
            {
                // Clears the field only if it still holds this effect, so a late callback from an
                // older effect cannot drop a newer one.
                if (effect == _effect)
                {
                    _effect = null;
                }
            });
        }

        _attackTime = _config.AttackAttackTime;
        _bulletTime = _config.AttackBulletTime;

        _time = 0;
        _isFired = false;
    }

    public override void OnExit()
    {
        base.OnExit();

        EffectManager.DestroyEffect(ref _effect);
    }

    public override void OnUpdate()
    {
        _time += Time.deltaTime;
        if (!_isFired && _time >= _bulletTime)
        {
            _isFired = true;
            CreateAttackBullet();
            _attackRate = _config.AttackRate;
        }

        if (_time >= _attackTime)
        {
            _owner.OnReset();
        }
    }

    public override void OnOwnerUpdate()
    {
        if (_attackRate > 0)
        {
            _attackRate -= Time.deltaTime;
        }
    }

    private void CreateAttackBullet()
    {
        // A throw aimed at the player attack position is used only for Prepare attacks whose
        // bullet prefab has a BombBullet; every other case fires a straight bullet.
        if (_config.AttackType == EnemyAttackType.Prepare && _config.AttackBullet.GetComponent<BombBullet>() != null)
        {
            CreateThrowBullet(_config.AttackBullet, _owner.PlayerAttackPos);
        }
        else
        {
            CreateBullet(_config.AttackBullet);
        }
    }
}
