/*
 * Knockback state. The player faces the damage source and is pushed away over StunDistance, then
 * stays stunned for StunDuration. After that it returns to a buffered action or stands.
 */
using System;

namespace Cydavia.Entity.PC
{
    public class Stun : PlayerAgent
    {
        public override PlayerState State
        {
            get { return PlayerState.Stun; }
        }

        float _remainTime;

        public override void OnEnter()
        {
            base.OnEnter();
            _player.StopMove();

            SoundManager.PlaySound(SoundID.PlayerStun);

            _player.AnimationTrigger = TriggerHelper.Stun;

            var damagedDirection = _player.DamagedDirection;
            _player.Direction = damagedDirection.Reverse();

            // Zero during the push, so OnUpdate waits; the move's completion callback starts the
            // countdown.
            _remainTime = 0;
            _player.HMoveBy(_config.StunDistance, _config.StunSpeed, damagedDirection, delegate
            {
                _remainTime = _config.StunDuration;
            });
        }

        public override void OnUpdate()
        {
            if (_remainTime > 0)
            {
                _remainTime -= UnityEngine.Time.deltaTime;
                if (_remainTime <= 0)
                {
                    _player.StopMove();
                    _player.UpdateDirection();
                    // A buffered action takes over; otherwise the player stands.
                    if (_player.ExecActionButton())
                    {
                    }
                    else
                    {
                        _player.OnStand();
                    }
                }
            }
        }
    }
}
