// Stands in for DOTween's DOVirtual: delayed calls and virtual float tweens.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        /// <summary>
        /// Calls back once the delay has passed (on unscaled time unless ignoreTimeScale is false), also
        /// when the tween is completed early.
        /// </summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = new Sequence();
            s.AppendInterval(delay);
            s._onDelayedCall = callback;
            s._isIndependentUpdate = ignoreTimeScale;
            return s;
        }

        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return Tweener.OfFloat(() => from, x => onVirtualUpdate(x), to, duration);
        }
    }
}
