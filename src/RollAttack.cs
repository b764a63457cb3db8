/*
 * Chooses between a normal attack and a roll. If the player is within the attack distance in
 * front, the normal attack from config runs. Otherwise the owner optionally winds up, then rolls
 * toward the player for a limited distance. _updateCallback holds the active phase (UpdateAttack,
 * UpdatePrepareRoll or UpdateRollAttack); OnUpdate calls it, and IsRollAttacking and OnExit
 * compare against it. The roll's damage box hits the player at most once per roll. The roll
 * cooldown ticks in OnOwnerUpdate whatever the current phase.
 */
using System;
using UnityEngine;

public class RollAttack : Agent
{
    /// <summary>
    /// 碰撞器
    /// </summary>
    private Collider2D _collider;

    private RollAttackData _data;

    /// <summary>
    /// 攻击细节
    /// </summary>
    private Agent _attack;

    /// <summary>
    /// 攻击距离
    /// </summary>
    private float _attackDistance;

    /// <summary>
    /// Vertical span of the owner collider captured in OnEnter; the front reach box uses it for the
    /// rest of the state.
    /// </summary>
    private float _y1;
    private float _y2;

    /// <summary>
    /// The roll bullet's local box, read once in OnStart; without a bullet it stays zero and no
    /// roll damage is checked.
    /// </summary>
    private float _rollBulletLeft;
    private float _rollBulletTop;
    private float _rollBulletRight;
    private float _rollBulletBottom;
    /// <summary>
    /// 滚动攻击的剩余冷却时间
    /// </summary>
    private float _rollRate;
    /// <summary>
    /// Set after the first hit so a single roll damages the player only once.
    /// </summary>
    private bool _isRollAttacked;
    /// <summary>
    /// Countdown of the wind-up before rolling.
    /// </summary>
    private float _time;

    /// <summary>
    /// 回调
    /// </summary>
    private Action _updateCallback;

    /// <summary>
    /// 滚动特效
    /// </summary>
    private ParticleSystem _rollParticleSystem;

    /// <summary>
    /// Local offset taken from the effect prefab; it is restored each time for a right-facing roll.
    /// </summary>
    private Vector3 _rollEffectPos;


    // ========================== 公开方法 ========================== //
    public RollAttack()
    {
    }

    public override bool CanBeOverlaped
    {
        get { return IsRollAttacking; }
    }

    public override bool CanBeGrabbed
    {
        get { return _owner.IsGround && !IsRollAttacking; }
    }

    public override bool IsReady
    {
        get
        {
            // With the player already in reach, readiness is the normal attack's; otherwise a roll
            // must be possible.
            if (IsCollidePlayer())
            {
                return _attack.IsReady;
            }

            return CanRollAttack();
        }
    }

    private bool IsRollReady
    {
        get { return _rollRate <= 0f; }
    }

    private bool IsRollAttacking
    {
        // Delegate equality holds when the callback was set to this instance's UpdateRollAttack.
        get { return _updateCallback == UpdateRollAttack; }
    }

