/*
 * Slides the player down a slope collider. On entry the player moves at an angle of 90 minus
 * SlipAngle (for example, 30 gives 60). Leaving that collider turns into a jump-down.
 */
using UnityEngine;

namespace Cydavia.Entity.PC
{
    public class Slip : PlayerAgent
    {
        private Collider2D _bottomCollider;
        public override PlayerState State
        {
            get { return PlayerState.Slip; }
        }
        public override void OnEnter()
        {
            base.OnEnter();
            _bottomCollider = _player.SlipCollider;
            bool isRight = _player.transform.position.x >= _bottomCollider.transform.position.x;
            // 1 when the player is at or right of the collider's centre, else 0.
            var direction = (HDirection)(isRight ? 1 : 0);
            _player.DMoveDown(90 - _config.SlipAngle, _config.SlipSpeed, _config.SlipAcc, direction);
        }

        public override void OnExitEnemy(Collider2D enemy)
        {
            if (enemy == _bottomCollider)
            {
                _player.OnJumpDown();
            }
        }

        public override void OnNavigationButtonPressed(ControlButtonType type)
        {
            _player.Direction = type.Direction();
        }
    }
}
