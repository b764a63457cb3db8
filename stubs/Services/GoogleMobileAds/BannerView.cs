// Stands in for GoogleMobileAds.Api.BannerView (Google Mobile Ads SDK, pre-v5): a banner that never fills without a test's AdsStandIn.SetNextAd.
using System;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly string _adUnitId;
        private readonly AdSize _adSize;
        private AdPosition _position;
        private bool _visible = true;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
            _adSize = adSize;
            _position = position;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>
        /// The answer comes on the next frame, as the SDK's does: OnAdLoaded when a test has made an
        /// ad ready, otherwise OnAdFailedToLoad (no network).
        /// </summary>
        public void LoadAd(AdRequest request)
        {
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

        public void Show()
        {
            _visible = true;
        }

        public void Hide()
        {
            _visible = false;
        }

        public void SetPosition(AdPosition adPosition)
        {
            _position = adPosition;
        }
    }
}
