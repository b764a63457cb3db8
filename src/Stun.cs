/*
 * Stops the owner, plays the stun sound and animation, and resets the owner after StunTime.
 */
using UnityEngine;

public class Stun : Agent
{
    /// <summary>
    /// 眩晕的剩余时间
    /// </summary>
    private float _remainTime;

    // ========================== 公开方法 ========================== //
    public Stun()
    {
    }

    public override void OnEnter()
    {
        base.OnEnter();

        _owner.StopMove();
        // Alternates between the two stun animations when the owner was already stunned and the
        // last trigger was Stun1.
        if (_owner.PrevStunning && AnimationTrigger == TriggerHelper.Stun1)
        {
            AnimationTrigger = TriggerHelper.Stun2;
        }
        else
        {
            AnimationTrigger = TriggerHelper.Stun1;
        }
        SoundManager.PlaySound(_config.StunSoundID);
        _remainTime = _config.StunTime;
    }

    public override void OnUpdate()
    {
        _remainTime -= Time.deltaTime;
        if (_remainTime <= 0f)
        {
            _owner.OnReset();
        }
    }
}
