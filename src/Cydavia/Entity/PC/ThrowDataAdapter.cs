using UnityEngine;

namespace Cydavia.Entity.PC
{
    /// <summary>
    /// Run-time view of one throw: the serialized arc and timeline of a ThrowData plus the damage,
    /// force, slide and effects set for the current skill level. Damage/Force hit the thrown enemy;
    /// BulletDamage/BulletForce hit the enemies it flies into.
    /// </summary>
    public class ThrowDataAdapter
    {
        private readonly ThrowData _data;

        public ThrowDataAdapter(ThrowData data)
        {
            _data = data;
        }

        public Parabola2 Parabola { get { return _data.Parabola; } }

        public float Top { get { return _data.Top; } }

        public float BulletTime { get { return _data.BulletTime; } }

        public float ReadyTime { get { return _data.ReadyTime; } }

        public float ThrowTime { get { return _data.ThrowTime; } }

        public int Damage { get; private set; }

        public int Force { get; private set; }

        public int BulletDamage { get; private set; }

        public int BulletForce { get; private set; }

        public GameObject DamageEffectPrefab { get; private set; }

        public GameObject BulletDamageEffectPrefab { get; private set; }

        public float FallSlideDistance { get; private set; }

        public void SetDamageAndForce(int damage, int force)
        {
            Damage = damage;
            Force = force;
        }

        public void SetBulletDamageAndForce(int damage, int force)
        {
            BulletDamage = damage;
            BulletForce = force;
        }

        public void SetAttackEffectPrefab(GameObject prefab)
        {
            DamageEffectPrefab = prefab;
        }

        public void SetBulletDamageEffectPrefab(GameObject prefab)
        {
            BulletDamageEffectPrefab = prefab;
        }

        public void SetFallSlideDistance(float distance)
        {
            FallSlideDistance = distance;
        }
    }
}
