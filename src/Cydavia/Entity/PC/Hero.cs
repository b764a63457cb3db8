/*
 * A player type whose tuning comes from one serialized HeroConfig asset. Almost every overridden
 * property forwards to the matching HeroConfig member, so balancing happens on the asset, not
 * here. A few values are fixed in code instead: double jump is the attack kind, running and run
 * attacks are enabled, and the special skill is allowed. Several HeroConfig getters write the
 * config's damage into their hit data on each read, so reading ground hits, air hits, double jump
 * data or the run attack adapter through Hero also refreshes that damage.
 */
using UnityEngine;

namespace Cydavia.Entity.PC
{
    public class Hero : Player
    {
        /// <summary>
        /// Must be assigned in the inspector, because every forwarded getter dereferences it and
        /// will throw on first read if it is missing.
        /// </summary>
        [SerializeField]
        protected HeroConfig _heroConfig;

        #region Config

        public override HeroConfig HeroConfig
        {
            get
            {
                return _heroConfig;
            }
        }

        /// <summary>
        /// Base stats come straight from the asset's serialized values, with no scaling applied
        /// here.
        /// </summary>
        protected override int ConfigHp
        {
            get
            {
                return _heroConfig.Hp;
            }
        }

        protected override int ConfigMana
        {
            get
            {
                return _heroConfig.Mana;
            }
        }

        protected override int ConfigSkillMana
        {
            get
            {
                return _heroConfig.SkillMana;
            }
        }

        protected override int ConfigWeight
        {
            get
            {
                return _heroConfig.Weight;
            }
        }

        protected override Vector3 ShadowScale
        {
            get
            {
                return _heroConfig.ShadowScale;
            }
        }

        /// <summary>
        /// Each read re-applies the config damage to every hit and returns the asset's own array,
        /// so edits to the returned array change the asset.
        /// </summary>
        public override GroundAttackHit[] GroundAttackHits
        {
            get
            {
                return _heroConfig.GroundAttackHits;
            }
        }

        public override DoubleGameObject GroundAttackDamageEffect
        {
            get
            {
                return _heroConfig.GroundAttackDamageEffect;
            }
        }

        public override AirAttackHit[] AirAttackHits
        {
            get
            {
                return _heroConfig.AirAttackHits;
            }
        }

        public override MoveData AirAttackMove
        {
            get
            {
                return _heroConfig.AirAttackMove;
            }
        }

        public override float AirAttackMinHeight
        {
            get
            {
                return _heroConfig.AirAttackMinHeight;
            }
        }

        public override float AirAttackMinTime
        {
            get
            {
                return _heroConfig.AirAttackMinTime;
            }
        }

        public override GameObject AirAttackEffectPrefab
        {
            get
            {
                return _heroConfig.AirAttackEffect;
            }
        }

        /// <summary>
        /// Forwards the config's AirAttackDamageEffect; only the property name differs.
        /// </summary>
        public override DoubleGameObject AirAttackDamageEffectPrefab
        {
            get
            {
                return _heroConfig.AirAttackDamageEffect;
            }
        }

        public override GameObject AirAttackColliderPrefab
        {
            get
            {
                return _heroConfig.AirAttackCollider;
            }
        }

        public override MoveData AirBackwardMove
        {
            get
            {
                return _heroConfig.AirBackwardMove;
            }
        }

        public override float AirBackwardTime
        {
            get
            {
                return _heroConfig.AirBackwardTime;
            }
        }

        /// <summary>
        /// Fixed in code rather than read from config. The global:: prefix reaches the
        /// root-namespace enum, whose name clashes with this property's name.
        /// </summary>
        public override DoubleJumpType DoubleJumpType
        {
            get
            {
                return global::DoubleJumpType.Attack;
            }
        }

        public override DoubleJumpAttackData DoubleJumpAttackData
        {
            get
            {
                return _heroConfig.DoubleJumpAttackData;
            }
        }

        protected override GrabData GrabData
        {
            get
            {
                return _heroConfig.GrabData;
            }
        }

        /// <summary>
        /// Running and run attacks are unconditionally enabled for this type.
        /// </summary>
        public override bool RunEnabled
        {
            get
            {
                return true;
            }
        }

        public override bool RunAttackEnabled
        {
            get
            {
                return true;
            }
        }

        public override RunData RunData
        {
            get
            {
                return _heroConfig.RunData;
            }
        }

        /// <summary>
        /// A new adapter is built on every read, and the config damage is set on the run attack
        /// data before it is wrapped.
        /// </summary>
        public override RunAttackDataAdapter RunAttackDataAdapter
        {
            get
            {
                return _heroConfig.RunAttackDataAdapter;
            }
        }

        /// <summary>
        /// Returns null when the asset's defend flag is off, so callers must handle a hero that
        /// cannot defend.
        /// </summary>
        public override DefendData DefendData
        {
            get
            {
                return _heroConfig.DefendData;
            }
        }

        #endregion Config

        /// <summary>
        /// The special skill is always allowed for this type, with no check on mana or other state.
        /// </summary>
        public override bool CanDoSpecialSkill()
        {
            return true;
        }
    }
}
