/*
 * Stops the owner, waits StandUpDelayTime, then triggers the stand-up animation and resets the
 * owner after the StandUp clip length. During the delay the owner can be overlapped, but cannot be
 * grabbed or damaged.
 */
using UnityEngine;

public class StandUp : Agent
{
    /// <summary>
    /// 站起动作的时间
    /// </summary>
    private float _standUpAnimLength;

    /// <summary>
    /// 延迟时间
    /// </summary>
    private float _delayTime;

    /// <summary>
    /// 站起时间
    /// </summary>
    private float _standUpTime;

    // ========================== 公开方法 ========================== //
    public StandUp()
    {
    }

    public override bool CanBeOverlaped
    {
        get { return true; }
    }

    public override bool Damageable
    {
        // Damage is allowed exactly when grabbing is, which is once the delay has run out.
        get { return CanBeGrabbed; }
    }

    public override bool CanBeGrabbed
    {
        get { return _delayTime <= 0f; }
    }

    public override void OnStart()
    {
        _standUpAnimLength = _owner.Animator.GetLength("StandUp");
    }

    public override void OnEnter()
    {
        base.OnEnter();

        _owner.StopMove();

        _delayTime = _config.StandUpDelayTime;
        _standUpTime = _standUpAnimLength;
        // With no delay configured, the animation starts on entry and the first update already
        // counts down the clip time.
        if (_delayTime <= 0f)
        {
            AnimationTrigger = TriggerHelper.StandUp;
        }
    }

    public override void OnUpdate()
    {
        if (_delayTime > 0f)
        {
            _delayTime -= Time.deltaTime;
            if (_delayTime <= 0f)
            {
                AnimationTrigger = TriggerHelper.StandUp;
            }

            // The frame on which the delay expires does not also count down the stand-up time.
            return;
        }

        // The stand-up countdown starts from the clip length set in OnEnter.
        _standUpTime -= Time.deltaTime;
        if (_standUpTime <= 0f)
        {
            _owner.OnReset();
        }
    }
}
