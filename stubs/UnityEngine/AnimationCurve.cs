// Stands in for Unity's UnityEngine.AnimationCurve and Keyframe: a curve through keys, evaluated linearly between them.
using System;

namespace UnityEngine
{
    /// <summary>
    /// In a data asset a curve is written {"keys":[{"time":0,"value":0},{"time":1,"value":1}]}.
    /// </summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys ?? new Keyframe[0];
        }

        /// <summary>
        /// Straight lines between the keys (taken in time order); before the first key and after the
        /// last the curve holds that key's value; a curve without keys is 0.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return 0f;
            }

            Keyframe[] sorted = (Keyframe[])keys.Clone();
            Array.Sort(sorted, (a, b) => a.time.CompareTo(b.time));

            if (time <= sorted[0].time)
            {
                return sorted[0].value;
            }

            for (int i = 1; i < sorted.Length; i++)
            {
                Keyframe right = sorted[i];
                if (time <= right.time)
                {
                    Keyframe left = sorted[i - 1];
                    float span = right.time - left.time;
                    float t = span > 0f ? (time - left.time) / span : 1f;
                    return left.value + (right.value - left.value) * t;
                }
            }

            return sorted[sorted.Length - 1].value;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }
}
