/*
 * Base state for being airborne after a jump: picks the jump, double-jump or double-jump-attack
 * animation, sends a PlayerJump message, and disables ground attacks and special skills. It
 * records whether the jump kept running momentum, which any navigation press cancels, and lets
 * navigation input steer in the air.
 */
using UnityEngine;

namespace Cydavia.Entity.PC {

    public class Jump : PlayerAgent {
        bool _isRunning;

        public override bool GroundAttackEnabled {
            get { return false; }
        }
        public override bool SpecialSkillEnabled {
            get { return false; }
        }
        public Jump() : base() {
        }

        public bool Running {
            get { return _isRunning; }
        }

        public override void OnEnter() {
            base.OnEnter();
            if (_player.PlayJumpSound) {
                SoundManager.PlaySound(SoundID.PlayerJump);
            }
            if (_player.IsDoubleJump) {
                _player.AnimationTrigger = _player.DoubleJumpType == DoubleJumpType.Attack ? TriggerHelper.DoubleJumpAttack : TriggerHelper.DoubleJump;
                _isRunning = false;
            } else {
                _player.AnimationTrigger = TriggerHelper.Jump;
                // Running is true only when coming straight from Run with the held navigation
                // button pointing the way the player faces. A double jump never counts as running.
                _isRunning = _player.PrevState == PlayerState.Run && _player.HoldingNavigationButtonType.Direction() == _player.Direction;
            }
            Messenger.Broadcast<Player>(EventID.PlayerJump, _player);
        }

        public override void OnNavigationButtonPressed(ControlButtonType type) {
            _isRunning = false;
            _player.ExecNavigationButton(type);
        }

        public override void OnNavigationButtonReleased(ControlButtonType type) {
             // Releasing a navigation button stops horizontal steering but does not restore the
             // running flag.
             _player.MoveDirection = HDirection.None;
        }
    }
}
