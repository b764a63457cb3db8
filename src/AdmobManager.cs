/*
 * Wraps the Google Mobile Ads SDK behind BaseAdsManager for banner, interstitial and
 * rewarded-video ads. The constructor initializes the SDK and starts a load for each enabled
 * format. Each format retries a failed load after a delay that grows with its own failure counter,
 * and a successful load resets that counter to zero. Show calls report NotReady through
 * InterstitialCallback or VideoCallback when no ad is loaded. Close handlers report the outcome
 * and request the next ad.
 */
using System;
using DG.Tweening;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobManager : BaseAdsManager
{
    private InterstitialAd     _interstitial;
    private RewardBasedVideoAd _rewardedVideo;

    private BannerView _banner;
    /// <summary>
    /// Cleared before each show and set only by the reward event, so the close handler can tell a
    /// finished video from a skipped one.
    /// </summary>
    private bool _isRewarded;
    private int  _requestRewardedCount;
    private int  _requestInterstitialCount;
    private int  _requestBannerCount;

    // Some data
    private bool _interOn;
    private bool _videoOn;

    /// <summary>
    /// The flags only decide which formats are requested here; videoOn and interOn are also kept so
    /// RequestAdsManually skips formats that were never set up.
    /// </summary>
    public AdmobManager(bool videoOn = true, bool interOn = true, bool bannerOn = true)
    {
        _videoOn = videoOn;
        _interOn = interOn;

        MobileAds.Initialize(Configs.AdsID);

        if (videoOn)
        {
            InitRewardedAds();
            RequestRewarded();
        }

        if (interOn)
        {
            RequestInterstitial();
        }

        if (bannerOn)
        {
            RequestBanner();
        } }

    public override bool IsVideoLoaded        { get { return _rewardedVideo.IsLoaded(); } }
    public override bool IsInterstitialLoaded { get { return _interstitial.IsLoaded(); } }

    private void RequestBanner()
    {
        // Each call, including a retry after a failed load, builds a new BannerView and replaces
        // the field.
        _banner = new BannerView(Configs.BannerID, AdSize.Banner, AdPosition.Top);

        // Load a banner ad.
        AdRequest request = new AdRequest.Builder().Build();
        _banner.LoadAd(request);

        // Called an ad request has successfully loaded.
        _banner.OnAdLoaded += (sender, e) => { _requestBannerCount = 0; };

        // Called when an ad request failed to load.
        _banner.OnAdFailedToLoad += (sender, args)
                                        =>
        {
            _requestBannerCount++;

            // With an interval of 10 and a maximum of 60, the first failure waits 10, the third
            // waits 30, and the seventh would wait 70 but is clamped to 60.
            float delay = Mathf.Clamp(Configs.AdsRequestInterval * _requestBannerCount,
                    Configs.AdsRequestInterval, Configs.MaxAdsRequestInterval);

            DOVirtual.DelayedCall(delay, RequestBanner);
        };

        // The banner starts hidden; showing it is left to AdsManager.
        _banner.Hide();
    }

    public override void ShowBanner()
    {
        if (_banner != null)
        {
            _banner.Show();
        }
    }

    public override void HideBanner()
    {
        if (_banner != null)
        {
            _banner.Hide();
        }
    }

    public override void SetBannerPosition(AdPosition position)
    {
        if (_banner != null) { _banner.SetPosition(position); }
    }

    public override void ShowInterstitial()
    {
        if (_interstitial.IsLoaded())
        {
            _interstitial.Show();
        }
        else
        {
            // Nothing is shown, so the caller gets NotReady at once instead of waiting for a close
            // event.
            InterstitialCallback.SafeInvoke(InterstitialAdsResult.NotReady);
        }
    }

    /// <summary>
    /// Each interstitial object serves one show: the old one is destroyed and a fresh one is
    /// loaded, with the handlers attached to the new object.
    /// </summary>
    private void RequestInterstitial()
    {
        if (_interstitial != null)
        {
            _interstitial.Destroy();
        }

        _interstitial = new InterstitialAd(Configs.InterstitialID);

        // Load an interstitial ad
        AdRequest request = new AdRequest.Builder().Build();
        _interstitial.LoadAd(request);

        _interstitial.OnAdClosed += OnInterstitialClosed;

        // Called an ad request has successfully loaded.
        _interstitial.OnAdLoaded += (sender, args) => { _requestInterstitialCount = 0; };

        _interstitial.OnAdFailedToLoad += (sender, args)
                                              =>
        {
            _requestInterstitialCount++;

            float delay = Mathf.Clamp(Configs.AdsRequestInterval * _requestInterstitialCount,
                    Configs.AdsRequestInterval, Configs.MaxAdsRequestInterval);

            DOVirtual.DelayedCall(delay, RequestInterstitial);
        };
    }

    private void OnInterstitialClosed(object sender, EventArgs e)
    {
        // The next interstitial starts loading before Closed is reported to the caller.
        RequestInterstitial();
        InterstitialCallback.SafeInvoke(InterstitialAdsResult.Closed);
    }

    private void InitRewardedAds()
    {
        // The rewarded video object comes from the SDK's shared Instance, so handlers are attached
        // once here and RequestRewarded only issues loads.
        _rewardedVideo = RewardBasedVideoAd.Instance;

        // Register event
        _rewardedVideo.OnAdRewarded += OnVideoRewarded;
        _rewardedVideo.OnAdClosed   += OnVideoClosed;

        // Called an ad request has successfully loaded.
        _rewardedVideo.OnAdLoaded += (sender, e) => { _requestRewardedCount = 0; };

        _rewardedVideo.OnAdFailedToLoad += (sender, args)
                                               =>
        {
            _requestRewardedCount++;

            float delay = Mathf.Clamp(Configs.AdsRequestInterval * _requestRewardedCount,
                    Configs.AdsRequestInterval, Configs.MaxAdsRequestInterval);
            DOVirtual.DelayedCall(delay, RequestRewarded);
        };
    }

    public override void ShowRewarded()
    {
        if (_rewardedVideo.IsLoaded())
        {
            // Cleared before showing so a reward from an earlier show can't mark this one as
            // rewarded.
            _isRewarded = false;
            _rewardedVideo.Show();
        }
        else
        {
            VideoCallback.SafeInvoke(VideoAdsResult.NotReady);
        }
    }

    private void RequestRewarded()
    {
        AdRequest request = new AdRequest.Builder().Build();
        _rewardedVideo.LoadAd(request, Configs.RewardedVideoID);
    }

    private void OnVideoClosed(object sender, EventArgs e)
    {
        RequestRewarded();

        // The result is Rewarded only if OnVideoRewarded ran since ShowRewarded; otherwise it is
        // Canceled.
        if (!_isRewarded) { VideoCallback.SafeInvoke(VideoAdsResult.Canceled); }
        else { VideoCallback.SafeInvoke(VideoAdsResult.Rewarded); }
    }

    private void OnVideoRewarded(object sender, Reward e) { _isRewarded = true; }

    /// <summary>
    /// Reloads only enabled formats that exist and aren't loaded, so an ad that is already loaded
    /// is never discarded.
    /// </summary>
    public override void RequestAdsManually()
    {
        if (_interOn)
        {
            if (_interstitial != null && !_interstitial.IsLoaded()) { RequestInterstitial(); }
        }

        if (_videoOn)
        {
            if (_rewardedVideo != null && !_rewardedVideo.IsLoaded()) { RequestRewarded(); }
        }
    }
}
