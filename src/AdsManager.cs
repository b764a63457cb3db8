/*
 * Gives the game one static entry point for ads and picks the concrete manager once the remote ads
 * config arrives. Banners are allowed by a random percentage chance. Forced interstitials wait for
 * a cooldown that climbs linearly toward a maximum, and that maximum shrinks as more stages are
 * unlocked. Every show sets IsShowingAds and wraps the result, so the caller's callback runs after
 * a short unscaled delay and then the flag is cleared.
 */
using System;
using DG.Tweening;
using GoogleMobileAds.Api;
using UnityEngine;

public static class AdsManager
{

    #region Cool Down

    private static float _maxCoolDown;
    public static float CurrentCoolDown { get { return _currentCoolDown; } }
    public static float MaxCoolDown     { get { return _maxCoolDown; } }
    private static        float _currentCoolDown;
    private static        Tween _updateTween;

    public static void ResumeCoolDown()
    {
        // Start 60, minus 5, 3 stages unlocked gives 60 - 5*2 = 50; the result is clamped between
        // MinCoolDown and StartCoolDown.
        _maxCoolDown = Mathf.Clamp(Manager.StartCoolDown - Manager.StageUnlockMinus * (StageDataManager.TotalStageUnlocked() - 1), 
            Manager.MinCoolDown, Manager.StartCoolDown);

        UpdateCoolDown();
    }

        
    public static void UpdateCoolDown()
    {
        if (_updateTween != null) _updateTween.Kill();
            
        // A value already above the maximum has nothing to animate and already counts as ready.
        if (_currentCoolDown > _maxCoolDown) return;
            
        // The duration equals the distance still to go, so the value rises one unit per second:
        // from 20 to 50 takes 30 seconds. SetUpdate(true) runs it on unscaled time.
        _updateTween = DOVirtual.Float(_currentCoolDown, _maxCoolDown, _maxCoolDown - _currentCoolDown, (UpdateCoolDown))
            .SetUpdate(true)
            .SetEase(Ease.Linear);
    }
        
    private static void UpdateCoolDown(float t)
    {
        _currentCoolDown = t;
    }

    private static bool ReadyShowInterstitial() { return _currentCoolDown >= _maxCoolDown; }
    private static void ResetCoolDown()
    {
        // Restarting from zero makes the next forced interstitial wait the full cooldown.
        _currentCoolDown = 0f;
        UpdateCoolDown();
    }

    #endregion

    #region Variable

    private static BaseAdsManager _adsManager;
    private static bool           _isBannerAllowed;
    
    public static bool IsVideoLoaded        { get { return _adsManager.IsVideoLoaded; } }
    public static bool IsInterstitialLoaded { get { return _adsManager.IsInterstitialLoaded; } }
    public static bool IsInterstitialReady  { get { return _adsManager.IsInterstitialLoaded && ReadyShowInterstitial(); } }
    public static bool IsShowingAds         { get; private set; }

    private static readonly float AdsCloseDelay = 0.02f;

    #endregion

    public static void Init()
    {
        // A placeholder serves calls until the config fetch completes and InitAdsNetwork replaces
        // it.
        _adsManager = new BaseAdsManager();
        Manager.FetchAdsConfig(result =>
        {
            ResumeCoolDown();
            InitAdsNetwork();
        });
    }

    private static void InitAdsNetwork()
    {
        int sdkLevel = Helper.GetAndroidSDKLevel();
        // For these two SDK levels, Unity Ads is used whatever network is configured.
        if (sdkLevel == 27 || sdkLevel == 26)
        {
            _adsManager = new UnityAdsManager();
            return;
        }
        if (Manager.AdsNetwork == "admob") { _adsManager = new AdmobManager(); }
        else { _adsManager = new UnityAdsManager(); }
    }

    #region Admob

    public static void ManualRequest()
    {
        if (_adsManager != null) { _adsManager.RequestAdsManually(); }
    }

    public static void SetBannerPosition(AdPosition position) { _adsManager.SetBannerPosition(position); }

    public static void StartShowBanner()
    {
        SetBannerPosition(AdPosition.Top);

        if (GamePrefs.NoEnforcedAds) return;

        // AdsBannerChance is a percentage: 0 or below never allows banners, and 100 or above
        // always does.
        if (Manager.AdsBannerChance <= 0f)
        {
            _isBannerAllowed = false;
            ShowBanner();
            return;
        }

        if (Manager.AdsBannerChance >= 100f)
        {
            _isBannerAllowed = true;
            ShowBanner();
            return;
        }

        float randomFloat = UnityEngine.Random.value;
        // A chance of 30 allows the banner when the random value is below 0.3. The decision is
        // kept for later ShowBanner calls until this method runs again.
        _isBannerAllowed = randomFloat < Manager.AdsBannerChance * 0.01f;
        ShowBanner();
    } 
    public static void ShowBanner()
    {
        if (GamePrefs.NoEnforcedAds || !_isBannerAllowed) return;
        if (_adsManager != null) { _adsManager.ShowBanner(); }
    }

