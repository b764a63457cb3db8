// Stands in for GoogleMobileAds.Api.RewardBasedVideoAd (Google Mobile Ads SDK, pre-v5): the shared rewarded video, never loaded without a test's AdsStandIn.SetNextAd.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd _instance;

        private bool _loadRequested;
        private string _adUnitId;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return _instance ?? (_instance = new RewardBasedVideoAd()); }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        /// <summary>
        /// The answer comes on the next frame: OnAdLoaded when a test has made an ad ready,
        /// otherwise OnAdFailedToLoad (no network).
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            _adUnitId = adUnitId;
            _loadRequested = true;
            StandInLoop.NextFrame(() =>
            {
                if (AdsStandIn.Ready)
                {
                    if (OnAdLoaded != null)
                        OnAdLoaded(this, EventArgs.Empty);
                }
                else
                {
                    if (OnAdFailedToLoad != null)
                        OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill: no network" });
                }
            });
        }

        /// <summary>
        /// True once requested while a test has an ad ready; showing it needs a new LoadAd.
        /// </summary>
        public bool IsLoaded()
        {
            return _loadRequested && AdsStandIn.Ready;
        }

        /// <summary>
        /// Uses up the ready ad. On the next frame a finished video raises OnAdRewarded and then
        /// OnAdClosed; a skipped or failed one raises only OnAdClosed. Does nothing when no ad is
        /// loaded, as the SDK.
        /// </summary>
        public void Show()
        {
            if (!IsLoaded())
                return;

            _loadRequested = false;
            AdsStandIn.Result result = AdsStandIn.TakeShown();
            StandInLoop.NextFrame(() =>
            {
                if (result == AdsStandIn.Result.Finished && OnAdRewarded != null)
                    OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });

                if (OnAdClosed != null)
                    OnAdClosed(this, EventArgs.Empty);
            });
        }
    }
}
