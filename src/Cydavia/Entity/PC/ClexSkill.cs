/*
 * Clex special skill. It extends BaseSkill's slowed timeline by spawning a laser driven by
 * ClexLaserController when the bullet fires and updating it from OnUpdate2. The forward sweep
 * deals Damage and Force and attaches a damage effect to each enemy hit. After the
 * ClexReverseAttack animation event, the laser may hit the same enemies again with SecondDamage,
 * SecondForce and critical forced damage, removing their effect. ClexFinishAttack stops the sound
 * and fades the laser, and OnExit hides it and destroys leftover effects.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Cydavia.Entity.PC
{
    public class ClexSkill : BaseSkill
    {
        protected override bool HasShake { get { return false; } }

        private ClexSkillData _data;
        private Transform _laserTransform;

        private GameObject _bullet;
        private ClexLaserController _laserController;
        private DamageData3 _damageData;
        private bool _isReverse;
        /// <summary>
        /// Effects attached in the forward pass; the reverse pass removes one per enemy it hits,
        /// and OnExit destroys the rest.
        /// </summary>
        private List<GameObject> _damageEffects = new List<GameObject>();

        public void Construct(ClexSkillData data, Transform laserTransform)
        {
            _data = data;
            _laserTransform = laserTransform;
            Construct(data.AttackEffect, data.BulletTime, data.SkillTime, data.GameSpeed);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _isReverse = false;

            // The laser object, its damage data and the animation event handler are created on the
            // first entry only and reused afterwards, so the handler is added once.
            if (_bullet == null)
            {
                _bullet = Object.Instantiate(_data.Bullet);
                _laserController = _bullet.GetComponent<ClexLaserController>();
                _laserController.Construct(this, _laserTransform, _data.LaserTime);
                _damageData = DamageData3.Create(_player);
                _bullet.SetShow(false);

                var animationEventHandler = _player.GetComponentInChildren<AnimationEventHandler>();
                if (animationEventHandler != null)
                    animationEventHandler.Callback += eventType =>
                    {
                        if (eventType == AnimationEventType.ClexReverseAttack)
                        {
                            _isReverse = true;
                            // These second-pass values stay set until the next OnEnter resets them
                            // below.
                            _damageData.SetDamage(_data.SecondDamage);
                            _damageData.SetForce(_data.SecondForce);
                            _damageData.SetEffectPrefab(_data.SecondDamageEffect);
                            _damageData.SetForceDamage(true);
                            _damageData.SetSpecialSkill(true);
                            _damageData.SetCritical(true);
                            // Clearing the laser's list lets enemies already hit in the forward
                            // pass be hit again.
                            _laserController.OnReverseAttack();
                        }
                        else if (eventType == AnimationEventType.ClexFinishAttack)
                        {
                            SoundManager.StopSound(_data.Sound);
                            _laserController.OnFinishAttack();
                        }
                    };
            }

            // Each entry starts from first-pass values, since a previous reverse event may have
            // left the second-pass ones set.
            _damageData.SetDamage(_data.Damage);
            _damageData.SetForce(_data.Force);
            _damageData.SetEffectPrefab(null);
            _damageData.SetForceDamage(false);
            _damageData.SetSpecialSkill(false);
            _damageData.SetCritical(false);

            _laserController.Play(_player.Direction);
        }

        /// <summary>
        /// Called by the laser for each enemy its line crosses; true makes the laser record the
        /// enemy so it is not tested again in this pass.
        /// </summary>
        public bool OnDamageEnemy(Enemy enemy)
        {
            if (enemy.Damageable)
            {
                // The damage direction is the side of the player the enemy is on, by x alone.
                _damageData.SetDirection(enemy.transform.position.x < _player.transform.position.x
                    ? Direction.Left
                    : Direction.Right);
                _damageData.SetAABB(enemy.Collider);
                if (enemy.OnDamaged(_damageData))
                {
                    if (_isReverse)
                    {
                        for (int c = _damageEffects.Count, i = 0; i < c; i++)
                        {
                            var damageEffect = _damageEffects[i];
                            // Only the first effect parented to this enemy is destroyed; the break
                            // also ends the loop after RemoveAt has changed the count.
                            if (damageEffect != null
                                && damageEffect.transform.parent == enemy.transform)
                            {
                                _damageEffects.RemoveAt(i);
                                Object.Destroy(damageEffect);
                                break;
                            }
                        }
                    }
                    else
                    {
                        var effectPrefab = _data.DamageEffect;
                        if (effectPrefab != null)
                        {
                            var effect = effectPrefab.CreateLocal(enemy.transform);
                            _damageEffects.Add(effect);
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        protected override void OnUpdate2()
        {
            base.OnUpdate2();

            // base.OnUpdate2 can return the player to standing, so the laser is updated only while
            // _isExited is false.
            if (!_isExited)
                _laserController.OnUpdate();
        }

        public override void OnExit()
        {
            _bullet.SetShow(false);
            SoundManager.StopSound(_data.Sound);

            var numDamageEffects = _damageEffects.Count;
            if (numDamageEffects > 0)
            {
                for (var i = 0; i < numDamageEffects; ++i)
                {
                    var damageEffect = _damageEffects[i];
                    if (damageEffect != null)
                        Object.Destroy(damageEffect);
                }
                _damageEffects.Clear();
            }

            base.OnExit();
        }

        protected override void OnFireBullet()
        {
            // The sound loops until ClexFinishAttack or OnExit stops it.
            SoundManager.PlaySound(_data.Sound, true);
            _bullet.SetShow(true);
            _laserController.OnAppear();
        }
    }
}
