// Stands in for DOTween's Tweener: a tween of one value from its start (read when it starts) to an end.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween, where Tweener is abstract and its typed subclasses and plugins hold the
    /// values, this stub is one sealed class that drives any value through the startup and apply
    /// delegates its factory methods build.
    /// </summary>
    public sealed class Tweener : Tween
    {
        private readonly Action _startup;
        private readonly Action<float> _apply;

        /// <summary>
        /// startup reads the start value; apply sets the value for a progress where 0 is the start and 1 the
        /// end (past 1 for incremental loops, outside 0..1 for overshooting eases).
        /// </summary>
        internal Tweener(float duration, Action startup, Action<float> apply)
        {
            _duration = Math.Max(duration, 0f);
            _startup = startup;
            _apply = apply;
        }

        internal override void Startup()
        {
            if (_startup != null)
            {
                _startup();
            }
        }

        internal override void ApplyTime(float to, bool isUpdate)
        {
            int loop;
            float progress = Fraction(to, out loop);
            _apply(_loopType == LoopType.Incremental ? loop + progress : progress);
        }

        internal static Tweener OfFloat(Func<float> getter, Action<float> setter, float end, float duration, bool snapping = false)
        {
            float start = 0f;
            float change = 0f;
            return new Tweener(duration, () =>
            {
                start = getter();
                change = end - start;
            }, p => setter(Snap(start + change * p, snapping)));
        }

        internal static Tweener OfVector3(Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration, bool snapping = false)
        {
            Vector3 start = default(Vector3);
            Vector3 change = default(Vector3);
            return new Tweener(duration, () =>
            {
                start = getter();
                change = end - start;
            }, p =>
            {
                Vector3 v = start + change * p;
                setter(snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v);
            });
        }

        internal static Tweener OfVector2(Func<Vector2> getter, Action<Vector2> setter, Vector2 end, float duration, bool snapping = false)
        {
            Vector2 start = default(Vector2);
            Vector2 change = default(Vector2);
            return new Tweener(duration, () =>
            {
                start = getter();
                change = end - start;
            }, p => setter(new Vector2(Snap(start.x + change.x * p, snapping), Snap(start.y + change.y * p, snapping))));
        }

        private static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }
    }
}
