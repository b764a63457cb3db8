/*
 * Default ads provider in which every readiness query reports false and every action does nothing.
 * Concrete providers such as UnityAdsManager override these members and report outcomes through
 * the two public callback fields, which callers assign before showing ads.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

public class BaseAdsManager
{
	public Callback<VideoAdsResult> VideoCallback;
	public Callback<InterstitialAdsResult> InterstitialCallback;

	public BaseAdsManager()
	{

	}

	public virtual bool IsVideoLoaded	{ get { return false; } }
	public virtual bool IsInterstitialLoaded { get { return false; } }

	public virtual void RequestAdsManually()
	{
	}

	public virtual void ShowBanner()
	{
	}

	public virtual void HideBanner()
	{
	}

	public virtual void SetBannerPosition(AdPosition position)
	{
	}

	public virtual void ShowInterstitial()
	{
	}

	public virtual void ShowRewarded()
	{
	}
}
