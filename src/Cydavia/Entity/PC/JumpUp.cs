/*
 * Runs the rising phase of a jump. On entry it decides whether this rise is a plain double jump,
 * which plays a landing effect, or an attack double jump, which spawns an effect and waits
 * BulletTime before a burst of hit checks. A first jump only records whether a double jump may
 * follow. Each frame it advances the platform-stick timer and the burst. On the first frame the
 * player moves down, it checks the buffered jump and attack buttons once each. Damaged targets are
 * kept for the whole entry, so a burst hurts each one at most once.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Cydavia.Entity.PC
{
    public class JumpUp : Jump
    {
        /// <summary>
        /// Double-jump attack tuning, cached in OnStart, which runs once when the agent is
        /// constructed.
        /// </summary>
        private DoubleJumpAttackData _data;

        public override PlayerState State
        {
            get { return PlayerState.JumpUp; }
        }

        protected override void OnStart()
        {
            _data = _player.DoubleJumpAttackData;
        }

        /// <summary>
        /// Stick timer: -1 means not stuck. OnStickPlatform starts it at 0 and OnUpdate counts it
        /// up.
        /// </summary>
        float _stickMaxTime;
        float _stickTime;
        /// <summary>
        /// Delay left before the attack burst starts. While it is positive, UpdateAttack is not
        /// run.
        /// </summary>
        float _remainBulletTime;
        /// <summary>
        /// Burst time left, and time since the last hit check. A check runs each AttackTimeStep,
        /// and any remainder carries over.
        /// </summary>
        float _remainAttackTime;
        float _attackTime;
        bool _checkDoubleJump;
        bool _checkAirAttack;
        GameObject _attackEffect;
        /// <summary>
        /// Targets already damaged since OnEnter, so the burst hits each one at most once.
        /// </summary>
        List<IDamageable> _damagedObjects = new List<IDamageable>(10);
        static readonly float AttackTimeStep = 0.1f;

        public override void OnEnter()
        {
            base.OnEnter();

            _stickMaxTime = _config.StickPlatformMaxTime;
            _stickTime = -1;
            _damagedObjects.Clear();

            _remainBulletTime = 0;
            _remainAttackTime = 0;
            if (_player.IsDoubleJump)
            {
                if (_player.DoubleJumpType == DoubleJumpType.Normal)
                {
                    EffectManager.PlayLandingEffect(_player.transform);
                }
                else if (_player.DoubleJumpType == DoubleJumpType.Attack)
                {
                    _attackEffect = _player.CreateChild(_data.AttackEffectPrefab);
                    _remainBulletTime = _data.BulletTime;
                }
                _checkDoubleJump = false;
            }
            else
            {
                // On a first jump, the double-jump check is armed only if the player currently
                // allows one.
                _checkDoubleJump = _player.DoubleJumpable;
            }
            _checkAirAttack = true;
            _player.JumpUp();
        }

        public override void OnExit()
        {
            _player.DestroyEffect(_attackEffect);
            base.OnExit();
        }

        public override void OnUpdate()
        {
            if (_stickTime >= 0)
            {
                _stickTime += Time.deltaTime;
            }
            
            if (_remainBulletTime > 0)
            {
                _remainBulletTime -= Time.deltaTime;
                if (_remainBulletTime <= 0)
                {
                    OnAttack();
                }
            }
            else
            {
                UpdateAttack();
            }

            // Checked once, on the first frame of descent. The flag is cleared whether or not a
            // jump is buffered, so a later jump press in this state does not double jump here.
            if (_checkDoubleJump && _player.MovingDown)
            {
                _checkDoubleJump = false;
                if (_player.ActionButtonType.IsJump() && _player.JumpEnabled)
                {
                    _player.ClearActionButton();
                    _player.OnDoubleJump();
                    // Returning skips the air-attack check in the same frame, after control is
                    // handed to the double jump.
                    return;
                }
            }
            if (_checkAirAttack && _player.MovingDown)
            {
                _checkAirAttack = false;
                if (_player.ActionButtonType.IsAttack() && _player.CanAirAttack())
                {
                    _player.ClearActionButton();
                    _player.OnAirAttack();
                    return;
                }
            }
        }

        public override bool OnActionButtonPressed(ControlButtonType type)
        {
            return _player.ExecActionButton(type);
        }

        public override void OnStickPlatform()
        {
            // First contact starts the timer. A later call, once at least StickPlatformMaxTime has
            // passed, forces a drop through JumpDown and resets the timer to -1. For example, with
            // a max of 0.5, a call at 0.3 does nothing and a call at 0.6 drops the player.
            if (_stickTime < 0)
            {
                _stickTime = 0;
            }
            else if (_stickTime >= _stickMaxTime)
            {
                _stickTime = -1;
                _player.JumpDown();
            }
        }

        /// <summary>
        /// Starts the burst with one immediate check; UpdateAttack runs the rest.
        /// </summary>
        void OnAttack()
        {
            _remainAttackTime = _data.AttackTime;
            _attackTime = 0;
            SoundManager.PlaySound(_data.Sound);
            OnFire();
        }

        /// <summary>
        /// Runs a check each time 0.1 s accumulates and one last check when AttackTime runs out, at
        /// most one per frame. With AttackTime 0.3 and 0.05 s frames, checks fall at the start and
        /// at about 0.1, 0.2 and 0.3 s.
        /// </summary>
        void UpdateAttack()
        {
            if (_remainAttackTime > 0)
            {
                _remainAttackTime -= Time.deltaTime;
                if (_remainAttackTime <= 0)
                {
                    OnFire();
                }
                else
                {
                    _attackTime += Time.deltaTime;
                    if (_attackTime >= AttackTimeStep)
                    {
                        _attackTime -= AttackTimeStep;
                        OnFire();
                    }
                }
            }
        }

        /// <summary>
        /// Places the bullet prefab's box at the player in the facing direction and finds the
        /// damageables inside it. Each one not hit yet is damaged with a pooled DamageData3, which
        /// goes back to the pool after each use. The mission manager is told once per check if any
        /// target reported damage.
        /// </summary>
        void OnFire()
        {
            var direction = _player.Direction;
            float left, top, right, bottom;
            BulletHelper.GetAABB(_data.BulletPrefab, _player.transform.position, direction, out left, out top, out right, out bottom);
            DebugHelper.FillRect(left, top, right, bottom, MyColor.Bullet, AttackTimeStep);

            var column = Cache.Damageables;
            int count = BulletHelper.GetDamageables(left, top, right, bottom, column);
            if (count > 0)
            {
                int damage = _data.Damage;
                int force = _data.Force;
                GameObject effect = _player.GroundAttackDamageEffect.First;
                var missionDamageCount = 0;
                for (int i = 0; i < count; ++i)
                {
                    var damageable = column[i];
                    if (!_damagedObjects.Contains(damageable))
                    {
                        _damagedObjects.Add(damageable);
                        var damageData = DamageData3.Create(_player, damage, force, direction, false, false, false);
                        damageData.SetAABB(left, top, right, bottom);
                        damageData.SetEffectPrefab(effect);
                        if (damageable.OnDamaged(damageData))
                        {
                            missionDamageCount++;
                        }
                        damageData.ReturnToPool();
                    }
                }

                if (missionDamageCount > 0)
                {
                    MissionManager.OnPlayerAttack(SkillTarget.DoubleJumpAttack);
                }
            }
        }
    }
}
