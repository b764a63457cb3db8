/*
 * Implements a screen-wide special skill: when its bullet fires, it damages every enemy visible on
 * screen, one after another. DlexSkillData holds the inspector-tuned prefabs, timings and damage
 * factor. DlexSkill passes those timings to BaseSkill and staggers the hits through a
 * DelayCallHelper, which is advanced with unscaled time. Each hit spawns an impact effect on the
 * side of the enemy facing the player and a stone effect with a random sprite.
 */
using UnityEngine;

namespace Cydavia.Entity.PC {
    [System.Serializable]
    public class DlexSkillData {
        [SerializeField] private GameObject _attackEffect;
        [SerializeField] private GameObject _attackStoneEffect;
        [SerializeField] private AudioClip _sound;
        [SerializeField] private float _bulletTime = 1f;
        [SerializeField] private float _skillTime = 3f;
        [SerializeField] private float _gameSpeed = 0.5f;
        /// <summary>
        /// Multiplier applied by SetDamage. Damage stays 0 until SetDamage is called, because
        /// _damage is not serialized.
        /// </summary>
        [SerializeField] private float _damageFactor = 3f;
        [SerializeField] private int _force = 999;
        private int _damage;
        [SerializeField] private GameObject _damageEffect;
        [SerializeField] private GameObject _stoneEffect;
        /// <summary>
        /// Four slots by default. PlayDamageEffect picks one at random for each stone.
        /// </summary>
        [Element("Stone")]
        [SerializeField] Sprite[] _stones = new Sprite[4];

        /// <summary>
        /// The result is truncated toward zero: base 7 × factor 3 gives 21, and base 5 × factor 0.5
        /// gives 2.
        /// </summary>
        public void SetDamage(int baseDamage) {
            _damage = (int)(baseDamage * _damageFactor);
        }

        public GameObject AttackEffect {
            get { return _attackEffect; }
        }
        public GameObject AttackStoneEffect {
            get { return _attackStoneEffect; }
        }

        public AudioClip Sound {
            get { return _sound; }
        }

        public float BulletTime {
            get { return _bulletTime; }
        }

        public float SkillTime {
            get { return _skillTime; }
        }

        public float GameSpeed {
            get { return _gameSpeed; }
        }

        public int Damage {
            get { return _damage; }
        }

        public int Force {
            get { return _force; }
        }

        public GameObject DamageEffect {
            get { return _damageEffect; }
        }

        public GameObject StoneEffect {
            get { return _stoneEffect; }
        }
        public Sprite[] Stones {
            get { return _stones; }
        }

    }

    public class DlexSkill : BaseSkill {
        private static readonly float DamageDelayTime = 0.2f;
        private static readonly float DamageDelayTimeFactor = 0.9f;
        private static readonly float DamageMaxTime = 1f;
        private DlexSkillData _data;

        private DelayCallHelper _delayCallHelper = new DelayCallHelper();

        /// <summary>
        /// Must run before the skill is used: it keeps the data for the later effect and damage
        /// lookups and hands the bullet, skill and game-speed timings to BaseSkill.
        /// </summary>
        public void Construct(DlexSkillData data) {
            _data = data;
            Construct(data.AttackEffect, data.BulletTime, data.SkillTime, data.GameSpeed);
        }

        public override void OnEnter() {
            base.OnEnter();
            SoundManager.PlaySound(_data.Sound, false);
            _player.CreateChild(_data.AttackStoneEffect);
        }

        protected override void OnFireBullet() {
            // The enemy list and its count are captured when the bullet fires. Each delayed
            // callback indexes this list, so enemies that appear later are not hit.
            var enemies = MainGame.GetEnemiesInScreen();
            int count = enemies.Count;
            if (count > 0) {
                // One DamageData3 instance is shared by every enemy's hit, with its direction
                // reset per enemy. It goes back to the pool when the callback for the last index
                // (count - 1) runs.
                var damageData = DamageData3.Create(_player, _data.Damage, _data.Force, true, true, true);
                _delayCallHelper.Play(count, DamageDelayTime, DamageDelayTimeFactor, DamageMaxTime, i => {
                    var enemy = enemies[i];
                    // Enemies that cannot be damaged get no effect and no damage; the helper's
                    // Next is called instead.
                    if (enemy.Damageable) {
                        HDirection direction = _player.transform.GetDirectionTo(enemy.transform);
                        PlayDamageEffect(enemy, direction);
                        damageData.SetDirection(direction);
                        enemy.OnDamaged(damageData, false);
                    } else {
                        _delayCallHelper.Next();
                    }
                    if (i == count - 1) {
                        damageData.ReturnToPool();
                    }
                });
            }
        }

        /// <summary>
        /// Uses the enemy collider's bounding box. For an enemy to the player's left, the flipped
        /// impact appears at its right edge (xMax); otherwise it appears unflipped at its left edge
        /// (xMin). Both use a random height between the box's bottom and top.
        /// </summary>
        private void PlayDamageEffect(Enemy enemy, HDirection direction) {
            var prefab = _data.DamageEffect;
            if (prefab != null) {
                float xMin;
                float xMax;
                float yMin;
                float yMax;
                var col = enemy.Collider;
                ColliderHelper.GetAABB(col, out xMin, out yMax, out xMax, out yMin);
                float y = UnityEngine.Random.Range(yMin, yMax);
                if (direction.IsLeft()) {
                    var obj = prefab.Create(new Vector3(xMax, y, 0f));
                    obj.transform.SetFlipX(true);
                } else {
                    prefab.Create(new Vector3(xMin, y, 0f));
                }
            }
            var stone = _data.StoneEffect;
            if (stone != null) {
                Vector3 position = enemy.transform.position;
                var obj = stone.Create(position, direction);
                var child = obj.transform.GetChild("Stone", true);
                if (child != null) {
                    child.GetComponent<SpriteRenderer>().sprite = _data.Stones.GetRandom();
                }
                // An enemy with no platform has the stone's shadow child hidden.
                if (enemy.Platform == null) {
                    var shadow = obj.transform.GetChild("Shadow", true);
                    if (shadow != null) {
                        shadow.gameObject.SetActive(false);
                    }
                }
            }
        }
        public override void OnUpdate() {
            base.OnUpdate();
            // Advanced with unscaled delta time, so the stagger between hits does not follow the
            // game's time scale.
            _delayCallHelper.Update(Helper.UnscaledDeltaTime);
        }
    }
}
