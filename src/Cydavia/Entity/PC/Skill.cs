/*
 * Special attack skill. Construct picks the attack effect for the saved skill level and passes the
 * timing values to the base class. OnEnter sets how many extra fire bullets this level grants and
 * plays the level's sound. When the base fires, OnFireBullet shoots the main bullet, then collects
 * enemies in view that are outside the player's attack range. With at most one extra bullet it
 * goes to the nearest enemy; otherwise bullets go to spread-out enemies and the rest to platforms
 * in view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Cydavia.Entity.PC
{
    public class Skill : BaseSkill
    {
        public void Construct(PlayerConfig config)
        {
            var level = GamePrefs.SpecialSkillLevel;
            // Level 0 leaves the skill unconstructed; level 1 uses the first effect prefab.
            if (level > 0)
            {
                var prefab = config.SpecialSkillAttackEffects[level - 1];
                Construct(prefab, config.SkillBulletTime, config.SkillTime, config.SkillGameSpeed);
            }
        }

        private readonly Vector3 OffsetBulletSmall = new Vector3(0, 0.675f, 0);

        private List<Enemy> _enemies = new List<Enemy>();
        private List<Platform> _platforms = new List<Platform>();

        private int _totalBullet;

        private AttackRange _playerAttackRange;

        private Enemy _enemyNearest;
        private int _countFireBullet;

        /// <summary>
        /// Extra bullets by level, indexed by level minus 1: levels 2, 3 and 4 give 1, 2 and 3, and
        /// levels 1 and 5 give none.
        /// </summary>
        private int[] _totalBullets = new int[] { 0, 1, 2, 3, 0 };
        /// <summary>
        /// Set by the first enemy-targeted bullet fired since OnEnter.
        /// </summary>
        private bool _isTriggered;

        protected override void OnStart()
        {
            base.OnStart();
            _playerAttackRange = _player.Config.AttackSkillRange;
        }

        public override void OnEnter()
        {
            base.OnEnter();

            var index = GamePrefs.SpecialSkillLevel - 1;
            _countFireBullet = _totalBullets[index];
            // 대포 소리
            SoundManager.PlaySound((SoundID)(35 + index));

            _isTriggered = false;
        }

        private void CheckEnemyCamaraRange()
        {
            var camera = Camera.main;
            var cameraLeft = camera.GetLeft();
            var cameraRight = camera.GetRight();
            var cameraUp = camera.GetTop();
            var cameraDown = camera.GetBottom();

            var column = Cache.Colliders;
            // Fills the shared collider buffer with everything overlapping the camera rectangle,
            // returning at most as many entries as the buffer holds.
            int numColliders = Physics2D.OverlapAreaNonAlloc(new Vector2(cameraLeft, cameraDown), new Vector2(cameraRight, cameraUp), column);
            for (int i = 0; i < numColliders; i++)
            {
                var collider = column[i];
                var enemy = collider.GetComponent<Enemy>();
                // 보이는 몬스터를 리스트에 넣어줌
                if (enemy != null && !enemy.IsOverlap(_player.transform, _playerAttackRange))
                {
                    _enemies.Add(enemy);
                }
            }

            // The list is filled here and cleared by both branches, so it is empty between calls.
            if (_countFireBullet <= 1)
            {
                CheckEnemyNearest();
            }
            else
            {
                CheckEnemyCanFireBullet();
            }
        }

        /// <summary>
        /// Keeps targets spaced apart: for each enemy, later ones overlapping its attack range are
        /// dropped, and --j revisits the slot the removal shifted. For example, A, B, C with B
        /// inside A's range leaves A and C.
        /// </summary>
        private void CheckEnemyCanFireBullet()
        {
            // 이열 종대로 일렬로 공격이 가능한 몬스터만 리스트에 남기는 처리
            for (int i = 0; i < _enemies.Count; ++i)
            {
                var enemy = _enemies[i];
                for (int j = i + 1; j < _enemies.Count; ++j)
                {
                    var otherEnemy = _enemies[j];
                    if (enemy != otherEnemy && enemy != null && otherEnemy.IsOverlap(enemy.transform, _playerAttackRange))
                    {
                        _enemies.RemoveAt(j);
                        --j;
                    }
                }
            }
            SpawnBullet();
        }

        private void CheckEnemyNearest()
        {
            // Enemies 10000 units or more away are never chosen.
            float distance = 10000f;
            foreach (var enemy in _enemies)
            {
                if (enemy != null)
                {
                    float currentDistance = Mathf.Abs(Vector3.Distance(enemy.transform.position, _player.transform.position));
                    if (currentDistance < distance)
                    {
                        distance = currentDistance;
                        _enemyNearest = enemy;
                    }
                }
            }
            if (_enemyNearest != null)
            {
                // With no extra bullets (levels 1 and 5), nothing is fired here.
                if (_countFireBullet >= 1)
                {
                    BulletManager.CreateFireBullet(_enemyNearest, _player.transform.position, null);
                    _countFireBullet--;
                    _enemyNearest = null;
                    FireEvent();
                }
            }
            _enemies.RemoveRange(0, _enemies.Count);
        }

        /// <summary>
        /// Fires one bullet per live enemy until the bullets run out. Leftovers go to platforms in
        /// view in collider order, and once the platforms run out, the clamp sends the rest to the
        /// last one. For example, 3 bullets, 1 enemy and 2 platforms gives one each to the enemy
        /// and both platforms. With no platform in view, leftovers are not fired.
        /// </summary>
        private void SpawnBullet()
        {
            foreach (var enemy in _enemies)
            {
                if (!enemy.Died && _countFireBullet >= 1)
                {
                    _countFireBullet--;
                    BulletManager.CreateFireBullet(enemy, _player.transform.position, null);
                    FireEvent();
                }
            }
            CheckPlatform();
            int index = 0;
            for (int i = _countFireBullet; i >= 1; i--)
            {
                if (_platforms.Count != 0)
                {
                    int index2 = Mathf.Clamp(index, 0, _platforms.Count - 1);
                    BulletManager.CreateFireBullet(null, _player.transform.position, _platforms[index2]);
                    index++;
                }
            }
            _enemies.RemoveRange(0, _enemies.Count);
            _platforms.RemoveRange(0, _platforms.Count);
        }

        private void CheckPlatform()
        {
            var camera = Camera.main;
            var cameraLeft = camera.GetLeft();
            var cameraRight = camera.GetRight();
            var cameraUp = camera.GetTop();
            var cameraDown = camera.GetBottom();

            var column = Cache.Colliders;
            int numColliders = Physics2D.OverlapAreaNonAlloc(new Vector2(cameraLeft, cameraDown), new Vector2(cameraRight, cameraUp), column);
            for (int i = 0; i < numColliders; i++)
            {
                var collider = column[i];
                var platform = collider.GetComponent<Platform>();
                if (platform != null)
                {
                    _platforms.Add(platform);
                }
            }
        }

        /// <summary>
        /// The main bullet starts just above the player with no horizontal direction, before the
        /// extra bullets. FireEvent runs only if it created any.
        /// </summary>
        protected override void OnFireBullet()
        {
            if (BulletManager.CreatePlayerBullet(_player.Config.SkillBulletPrefab, _player, _player.transform.position + OffsetBulletSmall, HDirection.None, _config.SpecialSkillDamageEffect, true, true, true) > 0)
            {
                FireEvent();
            }
            CheckEnemyCamaraRange();
        }

        void FireEvent()
        {
            if (_isTriggered)
            {
                return;
            }
            _isTriggered = true;
        }
    }
}
