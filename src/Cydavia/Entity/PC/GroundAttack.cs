/*
 * Drives the player's ground combo. Each entry plays one swing whose index advances only if the
 * previous swing hit an enemy; otherwise the combo restarts at hit 1. Per-hit damage data and
 * bullet controllers are built once in OnStart from the player's GroundAttackHits. OnUpdate then
 * runs a timeline using each hit's BRATime: fire the bullet at the bullet time, open input at the
 * ready time, return to standing at the attack time. Holding Attack past the defend hold time
 * turns the swing into a defend. DoubleJumpAttackData holds the tuning for the airborne
 * double-jump attack.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cydavia.Entity.PC {

    [System.Serializable]
    public class GroundAttackHit {
        /// <summary>
        /// The bullet, ready and attack times read by GroundAttack.OnEnter, measured in seconds
        /// from the swing's start.
        /// </summary>
        [SerializeField] private BRATime _time;
        [SerializeField] private GameObject _bullet;
        [SerializeField] private int _force;
        [SerializeField] private GameObject _attackEffect;
        [SerializeField] private AudioClip _sound;
        /// <summary>
        /// Not serialized: it is set by the constructor or SetDamage, so inspector-created hits
        /// have damage 0 until SetDamage runs.
        /// </summary>
        private int _damage;
        [SerializeField] private float _damageFactor = 1f;

        public GroundAttackHit(float bulletTime, float readyTime, float attackTime, GameObject bullet, int damage, int force, GameObject attackEffect, AudioClip sound) {
            _time = new BRATime(bulletTime, readyTime, attackTime);
            _bullet = bullet;
            _damage = damage;
            _force = force;
            _attackEffect = attackEffect;
            _sound = sound;
        }

        /// <summary>
        /// Truncates: base 10 × factor 1.5 gives 15, and base 3 × 1.5 gives 4.
        /// </summary>
        public void SetDamage(int baseDamage) {
            _damage = (int)(baseDamage * _damageFactor);
        }
        public BRATime Time {
            get { return _time; }
        }
        public GameObject Bullet {
            get { return _bullet; }
        }
        public int Damage {
            get { return _damage; }
        }
        public int Force {
            get { return _force; }
        }
        public GameObject AttackEffect {
            get { return _attackEffect; }
        }
        public AudioClip Sound {
            get { return _sound; }
        }
        public override string ToString() {
            return string.Format("[Time:{0} Damage:{1} Force:{2}]", _time, _damage, _force);
        }
    }

    public class GroundAttack : PlayerAgent {
        GroundAttackHit[] _hits;
        DamageData3[] _damageDatas;
        IBulletController[] _bulletControllers;
        int _totalHit;
        int _hitCount;
        GroundAttackHit _hit;
        DamageData3 _damageData;
        IBulletController _bulletController;
        float _bulletTime;
        float _readyTime;
        float _attackTime;
        float _time;
        bool _isFired;
        bool _isReady;
        bool _isHitEnemy;
        bool _isNavigationButtonHolded;
        float _defendTime = -1f;
        DefendData _defendData;
        GameObject _attackEffect;
        List<Collider2D> _damagedColliders = new List<Collider2D>();

        public GroundAttack() {
        }

        /// <summary>
        /// Hit numbers start at 1; only five triggers exist, so a combo longer than five reuses the
        /// fifth trigger for its later hits.
        /// </summary>
        public static int GetAnimationTrigger(int hit) {
            return _triggers.Get<int>(hit - 1);
        }

        public override PlayerState State {
            get { return PlayerState.GroundAttack; }
        }

        /// <summary>
        /// Wraps after the last hit: with three hits the sequence runs 1, 2, 3, 1.
        /// </summary>
        private int GetNextHit(int hit) {
            return hit < _totalHit ? hit + 1 : 1;
        }

        protected override void OnStart() {
            _hits = _player.GroundAttackHits;
            _totalHit = _hits.Length;
            var attackEffect = _player.GroundAttackDamageEffect;
            _defendData = _player.DefendData;
            // Arrays are indexed by hit number minus one, and their contents are reused on every
            // entry instead of being rebuilt.
            _damageDatas = new DamageData3[_totalHit];
            _bulletControllers = new IBulletController[_totalHit];
            for (int i = 0; i < _totalHit; i++) {
                var hit = _hits[i];
                var bullet = hit.Bullet;
                bool last = (i == _totalHit - 1);
                int damage = hit.Damage;
                int force = hit.Force;
                GameObject effect = last ? attackEffect.Last : attackEffect.First;
                // Only the final hit gets booster bonus damage, based on that hit's configured
                // damage. The final hit is also the only one created with the last flag and the
                // Last effect prefab.
                if (last && GameManager.EnableBoosterDamage) {
                    damage += SingletonScriptableObject<BoosterConfig>.Instance.GetBonusDamage(_hits[_totalHit - 1].Damage);
                }
                var damageData = DamageData3.Create(_player, damage, force, false, false, last);
                damageData.SetEffectPrefab(effect);
                _damageDatas[i] = damageData;
                // Bullets with a DiscreteBullet component use the discrete controller, which
                // reports to OnFireDiscreteBullet; all others use a single-shot controller.
                var discreteBullet = bullet.GetComponent<DiscreteBullet>();
                if (discreteBullet != null) {
                    _bulletControllers[i] = new DiscreteBulletController(discreteBullet, OnFireDiscreteBullet);
                } else {
                    _bulletControllers[i] = new SingleBulletController(bullet, OnFireSingleBullet);
                }
            }
        }

        public override void OnEnter() {
            base.OnEnter();
            _player.StopMove();
            // _isHitEnemy survives the exit, so a hit landed in the last swing carries the combo on.
            if (_isHitEnemy) {
                _isHitEnemy = false;
                _hitCount = GetNextHit(_hitCount);
            } else {
                _hitCount = 1;
            }
            _hit = _hits[_hitCount - 1];
            _damageData = _damageDatas[_hitCount - 1];
            _bulletController = _bulletControllers[_hitCount - 1];

            BRATime time = _hit.Time;
            _bulletTime = time.Bullet;
            _readyTime = time.Ready;
            _attackTime = time.Attack;

            _isFired = false;
            _isReady = false;
            // A navigation button already held on entry is not acted on at the ready point; the
            // player must release it, and a later press then goes through
            // OnNavigationButtonPressed.
            _isNavigationButtonHolded = !_player.NavigationButtonType.IsNone();

            // Without defend data the hold time is -1, which disables CheckDefend for this swing.
            if (_defendData != null) {
                _defendTime = _defendData.HoldTime;
            } else {
                _defendTime = -1f;
            }

            OnAttack();
        }

        public override void OnUpdate() {
            _time += Time.deltaTime;
            // Once input is open, a held Attack button can switch to defending before anything
            // else in this frame runs.
            if (_isReady && CheckDefend()) {
                return;
            }
            if (_isFired) {
                if (!_bulletController.Finished) {
                    _bulletController.OnUpdate(Time.deltaTime);
                }
            } else if (_time >= _bulletTime) {
                _isFired = true;
                // Firing can end this state, for example through a hit reaction, so the rest of
                // the update is skipped once the state has been exited.
                _bulletController.OnFire(_time);
                if (_isExited) {
                    return;
                }
            }
            if (!_isReady && _time >= _readyTime) {
                _isReady = true;
                // UpdateDirection reports whether the player turned. A turn skips the defend
                // check, but buffered action input is still tried first. Only if that does not
                // take over is the stand animation set to show the turn.
                bool isUpdated = _player.UpdateDirection();
                if (!isUpdated && CheckDefend()) {
                    return;
                }
                if (_player.ExecActionButton()) {
                    return;
                }
                if (isUpdated) {
                    _player.AnimationTrigger = TriggerHelper.Stand;
                }
                if (!_isNavigationButtonHolded && _player.ExecNavigationButton()) {
                    return;
                }
            }
            // With no input taking over, the swing ends at the attack time and the player returns
            // to standing.
            if (_time >= _attackTime) {
                _player.OnStand();
            }
        }

        /// <summary>
        /// One-shot check: once the hold time has passed, _defendTime drops to -1 whether or not
        /// Attack is held. For example, with a hold time of 0.3, holding Attack at 0.3 s or later
        /// (after the ready point) starts a defend, but releasing it earlier cancels the check for
        /// this swing.
        /// </summary>
        private bool CheckDefend() {
            if (_defendTime > 0f && _time >= _defendTime) {
                _defendTime = -1f;
                if (_player.HoldingActionButtonType == ControlButtonType.Attack) {
                    _player.OnDefend();
                    return true;
                }
            }
            return false;
        }

        public override void OnExit() {
            // Clearing the list lets the next swing hit the same colliders again. The swing's
            // attached effect is destroyed, so it does not linger past the state.
            _damagedColliders.Clear();
            _player.DestroyEffect(_attackEffect);
            base.OnExit();
        }

        public override void OnNavigationButtonPressed(ControlButtonType type) {
            if (_isReady) {
                _player.OnWalk();
            }
        }

        public override void OnNavigationButtonReleased(ControlButtonType type) {
            _isNavigationButtonHolded = false;
        }

        public override bool OnActionButtonPressed(ControlButtonType type) {
            // Action presses before the ready point are dropped, not queued by this state.
            return _isReady ? _player.ExecActionButton(type) : false;
        }
        public override void OnActionButtonReleased(ControlButtonType type) {
            if (type == ControlButtonType.Attack) {
                _defendTime = -1f;
            }
        }

        private void OnAttack() {
            SoundManager.PlaySound(_hit.Sound, false);
            _player.AnimationTrigger = GetAnimationTrigger(_hitCount);
            PlayAttackEffect(_hit.AttackEffect);
            _time = 0f;
        }

        private void PlayAttackEffect(GameObject prefab) {
            if (prefab == null) {
                return;
            }
            // Only one attack effect is kept attached: the previous one is destroyed before the
            // new child is created.
            _player.DestroyEffect(_attackEffect);
            _attackEffect = _player.CreateChild(prefab);
        }

        private void OnFireSingleBullet(Vector3 position, BoxCollider2D boxCollider) {
            if (_player.CreateBullet(position, boxCollider, _damageData)) {
                OnHitEnemy();
            }
        }

        private void OnFireDiscreteBullet(Vector3 position, BoxCollider2D boxCollider) {
            // The filter skips colliders already in _damagedColliders, and each damaged collider
            // is added, so a discrete bullet's repeated hits damage any collider only once per
            // swing.
            if (_player.CreateBullet(position, boxCollider, _damageData, (collider) => !_damagedColliders.Contains(collider), damagedCollider => _damagedColliders.Add(damagedCollider))) {
                OnHitEnemy();
            }
        }

        /// <summary>
        /// A critical hit shakes the screen. Any hit marks the swing so the next entry advances the
        /// combo.
        /// </summary>
        private void OnHitEnemy() {
            if (_damageData.IsCritical) {
                _player.PlayHorizontalShake();
            }
            _isHitEnemy = true;
        }

        private static readonly int[] _triggers = new int[] {
            TriggerHelper.Attack1, TriggerHelper.Attack2, TriggerHelper.Attack3,
            TriggerHelper.Attack4, TriggerHelper.Attack5
        };
    }

    [System.Serializable]
    public class DoubleJumpAttackData {
        [InspectorName("Bullet")]
        [SerializeField] private GameObject _bulletPrefab;
        [InspectorName("Attack Effect")]
        [SerializeField] private GameObject _attackEffectPrefab;
        [SerializeField] private AudioClip _sound;
        int _damage;
        /// <summary>
        /// SetDamage multiplies the base damage by this factor, truncated toward zero: base 10
        /// gives 20 at the default 2.
        /// </summary>
        [SerializeField] private float _damageFactor = 2f;
        [SerializeField] private int _force = 5;
        [SerializeField] private float _bulletTime = 0.1f;
        [SerializeField] private float _attackTime = 0.5f;

        public DoubleJumpAttackData(GameObject bulletPrefab, int damage, int force, float bulletTime, float attackTime, GameObject attackEffectPrefab, AudioClip sound) {
            _bulletPrefab = bulletPrefab;
            _damage = damage;
            _force = force;
            _bulletTime = bulletTime;
            _attackTime = attackTime;
            _attackEffectPrefab = attackEffectPrefab;
            _sound = sound;
        }
        public void SetDamage(int baseDamage) {
            _damage = (int)(baseDamage * _damageFactor);
        }
        public GameObject BulletPrefab {
            get { return _bulletPrefab; }
        }
        public int Damage {
            get { return _damage; }
        }
        public int Force {
            get { return _force; }
        }
        public float BulletTime {
            get { return _bulletTime; }
        }
        public float AttackTime {
            get { return _attackTime; }
        }
        public GameObject AttackEffectPrefab {
            get { return _attackEffectPrefab; }
        }
        public AudioClip Sound {
            get { return _sound; }
        }
         public override string ToString() {
            return string.Format("[Damage:{0}, Force:{1}]", _damage, _force);
        }
    }
}
