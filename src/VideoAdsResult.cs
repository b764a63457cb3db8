/// <summary>
/// Result of a video ad; IsRewarded is true only for Rewarded.
/// </summary>
public enum VideoAdsResult
{
    Rewarded,
    Canceled,
    NotReady
}
