/*
 * Running state. On entry it sets the run animation and speed and spawns optional dust and wind
 * particle effects. These trail the player and emit every frame, and on exit they are destroyed
 * and the move speed is reset. Input while running turns the player, stops the run or starts a run
 * attack. Leaving the platform starts a jump-down.
 */
using UnityEngine;

namespace Cydavia.Entity.PC
{
    public class Run : PlayerAgent
    {
        private RunData _runData;
        private ParticleSystemController _dustController;
        private ParticleSystemController _windController;

        public override PlayerState State
        {
            get { return PlayerState.Run; }
        }

        protected override void OnStart()
        {
            _runData = _player.RunData;
        }

        /// <summary>
        /// Shooting is allowed while running only when the run attack is disabled; when it is
        /// enabled, the attack button starts the run attack instead.
        /// </summary>
        public override bool Shootable
        {
            get { return !_player.RunAttackEnabled; }
        }

        public override void OnEnter()
        {
            base.OnEnter();

            _player.AnimationTrigger = TriggerHelper.Run;
            _player.Animator.SetBool(TriggerHelper.Standing, false);
            _player.Walk(_runData.Speed);

            _dustController = PlayParticleSystem(_runData.DustEffect);
            _windController = PlayParticleSystem(_runData.WindEffect);
        }

        /// <summary>
        /// Spawns an effect behind the player: the direction is reversed, and the prefab's x offset
        /// is mirrored when that reversed direction is right. For example, an offset x of 0.5
        /// becomes -0.5 when the player faces left. Returns null when no prefab is set, which
        /// OnUpdate and OnExit check for.
        /// </summary>
        ParticleSystemController PlayParticleSystem(GameObject effectPrefab)
        {
            if (effectPrefab != null)
            {
                var localPosition = effectPrefab.transform.localPosition;
                var direction = _player.Direction.Reverse();
                if (direction.IsRight())
                {
                    localPosition.x *= -1;
                }
                var effect = effectPrefab.Create().GetComponent<ParticleSystemController>();
                effect.Construct(_player.transform.position, localPosition, direction);
                return effect;
            }
            return null;
        }

        public override void OnUpdate()
        {
            if (_dustController != null)
            {
                _dustController.HEmit(_player.transform, _runData.DustStep);
            }
            if (_windController != null)
            {
                _windController.HEmit(_player.transform, _runData.WindStep);
            }
        }

        public override void OnExit()
        {
            if (_dustController != null)
            {
                _dustController.Destroy();
                _dustController = null;
            }
            if (_windController != null)
            {
                _windController.Destroy();
                _windController = null;
            }
            _player.ResetMoveSpeed();
            base.OnExit();
        }

        /// <summary>
        /// Only a button for the other direction is forwarded, to turn the player. A press in the
        /// current direction changes nothing.
        /// </summary>
        public override void OnNavigationButtonPressed(ControlButtonType type)
        {
            if (type.Direction() != _player.Direction)
            {
                _player.ExecNavigationButton(type);
            }
        }

        public override void OnNavigationButtonReleased(ControlButtonType type)
        {
            _player.OnStand();
        }

        public override bool OnActionButtonPressed(ControlButtonType type)
        {
            // Returning true marks the press as handled.
            if (type == ControlButtonType.Attack && _player.RunAttackEnabled)
            {
                _player.OnRunAttack();
                return true;
            }
            return _player.ExecActionButton(type);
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
