// Stands in for DOTween's tween manager: keeps the live tweens and advances them from the engine stand-in's frame events.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static bool _hooked;

        internal static void Hook()
        {
            if (_hooked)
            {
                return;
            }
            _hooked = true;
            Engine.Updated += () => Update(UpdateType.Normal);
            Engine.LateUpdated += () => Update(UpdateType.Late);
        }

        internal static void Add(Tween tween)
        {
            Hook();
            _tweens.Add(tween);
        }

        /// <summary>The live tweens that are not nested in a sequence, in creation order.</summary>
        internal static List<Tween> Playing()
        {
            return _tweens.FindAll(t => t._active && t._parent == null);
        }

        /// <summary>
        /// Tweens made during this pass (in callbacks) first move on the next frame. Independent tweens use
        /// the unscaled frame time.
        /// </summary>
        private static void Update(UpdateType updateType)
        {
            int count = _tweens.Count;
            for (int i = 0; i < count; i++)
            {
                Tween t = _tweens[i];
                if (t._active && t._parent == null && t._updateType == updateType)
                {
                    t.Tick(t._isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
            }
            _tweens.RemoveAll(t => !t._active || t._parent != null);
        }
    }
}
