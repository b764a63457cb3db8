/*
 * Timeline for throwing a grabbed enemy. An optional pull supplied by a subclass runs first and
 * holds the timer. Then OnThrow fires once at _bulletTime. At _readyTime the player re-reads
 * direction and may chain into a pending action or navigation input, and at _throwTime the player
 * stands. Button presses before ready are ignored, the player can't be damaged, and times use
 * scaled game time.
 */
using System;

using UnityEngine;

using SkillTarget = Missions.SkillTarget;

namespace Cydavia.Entity.PC
{
    public class BaseThrow : PlayerAgent
    {
        public override PlayerState State { get { return PlayerState.Throw; } }
        public override bool Damageable { get { return false; } }
        public override bool Shootable { get { return true; } }

        private float _bulletTime, _readyTime, _throwTime;

        private float _time;
        private bool _isFired;
        private bool _isReady;
        private bool _isPulling;

        protected void Construct(float bulletTime, float readyTime, float throwTime)
        {
            _bulletTime = bulletTime;
            _readyTime = readyTime;
            _throwTime = throwTime;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _player.StopMove();
            _player.AnimationTrigger = TriggerHelper.Throw;

            _time = 0;
            _isFired = false;
            _isReady = false;

            var enemy = _player.GrabbedEnemy;
            // The done callback clears _isPulling, which lets the timer run, and re-enables the
            // collider turned off below.
            _isPulling = OnPull(enemy, () =>
            {
                enemy.Collider.enabled = true;
                _isPulling = false;
            });

            // While pulled, the enemy is drawn just above the player and its collider is off.
            if (_isPulling)
            {
                enemy.SortingOrder = _player.SortingOrder + 1;
                enemy.Collider.enabled = false;
            }
        }

        public override void OnUpdate()
        {
            if (_isPulling)
                return;

            _time += Time.deltaTime;
            if (!_isFired && _time >= _bulletTime)
            {
                _isFired = true;
                OnThrow();
            }

            if (!_isReady && _time >= _readyTime)
            {
                _isReady = true;
                _player.UpdateDirection();
                // True means another state was entered, so the rest of this update is skipped.
                if (_player.ExecActionButton())
                    return;
                if (_player.ExecNavigationButton())
                    return;
            }

            if (_time >= _throwTime)
                _player.OnStand();
        }

        /// <summary>
        /// Default is no pull; an override that returns true has to call doneCallback when
        /// finished, since OnUpdate waits until _isPulling is false.
        /// </summary>
        protected virtual bool OnPull(Enemy enemy, Action doneCallback)
        {
            return false;
        }

        protected virtual void OnThrow()
        {
            Missions.MissionManager.OnPlayerAttack(Missions.SkillTarget.HoldThrow);
        }

        public override void OnNavigationButtonPressed(ControlButtonType type)
        {
            if (_isReady)
                _player.OnWalk();
        }

        public override bool OnActionButtonPressed(ControlButtonType type)
        {
            if (_isReady)
                return _player.ExecActionButton(type);
            return false;
        }
    }
}
