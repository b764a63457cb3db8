using Firebase.Analytics;

/// <summary>
/// Analytics of the app's life cycle and coin spending, sent through Firebase Analytics.
/// </summary>
public static class UserTracker
{
    public static void OnApplicationStart()
    {
        FirebaseAnalytics.LogEvent("app_start");
    }

    public static void OnApplicationPause()
    {
        FirebaseAnalytics.LogEvent("app_pause");
    }

    public static void OnApplicationResume()
    {
        FirebaseAnalytics.LogEvent("app_resume");
    }

    public static void OnApplicationQuit()
    {
        FirebaseAnalytics.LogEvent("app_quit");
    }

    /// <summary>
    /// Coins spent (a positive amount).
    /// </summary>
    public static void UseCoin(int coin)
    {
        FirebaseAnalytics.LogEvent("use_coin", "coin", coin);
    }
}
