/*
 * Backward drift after an air attack hit, shown with the jump animation: the player is pushed back
 * by AirBackwardMove and, once AirBackwardTime of scaled game time has passed, switched to
 * falling.
 */
using UnityEngine;

namespace Cydavia.Entity.PC
{
    public class AirBackward : PlayerAgent
    {
        public override PlayerState State { get { return PlayerState.AirBackward; } }

        private float _time;

        public override void OnEnter()
        {
            base.OnEnter();
            _player.StopMove();
            _player.AnimationTrigger = TriggerHelper.Jump;
            _time = _player.AirBackwardTime;
            _player.MoveBackward(_player.AirBackwardMove);
        }

        public override void OnUpdate()
        {
            _time -= Time.deltaTime;
            if (_time <= 0)
                _player.OnFall();
        }
    }
}
