/*
 * Idle state. It stops movement, faces the current direction, sets the stand animation, then
 * resumes held or buffered input. Navigation starts a walk, losing the platform starts a fall, and
 * the gun is updated each frame.
 */
using UnityEngine;

namespace Cydavia.Entity.PC
{
    public class Stand : PlayerAgent
    {
        public override PlayerState State
        {
            get { return PlayerState.Stand; }
        }

        public override bool Shootable
        {
            get { return true; }
        }

        public override void OnEnter()
        {
            base.OnEnter();

            _player.StopMove();
            _player.UpdateDirection();
            _player.AnimationTrigger = TriggerHelper.Stand;
            _player.Animator.SetBool(TriggerHelper.Standing, true);

            if (_player.Landing)
            {
                Messenger.Broadcast(EventID.PlayerLanding, _player);
                // A listener of the landing event may already have switched state; returning
                // leaves that state in place.
                if (_isExited)
                {
                    return;
                }
            }

            if (!_player.ControlEnabled)
            {
                return;
            }

            // A running jump resumes running only if the held direction still matches. Otherwise a
            // buffered action is replayed, then a buffered navigation press.
            if (_player.PrevRunJumping && _player.HoldingNavigationButtonType.Direction() == _player.Direction)
            {
                _player.OnRun();
            }
            else if (_player.ExecActionButton())
            {
            }
            else if (_player.ExecNavigationButton())
            {
            }
        }

        public override void OnUpdate()
        {
            _player.UpdateGun();
        }

        public override void OnNavigationButtonPressed(ControlButtonType type)
        {
            _player.OnWalk();
        }

        public override bool OnActionButtonPressed(ControlButtonType type)
        {
            return _player.ExecActionButton(type);
        }

        public override void OnOutOfPlatform()
        {
            _player.OnFall();
        }

        public override void OnLostPlatform()
        {
            _player.OnFall();
        }
    }
}
