/*
 * Shield state for the player. While active it shows the shield effect, and CanBeDamagedBy absorbs
 * a hit from a non-boss enemy or a laser obstacle when the hit's direction is None or the reverse
 * of the player's facing, playing a block reaction instead. Other hits, including boss hits, get
 * through. The state lasts while Attack is held: releasing it stands, a direction other than the
 * facing walks, and action buttons pass through to the player.
 */
using System;

using UnityEngine;

namespace Cydavia.Entity.PC
{
    [Serializable]
    public class DefendData
    {
        [SerializeField] GameObject _shieldEffect;
        [SerializeField] GameObject _hitEffect;

        [SerializeField] float _holdTime = 0.3f;

        public float HoldTime { get { return _holdTime; } }
        public GameObject ShieldEffect { get { return _shieldEffect; } }
        public GameObject HitEffect { get { return _hitEffect; } }
    }

    public class Defend : PlayerAgent
    {
        public override PlayerState State { get { return PlayerState.Defend; } }

        private DefendData _data;

        private GameObject _shieldEffect;

        /// <summary>
        /// False means the hit is absorbed; true leaves it to normal damage handling.
        /// </summary>
        public override bool CanBeDamagedBy(ObjectBehaviour damageSender, HDirection damagedDirection)
        {
            if (damagedDirection == HDirection.None || damagedDirection == _player.Direction.Reverse())
            {
                if (damageSender != null)
                {
                    if (damageSender.Type == ObjectType.Enemy)
                    {
                        var enemy = damageSender as Enemy;
                        if (!enemy.IsBoss)
                        {
                            OnDamaged();
                            return false;
                        }
                    }
                    else if (damageSender.Type == ObjectType.Obstacle)
                    {
                        var obstacle = damageSender as ObstacleBehaviour;
                        if (obstacle.ObstacleType.IsLaser())
                        {
                            OnDamaged();
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        protected override void OnStart()
        {
            _data = _player.DefendData;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _player.StopMove();
            _player.AnimationTrigger = TriggerHelper.Defend;
            _shieldEffect = _player.CreateChild(_data.ShieldEffect);
        }

        private void OnDamaged()
        {
            _player.AnimationTrigger = TriggerHelper.DefendHit;
            _player.PlayEffect(_data.HitEffect, _player.Direction);
        }

        public override void OnExit()
        {
            _player.DestroyEffect(_shieldEffect);
            base.OnExit();
        }

        public override void OnNavigationButtonPressed(ControlButtonType type)
        {
            var dir = type.Direction();
            // Pressing toward the facing direction keeps defending.
            if (dir != _player.Direction)
                _player.OnWalk();
        }

        public override bool OnActionButtonPressed(ControlButtonType type)
        {
            return _player.ExecActionButton(type);
        }

        public override void OnActionButtonReleased(ControlButtonType type)
        {
            if (type == ControlButtonType.Attack)
                _player.OnStand();
        }
    }
}
