// Stands in for the ad networks' servers (AdMob and Unity Ads): no ad is ever filled unless a test asks for one.
/// <summary>
/// Stand-in-only test hook shared by the AdMob and Unity Ads stand-ins. With no network no ad is
/// ready; SetNextAd(true, result) makes one ad ready (loads succeed, IsLoaded/IsReady answer true)
/// until it is shown, and that show ends with the given result.
/// </summary>
public static class AdsStandIn
{
    /// <summary>How the next shown ad ends.</summary>
    public enum Result
    {
        /// <summary>Watched to the end: Unity Ads ShowResult.Finished; AdMob raises OnAdRewarded (rewarded video) then OnAdClosed.</summary>
        Finished,
        /// <summary>Closed early: Unity Ads ShowResult.Skipped; AdMob raises OnAdClosed only.</summary>
        Skipped,
        /// <summary>The show fails: Unity Ads ShowResult.Failed; AdMob raises OnAdClosed only.</summary>
        Failed,
    }

    private static bool _ready;
    private static Result _result;

    public static void SetNextAd(bool ready, Result result)
    {
        _ready = ready;
        _result = result;
    }

    internal static bool Ready
    {
        get { return _ready; }
    }

    /// <summary>
    /// Called when an ad is shown: the ready ad is used up and its result returned.
    /// </summary>
    internal static Result TakeShown()
    {
        _ready = false;
        return _result;
    }
}
