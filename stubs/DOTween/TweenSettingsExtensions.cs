// Stands in for DOTween's fluent settings (Set*, On*) and Pause/Play, each returning the tween it was given.
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t._ease = ease;
            t._easeCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t._easeCurve = animCurve;
            return t;
        }

        /// <summary>-1 loops forever. Ignored once the tween has started or was nested, as in DOTween.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (!t.Locked)
            {
                t._loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.Locked)
            {
                t._loopType = loopType;
            }
            return t.SetLoops(loops);
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.Locked)
            {
                t._delay = delay;
            }
            return t;
        }

        /// <summary>The target DOTween.Kill(target) finds the tween by.</summary>
        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t._target = target;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t._autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>Normal or late update, on scaled time.</summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
        {
            t._updateType = updateType;
            t._isIndependentUpdate = false;
            return t;
        }

        /// <summary>Normal update, on unscaled time (running while Time.timeScale is 0) when true.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t._updateType = UpdateType.Normal;
            t._isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            tweenParams.ApplyTo(t);
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onKill = action;
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onRewind = action;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            // As in DOTween, a null tween is skipped.
            t?.DoPause();
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            // As in DOTween, a null tween is skipped.
            t?.DoPlay();
            return t;
        }
    }
}
