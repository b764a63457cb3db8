/*
 * Runs the player's death sequence: a knockback arc, then a ground slide, then lying down for
 * good. _updateCallback holds the current phase. The mover's landing and edge-leaving
 * notifications read it to pick the next phase. A hit with no direction skips the arc and goes
 * straight to lying down, sinking through FallHelper first when the damage came from a water
 * obstacle.
 */
using UnityEngine;

namespace Cydavia.Entity.PC {

    public class Die : PlayerAgent {
        /// <summary>
        /// Copied from the player on entry. None means the hit gave no knockback, which takes the
        /// no-arc branch in OnEnter.
        /// </summary>
        private HDirection _damagedDirection;
        private System.Action _updateCallback;
        private float _delayTime;
        private FallHelper _fallHelper;
        public Die() {
        }
        public override PlayerState State {
            get { return PlayerState.Die; }
        }
        public override bool Damageable {
            get { return false; }
        }
        public override void OnEnter() {
            base.OnEnter();
            _damagedDirection = _player.DamagedDirection;
            // No knockback direction: fall in place. A water obstacle as damage sender uses the
            // Fall animation and starts the water sink; anything else uses Down.
            if (_damagedDirection.IsNone()) {
                bool waterFall = false;
                ObstacleBehaviour ob = _player.DamageSender as ObstacleBehaviour;
                if (ob != null && ob.ObstacleType.IsWater()) {
                    waterFall = true;
                }
                if (waterFall) {
                    _player.AnimationTrigger = TriggerHelper.Fall;
                    WaterFall();
                } else {
                    _player.AnimationTrigger = TriggerHelper.Down;
                }
                OnDown();
            } else {
                // Reversing the knockback direction makes the player face whatever hit them, while
                // JumpUp still carries them along _damagedDirection.
                _player.Direction = _damagedDirection.Reverse();
                OnFall();
            }
        }
        public override void OnUpdate() {
            // Both branches of OnEnter assign a phase before the first update, so this call is
            // never made on a null delegate.
            _updateCallback();
        }
        private void OnFall() {
            _player.AnimationTrigger = TriggerHelper.Fall;
            _updateCallback = UpdateFall;
            _player.JumpUp(_config.FallHeight, _config.FallSpeedX, _config.FallSpeedY, _damagedDirection);
        }
        private void OnSlide() {
            _player.AnimationTrigger = TriggerHelper.Down;
            _updateCallback = UpdateSlide;
            _player.HMoveBy(_config.DownSlideDistance, _config.DownSpeedX, _damagedDirection, OnDown);
        }
        private void OnSlideDown() {
            _player.AnimationTrigger = TriggerHelper.Fall;
            _updateCallback = UpdateSlideDown;
            _player.JumpDown(_config.DownHeight, _config.DownSpeedX, _config.DownSpeedY, _damagedDirection);
        }
        /// <summary>
        /// Final phase: movement stops and the death sound plays. No code in this class moves on
        /// from UpdateDown.
        /// </summary>
        private void OnDown() {
            _player.StopMove();
            SoundManager.PlaySound(SoundID.PlayerDie);
            _delayTime = 1f;
            _updateCallback = UpdateDown;
        }
        private void UpdateFall() {}
        private void UpdateSlide() {}
        private void UpdateSlideDown() {}
        /// <summary>
        /// Advances the water sink each frame until FallHelper.Update reports true, then drops the
        /// helper so it is not updated again.
        /// </summary>
        private void UpdateDown() {
            if (_delayTime > 0f) {
                _delayTime -= Time.deltaTime;
            }
            if (_fallHelper != null && _fallHelper.Update(Time.deltaTime)) {
                _fallHelper = null;
            }
        }
        /// <summary>
        /// Landing from the knockback arc, or from dropping off an edge mid-slide, starts a new
        /// ground slide whose end calls OnDown.
        /// </summary>
        public override void OnLanding() {
            if (_updateCallback == UpdateFall) {
                OnSlide();
            } else if (_updateCallback == UpdateSlideDown) {
                OnSlide();
            } else if (_updateCallback == UpdateSlide || _updateCallback == UpdateDown) {

            }
        }
        public override void OnOutOfPlatform() {
            // Only a slide that runs off a platform edge turns into a downward jump; in the other
            // phases, leaving the platform changes no state.
            if (_updateCallback == UpdateSlide) {
                OnSlideDown();
            } else {
                string current = "Unknown";
                if (_updateCallback == UpdateFall) {
                    current = "Fall";
                } else if (_updateCallback == UpdateSlideDown) {
                    current = "SlideDown";
                } else if (_updateCallback == UpdateDown) {
                    current = "Down";
                }
            }
        }
        /// <summary>
        /// Touching an obstacle that horizontally contains the player's collider stops all motion
        /// and ends in Down. The water sink or the Down animation is applied only when the player
        /// is moving downward (DeltaY &lt; 0).
        /// </summary>
        public override void OnEnterObstacle(Collider2D col) {
            if (ColliderHelper.IsHInside(_player.Collider, col)) {
                var ob = col.GetComponent<ObstacleBehaviour>();
                if (ob != null) {
                    _player.StopMove();
                    if (_player.DeltaY < 0) {
                        if (ob.ObstacleType.IsWater()) {
                            WaterFall();
                        } else {
                            _player.AnimationTrigger = TriggerHelper.Down;
                        }
                    }
                    OnDown();
                }
            }
        }
        private void WaterFall() {
            _fallHelper = new FallHelper(_player.transform);
        }

    }
}
