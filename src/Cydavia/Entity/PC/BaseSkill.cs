/*
 * Common timeline for special-skill states. Entering slows the game to the configured speed,
 * spawns the attack effect, notifies skill listeners among on-screen colliders and shows the
 * overlay; OnUpdate2 then runs from the scheduler's late update on unscaled time. At _bulletTime
 * it fires once: a mission report, an optional shake, cancelling on-screen enemy bullets, then the
 * OnFireBullet hook for subclasses. At _skillTime it notifies listeners and returns the player to
 * standing, and OnExit unsubscribes and restores the saved game speed. Subclasses call the
 * protected Construct first.
 */
using UnityEngine;

using SkillTarget = Missions.SkillTarget;

namespace Cydavia.Entity.PC
{
    public class BaseSkill : PlayerAgent
    {
        public override PlayerState State { get { return PlayerState.Skill; } }
        public override bool Damageable { get { return false; } }
        public override bool Visible { get { return false; } }
        public override bool SpecialSkillEnabled { get { return false; } }

        protected virtual bool HasShake { get { return true; } }

        private float _mainGameSpeed = 1;

        private GameObject _attackEffectPrefab;
        private float _bulletTime, _skillTime, _gameSpeed;

        private float _time;
        private bool _isFired;

        protected void Construct(GameObject attackEffectPrefab, float bulletTime, float skillTime, float gameSpeed)
        {
            _attackEffectPrefab = attackEffectPrefab;
            _bulletTime = bulletTime;
            _skillTime = skillTime;
            _gameSpeed = gameSpeed;
        }

        public override void OnEnter()
        {
            base.OnEnter();
            _player.StopMove();
            _player.AnimationTrigger = TriggerHelper.Skill;

            // The speed in effect before the skill is saved so OnExit can put it back.
            _mainGameSpeed = MainGame.Instance.Speed;
            MainGame.Instance.Speed = _gameSpeed;
            // Animation speed is raised inversely so the player animates at normal pace in the
            // slowed game: a game speed of 0.5 gives an animation speed of 2.
            _player.AnimationSpeed = 1 / _gameSpeed;
            _player.CreateChild(_attackEffectPrefab);

            MainGame.TraverseCollidersInScreen(collider =>
            {
                var skillListener = collider.GetComponent<IPlayerSkillListener>();
                if (skillListener != null)
                    skillListener.OnPlayerSkillStart();
            }, HExtra, VExtra);

            MainGame.ShowPlayerSpecialSkillOverlay();

            _time = 0;
            _isFired = false;

            // The handler runs outside the state's own update and counts unscaled time, so bullet
            // and skill times are real seconds whatever the game speed.
            Scheduler.onLateUpdate += OnUpdate2;
        }

        protected virtual void OnUpdate2()
        {
            _time += Helper.UnscaledDeltaTime;
            // _isFired makes the fire step run only once per use while OnUpdate2 keeps being
            // called.
            if (!_isFired && _time >= _bulletTime)
            {
                _isFired = true;
                Missions.MissionManager.OnPlayerAttack(Missions.SkillTarget.SpecialSkill);
                if (HasShake)
                    _player.PlayDownShake();

                MainGame.TraverseCollidersInScreen(collider =>
                {
                    var bullet = collider.GetComponent<BaseEnemyBullet>();
                    if (bullet != null)
                        bullet.Cancel();
                }, LayerMasks.EnemyBullet);

                OnFireBullet();
            }

            // With ClexSkillData's defaults of bullet time 2 and skill time 3, the beam fires 2
            // real seconds after entry and the skill ends 1 second later.
            if (_time >= _skillTime)
            {
                MainGame.TraverseCollidersInScreen(collider =>
                {
                    var skillListener = collider.GetComponent<IPlayerSkillListener>();
                    if (skillListener != null)
                        skillListener.OnPlayerSkillFinished();
                }, HExtra, VExtra);
                _player.OnStand();
                MainGame.Instance.OnPlayerSkillFinished();
            }
        }

        public override void OnExit()
        {
            Scheduler.onLateUpdate -= OnUpdate2;

            MainGame.Instance.Speed = _mainGameSpeed;
            _player.AnimationSpeed = 1;
            MainGame.HidePlayerSpecialSkillOverlay();
        }

        protected virtual void OnFireBullet()
        {

        }

        /// <summary>
        /// Extra horizontal and vertical amounts passed to both listener searches.
        /// </summary>
        private static readonly float HExtra = 10;
        private static readonly float VExtra = 10;
    }
}
