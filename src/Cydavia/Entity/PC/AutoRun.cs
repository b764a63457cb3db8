/*
 * Scripted walk in which the player can't be damaged: the player walks horizontally to the x given
 * to Construct at the configured walk speed, then the stored callback runs. Construct has to be
 * called before the state is entered, since OnEnter reads _endX and _callback.
 */
using System;

namespace Cydavia.Entity.PC
{
    public class AutoRun : PlayerAgent
    {
        public override PlayerState State { get { return PlayerState.AutoRun; } }
        public override bool Damageable { get { return false; } }

        private float _endX;
        private Action _callback;

        public void Construct(float endX, Action callback)
        {
            _endX = endX;
            _callback = callback;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _player.AnimationTrigger = TriggerHelper.Walk;
            _player.Animator.SetBool(TriggerHelper.Standing, false);
            _player.HMoveTo(_endX, _config.WalkSpeed, () =>
            {
                _callback.SafeInvoke();
            });
        }
    }
}
