/*
 * Dash attack from a run. RunAttackData holds the inspector tuning, and RunAttackDataAdapter pairs
 * it with the effect prefabs that RunAttack reads in OnStart. On entry the state moves the player
 * along a curve and, if the dash would carry the player off the platform, places a blocker at its
 * edge. A hit object is created once and kept hidden. It is shown and follows the player between
 * BulletStartTime and BulletEndTime, damaging what its collider enters. When the move finishes,
 * the player continues unless this state has already been left.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Cydavia.Entity.PC
{
    [Serializable]
    public class RunAttackData
    {
        public AnimationCurveData MoveCurve { get { return _moveCurve; } }
        public AudioClip Sound { get { return _sound; } }
        public GameObject Bullet { get { return _bullet; } }
        public float BulletStartTime { get { return _bulletStartTime; } }
        public float BulletEndTime { get { return _bulletEndTime; } }
        /// <summary>
        /// Set by SetDamage; it stays zero until that is called.
        /// </summary>
        public int Damage { get; private set; }
        public int Force { get { return _force; } }

        [SerializeField]
        AudioClip _sound;

        [SerializeField]
        GameObject _bullet;
        [SerializeField]
        [InspectorName("Start Time")]
        float _bulletStartTime = 0;

        [InspectorName("Move")]
        [SerializeField]
        AnimationCurveData _moveCurve = new AnimationCurveData(2.7f, 1f);
        [SerializeField]
        [InspectorName("End Time")]
        float _bulletEndTime = 1f;
        [SerializeField]
        float _damageFactor = 1f;
        [SerializeField]
        int _force = 12;

        /// <summary>
        /// Scales the base damage and truncates toward zero: base 15 with factor 1.5 gives 22.
        /// GetDamage computes the same value without storing it.
        /// </summary>
        public void SetDamage(int baseDamage)
        {
            Damage = (int)(baseDamage * _damageFactor);
        }

        public int GetDamage(int baseDamage)
        {
            return (int)(baseDamage * _damageFactor);
        }

    }

    public class RunAttackDataAdapter
    {
        public RunAttackData Data { get { return _data; } }
        public GameObject AttackEffect { get { return _attackEffect; } }
        public GameObject AttackDamageEffect { get { return _attackDamageEffect; } }

        RunAttackData _data;
        GameObject _attackEffect;
        GameObject _attackDamageEffect;

        public RunAttackDataAdapter(RunAttackData data, GameObject attackEffect, GameObject attackDamageEffect)
        {
            _data = data;
            _attackEffect = attackEffect;
            _attackDamageEffect = attackDamageEffect;
        }
    }

    public class RunAttack : PlayerAgent
    {
        public override PlayerState State
        {
            get { return PlayerState.RunAttack; }
        }

        public override bool Shootable
        {
            get { return true; }
        }

        /// <summary>
        /// Only enemy senders are filtered; this check returns true for null or non-enemy senders.
        /// </summary>
        public override bool CanBeDamagedBy(ObjectBehaviour damageSender, HDirection damagedDirection)
        {
            if (damageSender != null && damageSender.Type == ObjectType.Enemy)
            {
                // 보스 몬스터만 때림
                var enemy = damageSender as Enemy;
                if (!enemy.IsBoss)
                {
                    return false;
                }
            }
            return true;
        }

        private RunAttackData _data;
        private GameObject _attackEffectPrefab;
        private GameObject _attackDamageEffectPrefab;
        GameObject _attackEffect;
        GameObject _bullet;
        Collider2D _bulletCollider;
        GameObject _blocker;
        DamageData3 _damageData;

        /// <summary>
        /// _time counts from entry and is set to -1 once the hit object is hidden again, which
        /// stops OnUpdate.
        /// </summary>
        bool _isBulletFired;
        float _time;

        protected override void OnStart()
        {
            var dataAdapter = _player.RunAttackDataAdapter;
            if (dataAdapter != null)
            {
                _data = dataAdapter.Data;
                _attackEffectPrefab = dataAdapter.AttackEffect;
                _attackDamageEffectPrefab = dataAdapter.AttackDamageEffect;
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();

            _player.AnimationTrigger = TriggerHelper.RunAttack;
            _player.Animator.SetBool(TriggerHelper.Standing, false);

            // The hit object, its collider trigger and one DamageData3 are made on the first entry
            // and reused. Later entries update only the position, direction and hit box, so damage
            // and force stay as read here the first time.
            if (_bullet == null)
            {
                _bullet = UnityEngine.Object.Instantiate(_data.Bullet);
                _bulletCollider = _bullet.GetComponent<Collider2D>();
                _damageData = DamageData3.Create(_player, _data.Damage, _data.Force, false, false, false);
                _damageData.SetEffectPrefab(_attackDamageEffectPrefab);
                var trigger = _bullet.AddComponent<ColliderTrigger>();
                trigger.EnterCallback = OnBulletEnter;
                _bullet.SetShow(false);
            }

            _bullet.transform.CopyPositionFlipX(_player.transform);

            _isBulletFired = false;
            _time = 0;

            // This effect is destroyed again in OnExit.
            _attackEffect = _player.CreateChild(_attackEffectPrefab);

            var direction = _player.Direction;
            _damageData.SetDirection(direction);

            // The check uses the curve's Target distance. The blocker is a child of the platform
            // and sits at the edge in the move direction, at the player's current height.
            if (_player.WillFall(_data.MoveCurve.Target))
            {
                // 플랫폼 밖으로는 나가지 않도록 블러킹 해줌
                var y = _player.transform.position.y;
                var platform = _player.Platform;
                _blocker = PrefabFactory.Instance.PlayerBlocker.Create(platform.transform);
                _blocker.GetComponent<PlayerBlocker>().Direction = direction.Reverse();
                if (direction.IsLeft())
                {
                    _blocker.transform.position = new Vector3(ColliderHelper.Left(platform), y);
                }
                else
                {
                    _blocker.transform.position = new Vector3(ColliderHelper.Right(platform), y);
                }
            }
            // The callback may run after another state has taken over, hence the _isExited check
            // before continuing.
            _player.HMoveBy(_data.MoveCurve, direction, () =>
            {
                if (!_isExited)
                {
                    _player.OnContinue();
                }
            });
        }

        /// <summary>
        /// Each enter event deals damage once. Enemies must accept player bullets and be
        /// damageable; other objects must accept player damage. The hit box is taken from the
        /// bullet collider at the moment of the hit.
        /// </summary>
        void OnBulletEnter(Collider2D col)
        {
            if (col.IsEnemy())
            {
                var enemy = col.GetComponent<Enemy>();
                if (enemy != null && enemy.CanDamagedBy(BulletType.PlayerBullet) && enemy.Damageable)
                {
                    _damageData.SetAABB(_bulletCollider);
                    enemy.OnDamaged(_damageData);
                }
            }
            else
            {
                var o = col.GetComponent<IDamageable>();
                if (o != null && o.CanDamagedBy(ObjectType.Player))
                {
                    _damageData.SetAABB(_bulletCollider);
                    o.OnDamaged(_damageData);
                }
            }
        }

        /// <summary>
        /// The timeline is measured from entry. For example, with start 0.1 and end 0.5, the hit
        /// object is hidden until 0.1, follows the player until 0.5, then is hidden and the timer
        /// stops. End time counts from entry, not from the start time.
        /// </summary>
        public override void OnUpdate()
        {
            if (_time >= 0)
            {
                _time += Time.deltaTime;

                if (_isBulletFired)
                {
                    if (_time >= _data.BulletEndTime)
                    {
                        _time = -1;
                        _bullet.SetShow(false);
                    }
                    else
                    {
                        _bullet.transform.position = _player.transform.position;
                    }
                }
                else if (_time >= _data.BulletStartTime)
                {
                    _isBulletFired = true;
                    _bullet.transform.position = _player.transform.position;
                    _bullet.SetShow(true);
                    SoundManager.PlaySound(_data.Sound);
                }
            }
        }

        /// <summary>
        /// The hit object is only hidden, so it can be reused on the next entry.
        /// </summary>
        public override void OnExit()
        {
            _bullet.SetShow(false);
            if (_attackEffect != null)
            {
                UnityEngine.Object.DestroyObject(_attackEffect);
            }
            if (_blocker != null)
            {
                UnityEngine.Object.DestroyObject(_blocker);
            }
            _player.ResetMoveSpeed();
            base.OnExit();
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