    private float RollDistance
    {
        // The roll is cut short at the platform edge. For example, a configured 5 with 3 to the
        // border gives 3.
        get { return Mathf.Min(_data.RollDistance, _owner.DistanceToPlatformBorder); }
    }
    public override void OnStart()
    {
        _collider = _owner.Collider;
        _data = _config.RollAttackData;
        _attackDistance = _data.AttackDistance;
        _attack = _config.CreateNormalAttack(_owner);

        var rollBullet = _data.RollBullet;
        if (rollBullet != null)
        {
            rollBullet.GetLocalAABB(out _rollBulletLeft, out _rollBulletTop, out _rollBulletRight,
                out _rollBulletBottom);
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();

        _owner.StopMove();
        // Faces the player before the reach test, because IsCollidePlayer extends the box in the
        // facing direction.
        _owner.SetDirectionToPlayer();

        _y1 = _collider.Bottom();
        _y2 = _collider.Top();

        if (IsCollidePlayer())
        {
            OnAttack();
        }
        else
        {
            var prepareTime = _data.PrepareTime;
            if (prepareTime > 0f)
            {
                OnPrepareRoll(prepareTime);
            }
            else if (CanRollAttack())
            {
                OnRollAttack(false);
            }
            else
            {
                // If there is no wind-up and no roll is possible, _updateCallback is not set here;
                // the owner resets instead.
                _owner.OnReset();
            }
        }
    }

    public override void OnExit()
    {
        base.OnExit();

        StopRollEffect();

        // The inner attack is only exited if it was the active phase.
        if (_updateCallback == UpdateAttack)
        {
            _attack.OnExit();
        }
    }

    public override void OnUpdate()
    {
        _updateCallback();
    }

    public override void OnOwnerUpdate()
    {
        _attack.OnOwnerUpdate();

        if (_rollRate > 0f)
        {
            _rollRate -= Time.deltaTime;
        }
    }

    private void UpdateAttack()
    {
        _attack.OnUpdate();
    }

    private void UpdatePrepareRoll()
    {
        if (IsCollidePlayer())
        {
            OnAttack();
            return;
        }

        // Player contact during the wind-up switches straight to the normal attack.
        _time -= Time.deltaTime;
        if (_time <= 0f)
        {
            if (CanRollAttack())
            {
                // Passing true skips setting the Rolling trigger and restarting the effect, which
                // the wind-up already started.
                OnRollAttack(true);
            }
            else
            {
                _owner.OnReset();
            }
        }
    }

    private void UpdateRollAttack()
    {
        if (!_isRollAttacked && _data.RollBullet != null)
        {
            float x1, y1, x2, y2;
            // Converts the bullet's local box into world bounds using the owner's transform.
            _owner.transform.GetAABB(_rollBulletLeft, _rollBulletTop, _rollBulletRight, _rollBulletBottom, out x1, out y1,
                out x2, out y2);

            if (_player.IsOverlap(x1, y2, x2, y1))
            {
                _isRollAttacked = true;

                var bullet = _data.RollBullet.GetComponent<EnemyBullet>();
                _player.OnDamaged(_owner, bullet.Damage, bullet.Force, _owner.Direction);

                // The hit effect is placed at the centre of the overlap between the player's
                // collider and the bullet box.
                Vector3 intersectionCenter = _player.Collider.GetIntersectionCenter(x1, y1, x2, y2);
                EffectManager.PlayEffect(SingletonScriptableObject<EffectFactory>.Instance.DamagedEffect, intersectionCenter, false);
            }
        }
    }
    // ========================== 私有方法 ========================== //
    private bool IsCollidePlayer()
    {
        float x1, x2;
        // The reach box spans the collider plus _attackDistance on the facing side only.
        if (_owner.Direction.IsLeft())
        {
            x1 = _collider.GetLeft(_attackDistance);
            x2 = _collider.Right();
        }
        else
        {
            x1 = _collider.Left();
            x2 = _collider.GetRight(_attackDistance);
        }

        return _player.IsOverlap(x1, _y1, x2, _y2);
    }

    /// <summary>
    /// 调整当前状态是否可以进行翻滚攻击
    /// </summary>
    /// <returns></returns>
    private bool CanRollAttack()
    {
        if (!IsRollReady)
        {
            return false;
        }
        
        // The roll is allowed only if the owner can run to the end point of the roll in its facing
        // direction.
        return _owner.CanRunToPosition(_owner.transform.position.x + _owner.Direction.Sign()*RollDistance);
    }

    private void OnAttack()
    {
        StopRollEffect();

        _updateCallback = UpdateAttack;
        _attack.OnEnter();
    }

    private void OnPrepareRoll(float prepareTime)
    {
        AnimationTrigger = TriggerHelper.PrepareRoll;
        PlayRollEffect();

        _time = prepareTime;
        _updateCallback = UpdatePrepareRoll;
    }

    private void OnRollAttack(bool isRolling)
    {
        if (!isRolling)
        {
            AnimationTrigger = TriggerHelper.Rolling;
            PlayRollEffect();
        }

        // The cooldown restarts when a roll begins, not when it ends.
        _rollRate = _data.RollRate;
        _isRollAttacked = false;
        _updateCallback = UpdateRollAttack;
        // When the move completes, the roll ends and the owner turns to the player and resets.
        HMoveBy(RollDistance, _data.RollSpeed, OnRollAttackFinished);
    }

    private void OnRollAttackFinished()
    {
        StopRollEffect();
        _owner.SetDirectionToPlayer();
        _owner.OnReset();
    }

    private void PlayRollEffect()
    {
        // The effect is spawned once under the owner's transform and reused for later rolls.
        if (_rollParticleSystem == null)
        {
            var effect = _data.RollBulletEffect;
            if (effect != null)
            {
                _rollParticleSystem =
                    EffectManager.PlayEffect(effect, _owner.transform)
                        .GetComponent<ParticleSystem>();
                _rollEffectPos = effect.transform.localPosition;
            }
        }

        if (_rollParticleSystem != null)
        {
            var pos = _rollEffectPos;
            var textureSheetAnimation = _rollParticleSystem.textureSheetAnimation;
            // Facing left zeroes the x offset and turns off the U flip; facing right keeps the
            // prefab offset and flips U.
            if (_owner.Direction.IsLeft())
            {
                pos.x = 0;
                textureSheetAnimation.flipU = 0f;
            }
            else
            {
                textureSheetAnimation.flipU = 1f;
            }

            _rollParticleSystem.transform.localPosition = pos;
            _rollParticleSystem.Play();
        }
    }

    private void StopRollEffect()
    {
        if (_rollParticleSystem != null)
        {
            _rollParticleSystem.Stop();
            // Clear removes the particles already emitted, so none linger after the roll.
            _rollParticleSystem.Clear();
        }
    }
}
