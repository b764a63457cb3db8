/*
 * Runs the player's knockdown: a knockback arc, a ground slide, possibly a drop off an edge, lying
 * down, then standing up. _updateCallback marks the current phase. Transitions requested from
 * landing, edge-leaving or slide-end notifications are stored with SetEvent and run at the start
 * of the next OnUpdate, not inside the notification. After a stand-up ready time, buffered input
 * can cut the stand-up short; otherwise the player returns to standing once the full stand-up time
 * has passed.
 */
using UnityEngine;

namespace Cydavia.Entity.PC {

    public class FallDown : PlayerAgent {
        private HDirection _damagedDirection;
        private System.Action _updateCallback;
        private System.Action _eventCallback;
        private float _remainDownTime;
        private float _standUpTime;
        private float _standUpReadyTime;
        private float _accStandUpTime;
        private bool _isReady;
        /// <summary>
        /// Values of zero or below mean "use the config's DownSlideDistance". The value is never
        /// reset in this class, so an override stays in effect for later knockdowns.
        /// </summary>
        private float _slideDistance = -1f;

        public FallDown() {
        }
        public override PlayerState State {
            get { return PlayerState.FallDown; }
        }
        public override bool Damageable {
            get { return false; }
        }
        public float SlideDistance {
            set { _slideDistance = value; }
        }
        public override void OnEnter() {
            base.OnEnter();
            _damagedDirection = _player.DamagedDirection;
            _player.Direction = _damagedDirection.Reverse();
            _isReady = false;
            OnFall();
        }
        /// <summary>
        /// The pending event is cleared before it runs, so a callback that stores a new event keeps
        /// it for the next frame. The phase update then runs in the same frame.
        /// </summary>
        public override void OnUpdate() {
            if (_eventCallback != null) {
                var callback = _eventCallback;
                _eventCallback = null;
                callback();
            }
            _updateCallback();
        }
        private void SetEvent(System.Action callback) {
            _eventCallback = callback;
        }
        private void OnFall() {
            _player.AnimationTrigger = TriggerHelper.Fall;
            _updateCallback = UpdateFall;
            _player.JumpUp(_config.FallHeight, _config.FallSpeedX, _config.FallSpeedY, _damagedDirection);
        }
        private void OnSlide() {
            _player.AnimationTrigger = TriggerHelper.Down;
            _updateCallback = UpdateSlide;
            // For example, with _slideDistance at 2 the slide covers 2 units; with the default -1
            // it uses the config value.
            float distance = _slideDistance > 0 ? _slideDistance : _config.DownSlideDistance;
            // The slide's completion is deferred through SetEvent, so OnDown runs at the start of
            // the next update.
            _player.HMoveBy(distance, _config.DownSpeedX, _damagedDirection, () => SetEvent(OnDown));
        }
        private void OnSlideDown() {
            _player.AnimationTrigger = TriggerHelper.Fall;
            _updateCallback = UpdateSlideDown;
            _player.JumpDown(_config.DownHeight, _config.DownSpeedX, _config.DownSpeedY, _damagedDirection);
        }
        private void OnDown() {
            _player.StopMove();
            _remainDownTime = _config.DownTime;
            _updateCallback = UpdateDown;
        }
        private void OnStandUp() {
            _player.AnimationTrigger = TriggerHelper.StandUp;
            _standUpTime = _config.StandUpTime;
            _standUpReadyTime = _config.StandUpReadyTime;
            _accStandUpTime = 0f;
            _updateCallback = UpdateStandUp;
        }
        private void UpdateFall() {}
        private void UpdateSlide() {}
        private void UpdateSlideDown() {}
        private void UpdateDown() {
            // For example, with DownTime 1.0 at 60 fps, about 60 frames pass before OnStand-up
            // begins.
            _remainDownTime -= Time.deltaTime;
            if (_remainDownTime <= 0f) {
                OnStandUp();
            }
        }
        private void UpdateStandUp() {
            _accStandUpTime += Time.deltaTime;
            // The ready point runs once: at that point the player may turn, a PlayerStandUp
            // message is sent, and buffered action or navigation input can take over. Each return
            // leaves because another state has been entered.
            if (!_isReady && _accStandUpTime >= _standUpReadyTime) {
                _isReady = true;
                _player.UpdateDirection();
                Messenger.Broadcast<Player>(EventID.PlayerStandUp, _player);
                // A message listener can move the player out of this state, so nothing further
                // runs if it did.
                if (_isExited) {
                    return;
                }
                if (_player.ExecActionButton()) {
                    return;
                }
                if (_player.ExecNavigationButton()) {
                    return;
                }
            }
            // If nothing took over at the ready point, the player stands after the full stand-up
            // time. The ready time is expected to be no later than this, or buffered input is
            // never checked.
            if (_accStandUpTime >= _standUpTime) {
                _player.OnStand();
            }
        }
        /// <summary>
        /// Both landing after the knockback arc and landing after dropping off an edge start a new
        /// slide.
        /// </summary>
        public override void OnLanding() {
            if (_updateCallback == UpdateFall) {
                SetEvent(OnSlide);
            } else if (_updateCallback == UpdateSlideDown) {
                SetEvent(OnSlide);
            } else if (_updateCallback == UpdateSlide || _updateCallback == UpdateDown || _updateCallback == UpdateStandUp) {

            }
        }
        public override void OnOutOfPlatform() {
            if (_updateCallback == UpdateSlide) {
                SetEvent(OnSlideDown);
            } else if (_updateCallback == UpdateFall) {

            }
        }
        /// <summary>
        /// Before the ready point, input is ignored; afterwards a navigation press cancels the rest
        /// of the stand-up into a walk.
        /// </summary>
        public override void OnNavigationButtonPressed(ControlButtonType type) {
            if (_isReady) {
                _player.OnWalk();
            }
        }
        public override bool OnActionButtonPressed(ControlButtonType type) {
            if (_isReady) {
                return _player.ExecActionButton(type);
            }
            return false;
        }
        private string CurrentState {
            get {
                if (_updateCallback == UpdateFall) {
                    return "Fall";
                } else if (_updateCallback == UpdateSlide) {
                    return "Slide";
                } else if (_updateCallback == UpdateSlideDown) {
                    return "Slide Down";
                } else if (_updateCallback == UpdateDown) {
                    return "Down";
                } else if (_updateCallback == UpdateStandUp) {
                    return "Stand Up";
                }
                return "Unknown";
            }
        }
    }
}
