/// <summary>
/// Two interstitial ad outcomes: Closed is 0 and NotReady is 1.
/// </summary>
public enum InterstitialAdsResult
{
    Closed,
    NotReady
}
