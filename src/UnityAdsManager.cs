/*
 * Ads provider that shows interstitial and rewarded ads through Unity Ads and delegates all banner
 * calls to an AdmobManager created with only banners enabled. Show calls check readiness first and
 * otherwise report NotReady through the matching callback. After an ad ends, ShowAds routes
 * Unity's ShowResult to a handler that translates it into the game's result enums.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : BaseAdsManager
{
	private AdmobManager _admobManager;
	public UnityAdsManager() :base()
	{
		bool testMode = false;

		Advertisement.Initialize(Configs.UnityGameID, testMode);
		Advertisement.Banner.Load(Configs.UnityBannerID);

		_admobManager = new AdmobManager(videoOn: false, interOn: false, bannerOn: true);
	}

	public override bool IsVideoLoaded
	{
		get
		{ 
			return Advertisement.IsReady(Configs.UnityRewardedVideoID);
		}
	}

	public override bool IsInterstitialLoaded
	{
		get
		{
			return Advertisement.IsReady(Configs.UnityInterstitialID);
		}
	}

	// Ý đồ là hiển thị banner UnityAds nhưng không dùng vì UnityAds hiển thị rất xấu!!!
	public override void ShowBanner()
	{
		_admobManager.ShowBanner();
	}

	public override void HideBanner()
	{
		_admobManager.HideBanner();
	}

	public override void SetBannerPosition(AdPosition position)
	{
		_admobManager.SetBannerPosition(position);
	}

	public override void ShowInterstitial()
	{
		if (Advertisement.IsReady(Configs.UnityInterstitialID))
		{
			ShowAds((result) => HandleInterstitialShowResult(result), Configs.UnityInterstitialID);
		}
		else
		{
			InterstitialCallback.SafeInvoke(InterstitialAdsResult.NotReady);
		}
	}

	private void HandleInterstitialShowResult(ShowResult result)
	{
		// Finished and Skipped both count as a normal close; only Failed maps to NotReady.
		if (result == ShowResult.Finished || result == ShowResult.Skipped)
		{
			InterstitialCallback.SafeInvoke(InterstitialAdsResult.Closed);
		}
		else
		{
			InterstitialCallback.SafeInvoke(InterstitialAdsResult.NotReady);
		}
	}

	public override void ShowRewarded()
	{
		if (Advertisement.IsReady(Configs.UnityRewardedVideoID))
		{
			ShowAds((result) => HandleVideoShowResult(result), Configs.UnityRewardedVideoID);
		}
		else
		{
			VideoCallback.SafeInvoke(VideoAdsResult.NotReady);
		}
	}

	private void HandleVideoShowResult(ShowResult result)
	{
		// Only a fully watched video grants the reward; skipping reports Canceled, and a failure
		// reports NotReady.
		if (result == ShowResult.Finished)
		{
			VideoCallback.SafeInvoke(VideoAdsResult.Rewarded);
		}
		else if (result == ShowResult.Skipped)
		{
			VideoCallback.SafeInvoke(VideoAdsResult.Canceled);
		}
		else
		{
			VideoCallback.SafeInvoke(VideoAdsResult.NotReady);
		}
	}

	private void ShowAds(Callback<ShowResult> resultHandle, string id)
	{
		var options = new ShowOptions();
		// The handler is wrapped so the result reaches it through ShowOptions.resultCallback once
		// Unity Ads finishes.
		options.resultCallback = (result) =>
		{
			resultHandle.SafeInvoke(result);
		};

		Advertisement.Show(id, options);
	}
}
