/*
 * Plays a wind-up for the normal attack created from config: it stops the owner, triggers the
 * animation and sound, and records the player's position. After the BeginAttack clip length, a
 * chance roll or the player being in attack range starts the wrapped attack; otherwise the owner
 * resets. Once started, update and exit calls pass through to the wrapped attack.
 */
using System;
using UnityEngine;

public class PrepareAttack : Agent
{
    /// <summary>
    /// 准备攻击动作的时间
    /// </summary>
    private float _prepareAnimLength;

    private PrepareAttackData _data;

    /// <summary>
    /// 攻击动作
    /// </summary>
    private Agent _attack;

    private float _prepareTime;

    /// <summary>
    /// 是否正在攻击
    /// </summary>
    private bool _isAttacking;

    // ========================== 公开方法 ========================== //
    public PrepareAttack()
    {
    }

    public override bool IsReady
    {
        // Readiness is the wrapped attack's, so a cooling-down attack also blocks the wind-up.
        get { return _attack.IsReady; }
    }

    public override void OnStart()
    {
        _prepareAnimLength = _owner.Animator.GetLength("BeginAttack");
        _data = _config.PrepareAttackData;
        _attack = _config.CreateNormalAttack(_owner);
    }

    public override void OnEnter()
    {
        base.OnEnter();

        _owner.StopMove();

        AnimationTrigger = TriggerHelper.PreAttack;
        SoundManager.PlaySound(_data.SoundID);
        _prepareTime = _prepareAnimLength;

        _isAttacking = false;

        // Records the player's position at wind-up start, before the attack itself begins.
        _owner.PlayerAttackPos = _player.transform.position;
    }

    public override void OnExit()
    {
        base.OnExit();

        // The wrapped attack is only exited if it was entered.
        if (_isAttacking)
        {
            _attack.OnExit();
        }
    }

    public override void OnUpdate()
    {
        if (_isAttacking)
        {
            _attack.OnUpdate();
        }
        else
        {
            _prepareTime -= Time.deltaTime;
            if (_prepareTime <= 0f)
            {
                // Either condition is enough: a successful chance roll starts the attack even with
                // the player out of range.
                if (_data.AttackChance.Random()
                    || _owner.IsPlayerInAttackRange(_owner.AttackRange))
                {
                    _isAttacking = true;
                    _attack.OnEnter();
                }
                else
                {
                    _owner.OnReset();
                }
            }
        }
    }

    public override void OnOwnerUpdate()
    {
        // Runs every owner update, even during the wind-up, so the wrapped attack keeps its own
        // timers going.
        _attack.OnOwnerUpdate();
    }
}
