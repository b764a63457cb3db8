// Stand-in for UnityEngine.Time: the clock of the stand-in's frame loop (Engine.Step), scaled and unscaled.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time;
        internal static double s_unscaledTime;
        internal static double s_fixedTime;
        internal static float s_deltaTime;
        internal static float s_unscaledDeltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;
        private static float s_timeScale = 1f;
        private static float s_fixedDeltaTime = 0.02f;

        /// <summary>Scaled time at the start of this frame; inside FixedUpdate, the fixed-step time.</summary>
        public static float time => (float)(s_inFixedStep ? s_fixedTime : s_time);

        /// <summary>Scaled length of this frame; inside FixedUpdate, fixedDeltaTime.</summary>
        public static float deltaTime => s_inFixedStep ? s_fixedDeltaTime : s_deltaTime;

        public static float unscaledTime => (float)s_unscaledTime;

        public static float unscaledDeltaTime => s_unscaledDeltaTime;

        public static float fixedTime => (float)s_fixedTime;

        public static float fixedDeltaTime
        {
            get => s_fixedDeltaTime;
            set => s_fixedDeltaTime = Math.Max(value, 0.0001f);
        }

        public static float timeScale
        {
            get => s_timeScale;
            set => s_timeScale = Math.Max(value, 0f);
        }

        public static int frameCount => s_frameCount;

        internal static void Reset()
        {
            s_time = 0;
            s_unscaledTime = 0;
            s_fixedTime = 0;
            s_deltaTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_frameCount = 0;
            s_inFixedStep = false;
            s_timeScale = 1f;
            s_fixedDeltaTime = 0.02f;
        }
    }
}
