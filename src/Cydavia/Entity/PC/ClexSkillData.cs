/*
 * Inspector-editable settings for the Clex special skill, read by ClexSkill. The timing fields
 * feed BaseSkill and the laser's grow time. The two damage values are not serialized but derived
 * from a base damage by SetDamage, and they stay 0 until it is called.
 */
using System;

using UnityEngine;

namespace Cydavia.Entity.PC
{
    [Serializable]
    public class ClexSkillData
    {
        [SerializeField] GameObject _attackEffect;
        [SerializeField] GameObject _damageEffect;
        [SerializeField] GameObject _secondDamageEffect;
        [SerializeField] GameObject _bullet;
        [SerializeField] float _laserTime = 0.1f;
        [SerializeField] float _bulletTime = 2f;
        [SerializeField] float _skillTime = 3f;
        [SerializeField] float _gameSpeed = 0.5f;
        [SerializeField] float _damageFactor = 3.0f;
        [SerializeField] float _secondDamageFactor = 3.0f;
        [SerializeField] int _force;
        /// <summary>
        /// Force defaults to 0 for the forward pass and 999 for the reverse pass.
        /// </summary>
        [SerializeField] int _secondForce = 999;
        private int _damage;
        private int _secondDamage;

        /// <summary>
        /// Results are truncated: a base damage of 7 with the default factor 3.0 gives 21 for both
        /// passes, while a factor of 2.5 would give 17.
        /// </summary>
        public void SetDamage(int baseDamage)
        {
            _damage = (int)(baseDamage * _damageFactor);
            _secondDamage = (int)(baseDamage * _secondDamageFactor);
        }

        [SerializeField] AudioClip _sound;

        [SerializeField] GameObject _laserPreview;

        // Properties //
        public GameObject AttackEffect { get { return _attackEffect; } }
        public GameObject DamageEffect { get { return _damageEffect; } }
        public GameObject SecondDamageEffect { get { return _secondDamageEffect; } }
        public GameObject Bullet { get { return _bullet; } }

        public float LaserTime { get { return _laserTime; } }
        public float BulletTime { get { return _bulletTime; } }
        public float SkillTime { get { return _skillTime; } }
        public float GameSpeed { get { return _gameSpeed; } }

        public int Damage { get { return _damage; } }
        public int Force { get { return _force; } }
        public int SecondDamage { get { return _secondDamage; } }
        public int SecondForce { get { return _secondForce; } }

        public AudioClip Sound { get { return _sound; } }

        public GameObject LaserPreview { get { return _laserPreview; } }
    }
}
