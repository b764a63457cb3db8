// Stands in for DOTween's shortcut tweens (DOMove, DOScale, DOFade...) on Transform, RectTransform, Image, Text, CanvasGroup and SpriteRenderer.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut reads its start value when it starts (after any delay) and has the component as its
    /// target, so DOTween.Kill(component) reaches it and it stops once the component is destroyed.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Targeted(target, Tweener.OfVector3(() => target.position, v => target.position = v, endValue, duration, snapping));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Targeted(target, Axis(() => target.position, v => target.position = v, false, endValue, duration, snapping));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Targeted(target, Axis(() => target.position, v => target.position = v, true, endValue, duration, snapping));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Targeted(target, Tweener.OfVector3(() => target.localPosition, v => target.localPosition = v, endValue, duration, snapping));
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Targeted(target, Axis(() => target.localPosition, v => target.localPosition = v, false, endValue, duration, snapping));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Targeted(target, Axis(() => target.localPosition, v => target.localPosition = v, true, endValue, duration, snapping));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Targeted(target, Tweener.OfVector3(() => target.localScale, v => target.localScale = v, endValue, duration));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Targeted(target, Rotation(() => target.eulerAngles, q => target.rotation = q, endValue, duration));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Targeted(target, Rotation(() => target.localEulerAngles, q => target.localRotation = q, endValue, duration));
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Targeted(target, Jump(() => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration, snapping));
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Targeted(target, Jump(() => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration, snapping));
        }

        /// <summary>
        /// Moves along a Catmull-Rom curve from the current position through the waypoints at an even speed
        /// (resolution is the number of samples a segment is measured with). PathMode.Ignore: the
        /// rotation is left alone. gizmoColor only drew the path in the editor.
        /// </summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution = 10, Color? gizmoColor = null)
        {
            List<Vector3> points = new List<Vector3>();
            List<float> lengths = new List<float>();
            Tweener tweener = new Tweener(duration, () =>
            {
                points.Add(target.position);
                points.AddRange(path);
                MeasurePath(points, lengths, Math.Max(resolution, 1));
            }, p => target.position = PathPoint(points, lengths, p));
            return Targeted(target, tweener);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Targeted(target, Tweener.OfVector2(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Targeted(target, Tweener.OfVector2(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Targeted(target, Tweener.OfFloat(() => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration));
        }

        /// <summary>The end value is kept within 0..1, as the fill amount is.</summary>
        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Min(Math.Max(endValue, 0f), 1f);
            return Targeted(target, Tweener.OfFloat(() => target.fillAmount, f => target.fillAmount = f, endValue, duration));
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Targeted(target, Tweener.OfFloat(() => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return Targeted(target, Tweener.OfFloat(() => target.alpha, a => target.alpha = a, endValue, duration));
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Targeted(target, Tweener.OfFloat(() => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration));
        }

        private static T Targeted<T>(object target, T tween) where T : Tween
        {
            return tween.SetTarget(target);
        }

        /// <summary>Moves x (or y) alone; the other axes keep whatever they hold at each step.</summary>
        private static Tweener Axis(Func<Vector3> getter, Action<Vector3> setter, bool y, float endValue, float duration, bool snapping)
        {
            return Tweener.OfFloat(() => y ? getter().y : getter().x, value =>
            {
                Vector3 v = getter();
                if (y)
                {
                    v.y = value;
                }
                else
                {
                    v.x = value;
                }
                setter(v);
            }, endValue, duration, snapping);
        }

        private static Color WithAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        /// <summary>Turns the short way round on each axis (DOTween's RotateMode.Fast).</summary>
        private static Tweener Rotation(Func<Vector3> getter, Action<Quaternion> setter, Vector3 endValue, float duration)
        {
            Vector3 start = default(Vector3);
            Vector3 change = default(Vector3);
            return new Tweener(duration, () =>
            {
                start = getter();
                Vector3 c = endValue - start;
                change = new Vector3(ShortAngle(c.x), ShortAngle(c.y), ShortAngle(c.z));
            }, p => setter(Quaternion.Euler(start + change * p)));
        }

        private static float ShortAngle(float angle)
        {
            angle %= 360f;
            if (angle > 180f)
            {
                angle -= 360f;
            }
            else if (angle < -180f)
            {
                angle += 360f;
            }
            return angle;
        }

        /// <summary>
        /// As DOTween: a sequence (eased OutQuad unless set) holding one linear move; x and z go straight
        /// to the end, y rises jumpPower and falls back numJumps times (OutQuad each way) while shifting
        /// to the end height.
        /// </summary>
        private static Sequence Jump(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping)
        {
            numJumps = Math.Max(numJumps, 1);
            Vector3 start = default(Vector3);
            Tweener move = new Tweener(duration, () => start = getter(), p =>
            {
                float halves = p * numJumps * 2f;
                int half = Math.Min((int)Math.Floor(halves), numJumps * 2 - 1);
                float f = halves - half;
                float arc = Eases.Evaluate(Ease.OutQuad, null, half % 2 == 0 ? f : 1f - f);
                Vector3 v = new Vector3(
                    start.x + (endValue.x - start.x) * p,
                    start.y + jumpPower * arc + (endValue.y - start.y) * Eases.Evaluate(Ease.OutQuad, null, p),
                    start.z + (endValue.z - start.z) * p);
                if (snapping)
                {
                    v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
                }
                setter(v);
            });
            move._ease = Ease.Linear;
            Sequence s = new Sequence();
            s.Append(move);
            s._ease = Ease.OutQuad;
            return s;
        }

        private static void MeasurePath(List<Vector3> points, List<float> lengths, int resolution)
        {
            // lengths[i] is the path length from the start to sample i; sample i lies on segment
            // i / resolution at fraction (i % resolution) / resolution.
            lengths.Add(0f);
            Vector3 last = points[0];
            for (int segment = 0; segment < points.Count - 1; segment++)
            {
                for (int step = 1; step <= resolution; step++)
                {
                    Vector3 p = CatmullRom(points, segment, (float)step / resolution);
                    lengths.Add(lengths[lengths.Count - 1] + (p - last).magnitude);
                    last = p;
                }
            }
        }

        private static Vector3 PathPoint(List<Vector3> points, List<float> lengths, float progress)
        {
            if (points.Count < 2)
            {
                return points[0];
            }
            float total = lengths[lengths.Count - 1];
            int samplesPerSegment = (lengths.Count - 1) / (points.Count - 1);
            if (total <= 0f || progress >= 1f)
            {
                return progress <= 0f ? points[0] : points[points.Count - 1];
            }
            float distance = Math.Max(progress, 0f) * total;
            int i = 1;
            while (i < lengths.Count - 1 && lengths[i] < distance)
            {
                i++;
            }
            float span = lengths[i] - lengths[i - 1];
            float sample = i - 1 + (span > 0f ? (distance - lengths[i - 1]) / span : 0f);
            int segment = Math.Min((int)(sample / samplesPerSegment), points.Count - 2);
            return CatmullRom(points, segment, (sample - segment * samplesPerSegment) / samplesPerSegment);
        }

        /// <summary>Point at t (0..1) on the segment from points[i] to points[i+1]; the ends are mirrored for the outer controls.</summary>
        private static Vector3 CatmullRom(List<Vector3> points, int i, float t)
        {
            Vector3 p1 = points[i];
            Vector3 p2 = points[i + 1];
            Vector3 p0 = i > 0 ? points[i - 1] : p1 * 2f - p2;
            Vector3 p3 = i + 2 < points.Count ? points[i + 2] : p2 * 2f - p1;
            float t2 = t * t;
            float t3 = t2 * t;
            return (p1 * 2f + (p2 - p0) * t + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * t2 + (p1 * 3f - p0 - p2 * 3f + p3) * t3) * 0.5f;
        }
    }
}
