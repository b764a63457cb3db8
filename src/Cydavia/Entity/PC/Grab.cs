/*
 * Holds the player in a grab pose for the grabber's GrabTime, then returns them to standing. A
 * navigation press during that window throws in that button's direction. Action buttons go to the
 * normal handler, and the player can be shot while grabbing.
 */
using UnityEngine;

namespace Cydavia.Entity.PC {

    public class Grab : PlayerAgent {
        private Grabber _grabber;
        private float _grabTime;
        private float _time;
        
        public Grab() {
        }
        public override PlayerState State {
            get { return PlayerState.Grab; }
        }
        public override bool Shootable {
            get { return true; }
        }
        /// <summary>
        /// The grab time is read once when the state starts, not on each entry, so later changes to
        /// the grabber's GrabTime are not seen.
        /// </summary>
        protected override void OnStart() {
            _grabber = _player.Grabber;
            _grabTime = _grabber.GrabTime;
        }
        public override void OnEnter() {
            base.OnEnter();
            _player.StopMove();
            _player.AnimationTrigger = TriggerHelper.Grab;
            _time = 0f;
        }
        public override void OnUpdate() {
            _time += Time.deltaTime;
            if (_time >= _grabTime) {
                _player.OnStand();
            }
        }

        public override void OnNavigationButtonPressed(ControlButtonType type) {
            _player.OnThrow(type.Direction());
        }

        public override bool OnActionButtonPressed(ControlButtonType type) {
            return _player.ExecActionButton(type);
        }
    }
}
