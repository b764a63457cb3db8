// Stand-in for UnityEngine.Random: the engine's static random numbers on one seeded generator.
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_random = new System.Random();

        /// <summary>A float in [0, 1].</summary>
        public static float value => (float)s_random.NextDouble();

        /// <summary>A float between min and max, both included.</summary>
        public static float Range(float min, float max) => min + (float)s_random.NextDouble() * (max - min);

        /// <summary>An int from min (included) to max (excluded); min when they are equal.</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return min + s_random.Next(max - min);
            }
            return max + 1 + s_random.Next(min - max);
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    float sqr = v.sqrMagnitude;
                    if (sqr > 1e-6f && sqr <= 1f)
                    {
                        return v / (float)Math.Sqrt(sqr);
                    }
                }
            }
        }
    }
}
