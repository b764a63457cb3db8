// Stands in for GoogleMobileAds.Api.InterstitialAd (Google Mobile Ads SDK, pre-v5): never loaded without a test's AdsStandIn.SetNextAd.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string _adUnitId;
        private bool _loadRequested;
        private bool _shown;
        private bool _destroyed;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// The answer comes on the next frame: OnAdLoaded when a test has made an ad ready,
        /// otherwise OnAdFailedToLoad (no network). A destroyed ad raises nothing.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            _loadRequested = true;
            StandInLoop.NextFrame(() =>
            {
                if (_destroyed)
                    return;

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
        /// True once requested while a test has an ad ready, until this ad is shown (an interstitial
        /// shows once).
        /// </summary>
        public bool IsLoaded()
        {
            return _loadRequested && !_shown && !_destroyed && AdsStandIn.Ready;
        }

        /// <summary>
        /// Uses up the ready ad; OnAdClosed follows on the next frame, when the ad would be closed.
        /// Does nothing when no ad is loaded, as the SDK.
        /// </summary>
        public void Show()
        {
            if (!IsLoaded())
                return;

            _shown = true;
            AdsStandIn.TakeShown();
            StandInLoop.NextFrame(() =>
            {
                if (_destroyed)
                    return;

                if (OnAdClosed != null)
                    OnAdClosed(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            _destroyed = true;
        }
    }
}
