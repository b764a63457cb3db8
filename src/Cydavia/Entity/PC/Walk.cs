using UnityEngine;

namespace Cydavia.Entity.PC
{
    /// <summary>
    /// Walking state. A run starts when the player walks again within WalkToRunMaxTime of the
    /// run start time: the moment the previous walk (or run) began. Player keeps that time while
    /// walking goes on to standing or running, so a quick release and press in the same direction
    /// (a double tap) runs; any other exit from walking clears it to -1. PlayerState has no walk
    /// value, so State stays None: a jump from walking is not a running jump.
    /// </summary>
    public class Walk : PlayerAgent
    {
        private float _runStartTime = -1f;
        private HDirection _runDirection = HDirection.None;

        public override bool Shootable
        {
            get { return true; }
        }

        /// <summary>
        /// Player sets Time.time when a run starts and -1 to forget it.
        /// </summary>
        public void SetRunStartTime(float time)
        {
            _runStartTime = time;
            _runDirection = time >= 0f ? _player.Direction : HDirection.None;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            _player.UpdateDirection();

            var now = Time.time;
            if (_runStartTime >= 0f && _runDirection == _player.Direction
                && now - _runStartTime <= _config.WalkToRunMaxTime)
            {
                _player.OnRun();
                return;
            }

            _runStartTime = now;
            _runDirection = _player.Direction;

            _player.AnimationTrigger = TriggerHelper.Walk;
            _player.Animator.SetBool(TriggerHelper.Standing, false);
            _player.Walk(_config.WalkSpeed);
        }

        public override void OnUpdate()
        {
            _player.UpdateGun();
        }

        public override void OnNavigationButtonPressed(ControlButtonType type)
        {
            // Turning round keeps walking, now the other way.
            if (type.Direction() != _player.Direction)
            {
                _player.ExecNavigationButton(type);
                _player.Walk(_config.WalkSpeed);
            }
        }

        public override void OnNavigationButtonReleased(ControlButtonType type)
        {
            _player.OnStand();
        }

        public override bool OnActionButtonPressed(ControlButtonType type)
        {
            return _player.ExecActionButton(type);
        }

        public override void OnOutOfPlatform()
        {
            _player.OnJumpDown();
        }

        public override void OnLostPlatform()
        {
            _player.OnJumpDown();
        }
    }
}
