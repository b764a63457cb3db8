/// <summary>
/// IsRewarded is true only for Rewarded, and false for Canceled and NotReady.
/// </summary>
public static class VideoAdsResultExtensions
{
    public static bool IsRewarded(this VideoAdsResult result)
    {
        return result == VideoAdsResult.Rewarded;
    }
}
