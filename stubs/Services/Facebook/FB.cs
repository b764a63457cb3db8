// Stands in for Facebook.Unity.FB (Facebook SDK for Unity): init completes at once; app activation is logged.
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Marks the SDK initialized and calls onInitComplete at once. The stand-in never hides the
        /// game, so onHideUnity is never called.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook] app activated");
        }
    }
}
