/*
 * Handles the player dropping through the air without a jump input: plays the jump animation,
 * refreshes facing and starts a downward jump. Navigation input steers while airborne, and action
 * buttons go to the player's normal handler.
 */
using UnityEngine;

namespace Cydavia.Entity.PC {

    public class Fall : PlayerAgent {
        public Fall() {
        }
        public override PlayerState State {
            get { return PlayerState.Fall; }
        }
        public override void OnEnter() {
            base.OnEnter();
            _player.AnimationTrigger = TriggerHelper.Jump;
            _player.UpdateDirection();
            _player.JumpDown();
        }
        public override void OnNavigationButtonPressed(ControlButtonType type) {
            _player.ExecNavigationButton(type);
        }
        public override void OnNavigationButtonReleased(ControlButtonType type) {
            // Releasing any navigation button stops horizontal steering; the fall itself
            // continues.
            _player.MoveDirection = HDirection.None;
        }
        public override bool OnActionButtonPressed(ControlButtonType type) {
            return _player.ExecActionButton(type);
        }
    }
}