    public static void HideBanner()
    {
        if (_adsManager != null) { _adsManager.HideBanner(); }
    }


    #endregion

    #region Interstitial
    
    /// <summary>
    /// Shows an interstitial in place of a rewarded video and ignores the cooldown; the callback
    /// gets true only when the ad closed normally.
    /// </summary>
    public static void ShowRewardedInterstitial(Callback<bool> callback)
    {
        if (GamePrefs.NoVideoAdsChest)
        {
            callback.SafeInvoke(true);
            return;
        }
        
        if (!IsInterstitialLoaded)
        {
            callback.SafeInvoke(false);
            return;
        }
        
        IsShowingAds = true;
        Manager.LogEventInterstitialStart();

        _adsManager.InterstitialCallback = result =>
        {
            DOVirtual.DelayedCall(AdsCloseDelay, () =>
            {
                if (result == InterstitialAdsResult.Closed) callback.SafeInvoke(true);
                else callback.SafeInvoke(false);
                IsShowingAds = false;
            }, true);
        };
        _adsManager.ShowInterstitial();
    }
    
    public static void ShowInterstitial(Callback closeCallback = null)
    {
        
        // A skipped interstitial still calls closeCallback, so callers carry on the same way as
        // after an ad.
        if (GamePrefs.NoEnforcedAds || !ReadyShowInterstitial())
        {
            closeCallback.SafeInvoke();
            return;
        }

        Callback<InterstitialAdsResult> callback = result =>
        {
            // Only a real close restarts the cooldown; NotReady leaves it as it is.
            if(result == InterstitialAdsResult.Closed) ResetCoolDown();
            
            DOVirtual.DelayedCall(AdsCloseDelay, () =>
            {
                closeCallback.SafeInvoke();
                IsShowingAds = false;
                
            },true).SetUpdate(true);
        };
        
        IsShowingAds = true;
        Manager.LogEventInterstitialStart();
        _adsManager.InterstitialCallback = callback;
        _adsManager.ShowInterstitial();
    }

 
    #endregion

    #region Rewarded Ads

    public static void ShowRewardedVideo(Callback<VideoAdsResult> videoCallback, bool lazyCheck = false)
    {
        // A rewarded result also resets the interstitial cooldown, so a watched video delays the
        // next forced interstitial.
        Callback<VideoAdsResult> callback = result =>
        {
            DOVirtual.DelayedCall(AdsCloseDelay, () =>
            {
                videoCallback.SafeInvoke(result);
                if (result.IsRewarded())
                {
                    Manager.LogEventRewardedVideoComplete();
                    ResetCoolDown();
                }
                else Manager.LogEventRewardedVideoSkip();
                IsShowingAds = false;
                
            },true).SetUpdate(true);
        };
        
        IsShowingAds = true;

        // lazyCheck adds checks that show messages and report NotReady at once, with no delay;
        // without it, a missing ad is reported through the manager's callback.
        if (lazyCheck)
        {
            if (!Helper.IsOnline())
            {
                MessagePopup.CreateMessage(Configs.TextInternetError);
                videoCallback(VideoAdsResult.NotReady);
                IsShowingAds = false;
                return;
            }

            if (!_adsManager.IsVideoLoaded)
            {
                MessagePopup.CreateMessage(Configs.TextAdsNotReady);
                videoCallback(VideoAdsResult.NotReady);
                IsShowingAds = false;
                return;
            }
        }

        Manager.LogEventRewardedVideoStart();
        _adsManager.VideoCallback = callback;
        _adsManager.ShowRewarded();
    }

    /// <summary>
    /// Only the Rewarded result triggers successCallback; Canceled and NotReady do nothing.
    /// </summary>
    public static void ShowRewardedVideo(Callback successCallback, bool lazyCheck = false)
    {
        ShowRewardedVideo(result =>
        {
            // If user completed the video
            // -> Give reward
            if (result == VideoAdsResult.Rewarded) { successCallback.SafeInvoke(); }
        }, lazyCheck);
    }
    #endregion

}
