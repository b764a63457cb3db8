/*
 * Settings and state for Clex's throw. ClexThrowData holds inspector values whose damage is
 * derived from a base damage by SetDamage, truncated, so base 7 times 3.0 gives 21. ClexThrow
 * passes its timings to BaseThrow. When throwing away from the facing direction, it adds a short
 * pull that swings the grabbed enemy to the throw side. At bullet time it releases the enemy and
 * fires the thrown bullet.
 */
using System;

using UnityEngine;

namespace Cydavia.Entity.PC
{
    [Serializable]
    public class ClexThrowData
    {
        [SerializeField] GameObject _bullet;
        [SerializeField] AudioClip _sound;
        [SerializeField] GameObject _damageEffect;
        [SerializeField] int _force = 99;
        [SerializeField] float _damageFactor = 3.0f;
        private int _damage;

        public void SetDamage(int baseDamage)
        {
            _damage = (int)(baseDamage * _damageFactor);
        }

        [SerializeField] float _bulletTime = 0.1f;
        [SerializeField] float _readyTime = 0.5f;
        [SerializeField] float _time = 1;

        public GameObject Bullet { get { return _bullet; } }
        public int Damage { get { return _damage; } }
        public int Force { get { return _force; } }
        public float BulletTime { get { return _bulletTime; } }
        public float ReadyTime { get { return _readyTime; } }
        public float Time { get { return _time; } }
        public AudioClip Sound { get { return _sound; } }
        public GameObject DamageEffect { get { return _damageEffect; } }
    }

    public class ClexThrow : BaseThrow
    {
        private static readonly float PullDuration = 0.1f;
        /// <summary>
        /// Half a tile, measured from the player's x toward the throw side.
        /// </summary>
        private static readonly float PullOffsetX = Configs.TileWidth * 0.5f;

        private ClexThrowData _data;

        public void Construct(ClexThrowData data)
        {
            _data = data;
            Construct(_data.BulletTime, _data.ReadyTime, _data.Time);
        }

        /// <summary>
        /// When the throw direction equals the facing, no pull happens and BaseThrow's timer starts
        /// at once. Otherwise the enemy moves over 0.1 s to half a tile beyond the player on the
        /// throw side. Halfway, at 0.05 s, the enemy takes the player's old facing and the player
        /// turns toward the throw. doneCallback runs when both parallel actions finish.
        /// </summary>
        protected override bool OnPull(Enemy enemy, System.Action doneCallback)
        {
            var throwDirection = _player.ThrowDirection;
            if (throwDirection == _player.Direction)
                return false;

            var endPos = _player.transform.position;
            if (throwDirection.IsLeft())
                endPos.x -= PullOffsetX;
            else
                endPos.x += PullOffsetX;

            var moveToAction = MoveAction.Create(endPos, false, false, PullDuration, null, LerpDirection.Forward);
            var callFuncAction = DelayCallFuncAction.Create(PullDuration * 0.5f, () =>
            {
                enemy.Direction = _player.Direction;
                _player.Direction = throwDirection;
            });

            var action = ParallelAction.ParallelAll(new BaseAction[] { moveToAction, callFuncAction });
            enemy.gameObject.PlayAction(action, doneCallback);
            return true;
        }

        protected override void OnThrow()
        {
            base.OnThrow();
            // The enemy is released before the bullet is created.
            _player.ReleaseEnemy();
            SoundManager.PlaySound(_data.Sound);
            _player.CreateBullet(_data.Bullet, _data.Damage, _data.Force, _data.DamageEffect, false, false, false);
        }
    }
}
