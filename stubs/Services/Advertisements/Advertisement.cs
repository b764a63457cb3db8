// Stands in for UnityEngine.Advertisements.Advertisement (Unity Ads 3.x): no placement is ever ready without a test's AdsStandIn.SetNextAd.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        private static bool _initialized;
        private static string _gameId;
        private static bool _testMode;

        public static void Initialize(string gameId, bool testMode)
        {
            _gameId = gameId;
            _testMode = testMode;
            _initialized = true;
            Debug.Log("[Advertisement] initialized with game id " + _gameId);
        }

        /// <summary>
        /// False before Initialize and whenever no test has made an ad ready (no network).
        /// </summary>
        public static bool IsReady(string placementId)
        {
            return _initialized && AdsStandIn.Ready;
        }

        /// <summary>
        /// The result reaches options.resultCallback on the next frame, when the ad would close:
        /// the result a test chose for a ready ad (which is used up), otherwise Failed.
        /// </summary>
        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = ShowResult.Failed;
            if (IsReady(placementId))
            {
                switch (AdsStandIn.TakeShown())
                {
                    case AdsStandIn.Result.Finished:
                        result = ShowResult.Finished;
                        break;
                    case AdsStandIn.Result.Skipped:
                        result = ShowResult.Skipped;
                        break;
                }
            }

            StandInLoop.NextFrame(() =>
            {
                if (showOptions != null && showOptions.resultCallback != null)
                    showOptions.resultCallback(result);
            });
        }

        public static class Banner
        {
            /// <summary>
            /// No banner ever loads (no network); with no load options there is nobody to tell.
            /// </summary>
            public static void Load(string placementId)
            {
                Debug.Log("[Advertisement] banner " + placementId + " failed to load: no network");
            }
        }
    }
}
