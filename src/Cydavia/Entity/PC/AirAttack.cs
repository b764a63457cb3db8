/*
 * Runs the player's mid-air attack as a chain of hits from _player.AirAttackHits, one hit per
 * entry into the state. _hitCount persists between entries and only Reset returns it to 0, so
 * CanAttack tells whether another air attack is left. OnStart builds one attack collider whose
 * callback is OnHitEnemy, and each OnEnter shows that collider with an effect. The first hit it
 * reports fires a bullet with the current hit's damage and hides the collider again. It then sends
 * the player backward through the air unless the player is stunned or falling down.
 */
using System;

using UnityEngine;

using SkillTarget = Missions.SkillTarget;

namespace Cydavia.Entity.PC
{
    public class AirAttack : PlayerAgent
    {
        public override PlayerState State { get { return PlayerState.AirAttack; } }

        private AirAttackHit[] _hits;
        private int _criticalBonusDamage;
        private DoubleGameObject _damageEffectPrefab;
        private int _totalHit;
        private GameObject _attackCollider, _attackEffect;
        private int _hitCount;
        private AirAttackHit _hit;

        /// <summary>
        /// Advances a 1-based hit number without passing _totalHit: with 3 hits, 0 gives 1, 2 gives
        /// 3 and 3 stays 3.
        /// </summary>
        private int GetNextHit(int hit)
        {
            return hit < _totalHit
                ? hit + 1
                : _totalHit;
        }

        private bool IsLastHit(int hit)
        {
            return hit == _totalHit;
        }

        protected override void OnStart()
        {
            _hits = _player.AirAttackHits;
            _totalHit = _hits.Length;
            // The booster bonus is derived from the final hit's damage and is added only to that
            // hit in OnHitEnemy.
            if (GameManager.EnableBoosterDamage)
            {
                var boosterConfig = SingletonScriptableObject<BoosterConfig>.Instance;
                _criticalBonusDamage = boosterConfig.GetBonusDamage(_hits[_totalHit - 1].Damage);
            }
            else
            {
                _criticalBonusDamage = 0;
            }
            _damageEffectPrefab = _player.AirAttackDamageEffectPrefab;
            _attackCollider = UnityEngine.Object.Instantiate(_player.AirAttackColliderPrefab);
            var attackColliderComponent = _attackCollider.GetComponent<AirAttackCollider>();
            attackColliderComponent.Construct(OnHitEnemy);
            SetShowColliderAndEffect(false);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _player.StopMove();
            _hitCount = GetNextHit(_hitCount);
            // Hit numbers are 1-based while the array is 0-based.
            _hit = _hits[_hitCount - 1];
            _attackCollider.transform.CopyPositionFlipX(_player.transform);
            SetShowColliderAndEffect(true);
            SoundManager.PlaySound(_hit.Sound);
            _player.AnimationTrigger = TriggerHelper.AirAttack;
            _player.MoveForward(_player.AirAttackMove);
        }

        public override void OnUpdate()
        {
            _attackCollider.transform.position = _player.transform.position;
        }

        public override void OnExit()
        {            
            SetShowColliderAndEffect(false);
            base.OnExit();
        }

        private void SetShowColliderAndEffect(bool show)
        {
            _attackCollider.SetShow(show);
            // Any current effect is destroyed first, so at most one attack effect exists whether
            // showing or hiding.
            _player.DestroyEffect(_attackEffect);
            if (show)
                _attackEffect = _player.CreateChild(_player.AirAttackEffectPrefab);
        }

        private void OnHitEnemy()
        {
            var isLastHit = IsLastHit(_hitCount);
            var damage = isLastHit
                ? _hit.Damage + _criticalBonusDamage
                : _hit.Damage;
            var damageEffect = isLastHit
                ? _damageEffectPrefab.Last
                : _damageEffectPrefab.First;
            var skillTarget = _player.CreateBullet(_hit.Bullet, damage, _hit.Force, damageEffect, false, false, isLastHit);
            // A positive result means the bullet hit something; above 1 it is reported to missions
            // as AllHit, otherwise as AirAttack.
            if (skillTarget > 0)
            {
                if (isLastHit)
                    _player.PlayShake();
                Missions.MissionManager.OnPlayerAttack(skillTarget > 1 ? Missions.SkillTarget.AllHit : Missions.SkillTarget.AirAttack);
            }
            // Hiding the collider here limits each entry to one hit.
            SetShowColliderAndEffect(false);

            if (!_player.Stunning
                && !_player.FallingDown)
                _player.OnAirBackward();
        }

        public bool CanAttack()
        {
            return _hitCount < _totalHit;
        }

        public void Reset()
        {
            _hitCount = 0;
        }
    }
}
