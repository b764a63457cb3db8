/*
 * Serializable description of one air-attack hit: the bullet prefab, a knockback force, a sound,
 * and a damage value scaled from a base damage through an editable factor.
 */
using UnityEngine;

namespace Cydavia.Entity.PC
{
    [System.Serializable]
    public class AirAttackHit
    {
        [SerializeField]
        private GameObject _bullet;
        [SerializeField]
        private int _force;
        [SerializeField]
        private AudioClip _sound;

        /// <summary>
        /// Not serialized, so its value comes from the constructor or SetDamage. SetDamage
        /// truncates the scaled value, so base 10 with factor 1.25 gives 12.
        /// </summary>
        private int _damage;
        [SerializeField]
        private float _damageFactor = 1;

        public AirAttackHit(GameObject bullet, int damage, int force, AudioClip sound)
        {
            _bullet = bullet;
            _damage = damage;
            _force = force;
            _sound = sound;
        }

        public void SetDamage(int baseDamage)
        {
            _damage = (int)(baseDamage * _damageFactor);
        }

        public GameObject Bullet { get { return _bullet; } }

        public int Damage { get { return _damage; } }

        public int Force { get { return _force; } }

        public AudioClip Sound { get { return _sound; } }

        public override string ToString()
        {
            return string.Format("[Damage:{0} Force:{1}]", _damage, _force);
        }
    }
}
