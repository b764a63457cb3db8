/*
 * Handles the downward part of a jump: after Jump's entry setup it starts the descent and times
 * how long the player has been falling. A jump press within the config's JumpMinTime switches back
 * to jumping up. For example, with JumpMinTime 0.1, a press at 0.05 s jumps up, while one at 0.2 s
 * goes to the normal action handler.
 */
using UnityEngine;

namespace Cydavia.Entity.PC {

    public class JumpDown : Jump {
        private float _jumpMinTime;
        private float _jumpTime;

        public JumpDown() {
        }
        public override PlayerState State {
            get { return PlayerState.JumpDown; }
        }
        public override void OnEnter() {
            base.OnEnter();
            _jumpMinTime = _player.Config.JumpMinTime;
            _jumpTime = 0f;
            _player.JumpDown();
        }
        public override void OnUpdate() {
            _jumpTime += Time.deltaTime;
        }
        public override bool OnActionButtonPressed(ControlButtonType type) {
            if (type.IsJump() && _jumpTime <= _jumpMinTime) {
                _player.OnJumpUp();
                return true;
            }
            return _player.ExecActionButton(type);
        }
    }
}
