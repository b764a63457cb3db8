// Stands in for DOTween's ease functions: maps a 0..1 time fraction to a progress fraction.
using System;
using UnityEngine;

namespace DG.Tweening
{
    internal static class Eases
    {
        private const float BackOvershoot = 1.70158f;
        private const float HalfPi = (float)(Math.PI / 2.0);

        /// <summary>
        /// A curve is read over its own time span (0 to its last key), as DOTween does with custom curves.
        /// </summary>
        internal static float Evaluate(Ease ease, AnimationCurve curve, float x)
        {
            if (curve != null)
            {
                float end = 0f;
                foreach (Keyframe key in curve.keys)
                {
                    end = Math.Max(end, key.time);
                }
                return curve.Evaluate(end > 0f ? x * end : x);
            }

            switch (ease)
            {
                case Ease.InSine:
                    return 1f - (float)Math.Cos(x * HalfPi);
                case Ease.OutSine:
                    return (float)Math.Sin(x * HalfPi);
                case Ease.InQuad:
                    return x * x;
                case Ease.OutQuad:
                    return -x * (x - 2f);
                case Ease.InCubic:
                    return x * x * x;
                case Ease.OutCubic:
                    x -= 1f;
                    return x * x * x + 1f;
                case Ease.OutQuart:
                    x -= 1f;
                    return 1f - x * x * x * x;
                case Ease.InBack:
                    return x * x * ((BackOvershoot + 1f) * x - BackOvershoot);
                case Ease.OutBack:
                    x -= 1f;
                    return x * x * ((BackOvershoot + 1f) * x + BackOvershoot) + 1f;
                case Ease.OutBounce:
                    return OutBounce(x);
                default:
                    // Linear, and Flash: DOTween truncates Flash's default overshoot (1.70158) to one
                    // flash, which is a single straight rise from start to end.
                    return x;
            }
        }

        private static float OutBounce(float x)
        {
            if (x < 1f / 2.75f)
            {
                return 7.5625f * x * x;
            }
            if (x < 2f / 2.75f)
            {
                x -= 1.5f / 2.75f;
                return 7.5625f * x * x + 0.75f;
            }
            if (x < 2.5f / 2.75f)
            {
                x -= 2.25f / 2.75f;
                return 7.5625f * x * x + 0.9375f;
            }
            x -= 2.625f / 2.75f;
            return 7.5625f * x * x + 0.984375f;
        }
    }
}
