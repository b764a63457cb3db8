using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>Ads, free gems and analytics, and the service rules they rest on.</summary>
public class ServicesTests : GameTest
{
    /// <summary>
    /// The console in place when the test began, put back on Dispose so later tests print to it
    /// again.
    /// </summary>
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _log = new StringWriter();

    public ServicesTests()
    {
        // From here on every Console write lands in _log, and Log returns it as one string.
        Console.SetOut(_log);
    }

    public override void Dispose()
    {
        // Some tests lengthen frames to pass hours quickly; restoring 1/60 s before base cleanup
        // keeps later tests on normal frames.
        Engine.FrameTime = 1f / 60f;
        base.Dispose();
        Console.SetOut(_console);
    }

    private string Log => _log.ToString();

    /// <summary>A new run of the game from the Loading scene; ready is what the ad networks hold at its start.</summary>
    private static void Launch(Action ready = null)
    {
        Restart("Loading");
        // Runs before BuildLoadingScene, so the ad networks already hold this state when start-up
        // initialises the services.
        ready?.Invoke();
        Program.BuildLoadingScene();
        // Start-up counts as finished once the active scene is no longer Loading; if it has not
        // moved on within 60 s the test fails.
        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name != "Loading", 60f));
    }

    private int Count(string text)
    {
        // Escaping makes the brackets in tags match literally instead of as a character class;
        // matches are counted without overlap, so two separate app_quit lines give 2.
        return Regex.Matches(Log, Regex.Escape(text)).Count;
    }

    [Fact]
    public void AdsGoThroughTheRemoteNetworkAndInterstitialsWaitForTheCooldown()
    {
        Launch(() => AdsStandIn.SetNextAd(true, AdsStandIn.Result.Finished));
        Assert.Contains("[MobileAds] initialized", Log);
        Assert.DoesNotContain("[Advertisement] initialized", Log);

        // Four stages open: 1200 - 300 x 3 = 300 s between enforced interstitials.
        for (int stage = 2; stage <= 4; stage++)
        {
            // Records stages 2, 3 and 4 with zero stars, which together with the first stage gives
            // the four open stages of the formula above.
            GamePrefs.SetStar(1, stage, 0);
        }
        // Recomputes the cooldown from the stages now open, taking MaxCoolDown from 1200 down to
        // 300.
        AdsManager.ResumeCoolDown();
        Assert.Equal(300f, AdsManager.MaxCoolDown);

        // One-second frames let RunUntil cover its 400 s budget in about 400 steps.
        Engine.FrameTime = 1f;
        Assert.True(Engine.RunUntil(() => AdsManager.IsInterstitialReady, 400f));
        bool closed = false;
        AdsManager.ShowInterstitial(() => closed = true);
        Assert.True(Engine.RunUntil(() => closed, 5f));
        Assert.Equal(1, Count("[Analytics] interstitial_start"));

        AdsStandIn.SetNextAd(true, AdsStandIn.Result.Finished);
        bool skipped = false;
        AdsManager.ShowInterstitial(() => skipped = true);
        // The callback fires at once, with no frame passing, and interstitial_start stays at 1, so
        // an interstitial asked for inside the cooldown is not shown.
        Assert.True(skipped);
        Assert.Equal(1, Count("[Analytics] interstitial_start"));

        float start = Time.unscaledTime;
        Assert.True(Engine.RunUntil(() => AdsManager.IsInterstitialReady, 400f));
        // Readiness returns one cooldown after the ad that was shown: 300 s, with 5 s of slack for
        // one-second frames.
        Assert.InRange(Time.unscaledTime - start, 295f, 305f);
    }

    [Fact]
    public void RemoteConfigAnswersTheDefaultsManagerSet()
    {
        Launch();
        // With no ad state arranged, the launch keeps Manager's defaults; with no extra stage
        // open, the max cooldown equals StartCoolDown.
        Assert.Equal("admob", Manager.AdsNetwork);
        Assert.Equal(1200f, Manager.StartCoolDown);
        Assert.Equal(60f, Manager.MinCoolDown);
        Assert.Equal(300f, Manager.StageUnlockMinus);
        Assert.Equal(0f, Manager.AdsBannerChance);
        Assert.Equal(1200f, AdsManager.MaxCoolDown);
    }

    [Fact]
    public void ARewardedVideoWithNoAdEndsNotReadyAndIsLoggedAsSkipped()
    {
        Launch();
        VideoAdsResult? result = null;
        AdsManager.ShowRewardedVideo(r => result = r);
        // With no ad prepared, the result arrives within five seconds as NotReady, yet the start
        // event is logged and is followed by a skip.
        Assert.True(Engine.RunUntil(() => result != null, 5f));
        Assert.Equal(VideoAdsResult.NotReady, result);
        Assert.False(AdsManager.IsShowingAds);
        Assert.Contains("[Analytics] rewarded_video_start", Log);
        Assert.Contains("[Analytics] rewarded_video_skip", Log);
    }

    /// <summary>The launch has unloaded a scene (Messenger.Clear), yet Manager's permanent IAP listeners still hear the failure.</summary>
    [Fact]
    public void AnUnpaidPurchaseFailsAndGrantsNothing()
    {
        Launch();
        // One frame passes before the purchase, which then gets two frames to fail.
        Engine.Step();
        int gems = GamePrefs.Gem;
        Manager.BuyProduct(ProductID.GemPackage1);
        Engine.Run(2);
        // The purchase event is logged with suffix 0 and never with suffix 1, and the gem balance
        // is unchanged.
        Assert.Contains("[Analytics] buy_iap_gempackage1_0", Log);
        Assert.DoesNotContain("buy_iap_gempackage1_1", Log);
        Assert.Equal(gems, GamePrefs.Gem);
    }

    /// <summary>A new player starts with no free gems and the refill clock running.</summary>
    [Fact]
    public void FreeGemsRefillOneAnIntervalUpToTheMaximum()
    {
        Launch();
        // Zero free gems together with a set spawn time show that the refill clock started at
        // launch.
        Assert.Equal(0, FreeGemSpawner.Count);
        Assert.NotNull(GamePrefs.FreeGemSpawnTime);

        // The clock runs on unscaled time, so it also runs while the game is paused.
        Time.timeScale = 0f;
        // Ten-second frames run an hour in 360 steps.
        Engine.FrameTime = 10f;
        Engine.RunFor(3600f);
        Assert.Equal(1, GamePrefs.FreeGem);
        Engine.RunFor(4 * 3600f);
        Assert.Equal(5, GamePrefs.FreeGem);
        // At five the pool is full, so the spawn time is cleared and the next hour adds nothing.
        Assert.Null(GamePrefs.FreeGemSpawnTime);
        Engine.RunFor(3600f);
        Assert.Equal(5, FreeGemSpawner.Count);

        // Spending from a full pool starts the clock again.
        FreeGemSpawner.Count -= 2;
        Assert.NotNull(GamePrefs.FreeGemSpawnTime);
        Engine.RunFor(3600f);
        // Five minus two leaves 3, and one hour on the restarted clock brings it to 4.
        Assert.Equal(4, GamePrefs.FreeGem);
    }

    [Fact]
    public void AnalyticsEventsAreLoggedWithTheirParameters()
    {
        GameManager.EnableBoosterShield = true;
        GameManager.EnableBoosterMana = true;
        try
        {
            // The first two arguments print joined with no separator, so 1 and 12 give 112; the
            // third, 2, follows, then the enabled boosters in order.
            Manager.LogEventStageStart(1, 12, 2);
        }
        finally
        {
            // The booster flags are static, so resetting them in finally keeps them out of the
            // next call, which prints none, and out of later tests.
            GameManager.ResetBoosters();
        }
        // With the third argument left out, that value prints as 0.
        Manager.LogEventStageStart(2, 3);
        // Booleans print as 1 for true and 0 for false, as in skill_buy here, buy_zone_3_0 and
        // tutorial done=1.
        Manager.LogEventBuySkill(SkillType.DoubleJump, 3, true);
        Manager.LogEventStageWin(4, 1, 5);
        Manager.LogEventBuyZone(3, false);
        Manager.LogEvent("tutorial", "done", true);

        Assert.Contains("[Analytics] stage_start stage_area_boosters=112_2_shield_mana", Log);
        Assert.Contains("[Analytics] stage_start stage_area_boosters=23_0_none", Log);
        Assert.Contains("[Analytics] skill_buy type_level_success=DoubleJump_3_1", Log);
        Assert.Contains("[Analytics] stage_win stage_star=41_5", Log);
        Assert.Contains("[Analytics] buy_zone_3_0", Log);
        Assert.Contains("[Analytics] tutorial done=1", Log);

        // Quitting reaches the live Manager only, not the prefab it was made from.
        Launch();
        // Exactly one app_quit line shows that the quit event is logged once.
        Application.Quit();
        Assert.Equal(1, Count("[Analytics] app_quit"));
    }
}
