/*
 * Base for every player state. Each subclass overrides only what differs, and the defaults apply
 * otherwise: damageable, visible, able to ground-attack and use the special skill, but not able to
 * shoot. Construct binds the player and its config and then calls OnStart once, so subclasses
 * cache data there. OnEnter and OnExit run on each state change and toggle _isExited.
 */
using System.Diagnostics;
using UnityEngine;

namespace Cydavia.Entity.PC
{
    public class PlayerAgent
    {
        /// <summary>
        /// Shared instance created without Construct, so it has no player or config.
        /// </summary>
        public static readonly PlayerAgent Null = new PlayerAgent();

        protected Player _player;
        protected PlayerConfig _config;
        /// <summary>
        /// True after OnExit until the next OnEnter. Delayed callbacks check it so they do nothing
        /// once the state has been left.
        /// </summary>
        protected bool _isExited;

        public virtual PlayerState State
        {
            get { return PlayerState.None; }
        }

        public virtual bool Damageable
        {
            get { return true; }
        }

        public virtual bool Visible
        {
            get { return true; }
        }

        public virtual bool GroundAttackEnabled
        {
            get { return true; }
        }

        public virtual bool SpecialSkillEnabled
        {
            get { return true; }
        }

        public virtual bool Shootable
        {
            get { return false; }
        }

        public virtual bool CanBeDamagedBy(ObjectBehaviour damageSender, HDirection damagedDirection)
        {
            return true;
        }

        public void Construct(Player player)
        {
            _player = player;
            _config = player.Config;
            OnStart();
        }

        protected virtual void OnStart() { }
        public virtual void OnEnter()
        {
            _isExited = false;
        }
        public virtual void OnUpdate() { }
        public virtual void OnExit()
        {
            _isExited = true;
        }

        public virtual void OnNavigationButtonPressed(ControlButtonType type) { }
        public virtual void OnNavigationButtonReleased(ControlButtonType type) { }
        public virtual bool OnActionButtonPressed(ControlButtonType type) { return false; }
        public virtual void OnActionButtonReleased(ControlButtonType type) { }
        public virtual void OnStickPlatform() { }
        /// <summary>
        /// By default, landing returns the player to standing.
        /// </summary>
        public virtual void OnLanding() { _player.OnStand(); }
        public virtual void OnOutOfPlatform() { }
        public virtual void OnLostPlatform() { }
        public virtual void OnEnterEnemy(Collider2D enemy) { }
        public virtual void OnExitEnemy(Collider2D enemy) { }
        public virtual void OnEnterObstacle(Collider2D col) { }

        /// <summary>
        /// Calls are compiled out when UNITY_EDITOR is not defined, so the argument is not even
        /// evaluated in other builds.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        protected void SetString(string s)
        {
            _player.SetString(s);
        }

        public virtual void OnDrawGizmos() { }
        public override string ToString()
        {
            return GetType().ToString();
        }
    }
}
