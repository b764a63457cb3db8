using System;

using UnityEngine;

namespace Cydavia.Entity.PC
{
    /// <summary>
    /// The hold-throw of a grabbed enemy, on the timeline of its ThrowDataAdapter. Throwing toward
    /// the side the player faces launches at once; throwing backward first swings the enemy over
    /// to the other side (the player turns halfway through the swing).
    /// </summary>
    public class Throw : BaseThrow
    {
        private static readonly float SwingDuration = 0.1f;
        /// <summary>
        /// The swung enemy ends half a tile in front of the player on the throw side.
        /// </summary>
        private static readonly float SwingOffsetX = Configs.TileWidth * 0.5f;

        private ThrowDataAdapter _data;

        public void Construct(ThrowDataAdapter data)
        {
            _data = data;
            Construct(data.BulletTime, data.ReadyTime, data.ThrowTime);
        }

        protected override bool OnPull(Enemy enemy, Action doneCallback)
        {
            var throwDirection = _player.ThrowDirection;
            if (throwDirection == _player.Direction)
            {
                return false;
            }

            enemy.OnPreThrowed();

            var endPos = _player.transform.position;
            endPos.x += throwDirection.IsLeft() ? -SwingOffsetX : SwingOffsetX;

            var moveToAction = MoveAction.Create(endPos, false, false, SwingDuration, null, LerpDirection.Forward);
            var turnAction = DelayCallFuncAction.Create(SwingDuration * 0.5f, () =>
            {
                enemy.Direction = throwDirection.Reverse();
                _player.Direction = throwDirection;
            });

            var action = ParallelAction.ParallelAll(new BaseAction[] { moveToAction, turnAction });
            enemy.gameObject.PlayAction(action, doneCallback);
            return true;
        }

        protected override void OnThrow()
        {
            base.OnThrow();
            SoundManager.PlaySound(SoundID.PlayerThrow);
            _player.ThrowEnemy(_data);
        }
    }
}
