// Stands in for DOTween's static DOTween class: set-up, sequences, generic tweens and control by target.
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static void Init()
        {
            TweenManager.Hook();
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.OfFloat(() => getter(), x => setter(x), endValue, duration);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int start = 0;
            int change = 0;
            return new Tweener(duration, () =>
            {
                start = getter();
                change = endValue - start;
            }, p => setter((int)System.Math.Round(start + change * p)));
        }

        /// <summary>A virtual tween: calls setter with a value going from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Tweener.OfFloat(() => startValue, x => setter(x), endValue, duration);
        }

        /// <summary>Kills the tweens made for this target (not those nested in sequences); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in TweenManager.Playing())
            {
                if (targetOrId != null && t._target == targetOrId && t._active)
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        public static int KillAll(bool complete = false)
        {
            int count = 0;
            foreach (Tween t in TweenManager.Playing())
            {
                if (t._active)
                {
                    t.Kill(complete);
                    count++;
                }
            }
            return count;
        }

        public static int Restart(object targetOrId, bool includeDelay = true, float changeDelayTo = -1f)
        {
            int count = 0;
            foreach (Tween t in TweenManager.Playing())
            {
                if (targetOrId != null && t._target == targetOrId && t._active)
                {
                    t.Restart(includeDelay, changeDelayTo);
                    count++;
                }
            }
            return count;
        }
    }
}
