/*
 * Runs the stage selection screen against a seeded save and checks the zone map, the stage and
 * zone reveals, and buying a zone for gems. The base class redirects console output into an
 * exception counter for the whole test, and fails the test in Dispose if anything was counted.
 * Seed writes the save and must run before Launch. Launch starts the game at the Loading scene and
 * hooks the scene-load event, so the StageSelection hierarchy is built the moment that scene
 * opens. The helpers then find zone pages, stage buttons and lock covers by component type and
 * object name.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Base of the stage selection tests: seeds a save, starts the game from the Loading scene and, when
/// start-up opens "StageSelection", builds what that scene holds (the StageSelection canvas with its
/// scroll snap, highway, zone buttons, bars roots, zone unlock notice, and the prefabs it reads from
/// PrefabFactory). An exception the engine stand-in logs fails the test.
/// </summary>
public abstract class StageSelectionSceneTest : GameTest
{
    /// <summary>
    /// The writer that was current before the counter took over; Dispose puts it back.
    /// </summary>
    private readonly TextWriter _console;
    /// <summary>
    /// Wraps the original console writer and counts the exceptions written through it, so logged
    /// errors that never reach the test thread still fail the test.
    /// </summary>
    private readonly Program.ExceptionCounter _counter;

    protected StageSelectionSceneTest()
    {
        _console = Console.Out;
        _counter = new Program.ExceptionCounter(_console);
        // From here until Dispose, everything written to the console passes through the counter.
        Console.SetOut(_counter);
    }

    public override void Dispose()
    {
        // The count is read before the console is restored and before base cleanup runs, so output
        // produced during cleanup does not count. The assert comes last so that cleanup still
        // happens when the test fails.
        int exceptions = _counter.Exceptions;
        Console.SetOut(_console);
        base.Dispose();
        Assert.Equal(0, exceptions);
    }

    /// <summary>The page holding the shop (page 0) also holds its ShopManager; the stage menu reads its carousel.</summary>
    protected virtual void BuildShop(Transform canvas)
    {
    }

    /// <summary>A save past the intro with the shop open: stages of zone 1 up to lastStage unlocked.</summary>
    protected static void Seed(int lastStage, Action more = null)
    {
        // The preload completes through the engine step that follows; its callback has nothing to
        // do.
        SingletonScriptableObject<EconomicConfig>.Preload("Configs", () => { });
        Engine.Step();
        GameDataManager.Init(_ => { });
        GamePrefs.Init();
        StageDataManager.Init();
        GamePrefs.FirstTime = false;
        GamePrefs.UnlockShop = 2;
        GamePrefs.AdvertNewCharacter = true;
        GamePrefs.SeenZoneUnlockNotify = true;
        // Unlocks zone 1 from stage 1 through lastStage. For example, Seed(6) leaves stages 7 to
        // 10 of zone 1 locked, which feeds the zone price checked in the tests.
        StageDataManager.UnlockToStage(1, lastStage);
        // Runs after the defaults above so a test can override them, for example setting
        // SeenZoneUnlockNotify back to false or unlocking stages in later zones.
        more?.Invoke();
        Restart("Test");
    }

    /// <summary>Starts the game and runs until the stage selection has faded in and settled (or only woken).</summary>
    protected void Launch(bool settle = true)
    {
        Restart("Loading");
        // The handler is attached before the Loading scene is built, so it is already in place
        // when start-up routes to StageSelection. BuildScene then fills that scene.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == Constants.StageSelection)
            {
                BuildScene();
            }
        };
        Program.BuildLoadingScene();
        if (!settle)
        {
            // With settle false, control returns as soon as the stage selection exists, so a test
            // can see its state before any reveal plays.
            Assert.True(Engine.RunUntil(() => StageSelection.Instance != null, 60f));
            return;
        }
        // A null TransitionManager.OnFinished is taken to mean the fade-in has finished. The extra
        // six seconds let scrolling and reveal animations settle.
        Assert.True(Engine.RunUntil(() => StageSelection.Instance != null && TransitionManager.OnFinished == null, 60f));
        Engine.RunFor(6f);
    }

    /// <summary>
    /// The scroll snap's root, which BuildScene sets to the "Pages" node. Page 0 holds the shop and
    /// page n holds zone n.
    /// </summary>
    protected static RectTransform Pages => StageSelection.Instance.HorizontalScrollSnap.ScrollRoot;

    /// <summary>
    /// Searches inactive children too. First throws if no page carries that zone number.
    /// </summary>
    protected static StageSelectionZone Zone(int zone) =>
        Pages.GetComponentsInChildren<StageSelectionZone>(true).First(page => page.Zone == zone);

    /// <summary>The stage button of zone/stage (StageButton prefab under the zone page's button group).</summary>
    protected static Button StageButton(int zone, int stage) =>
        Zone(zone).GetComponentsInChildren<Button>(true).Where(b => b.name.StartsWith("StageButton")).ElementAt(stage - 1);

    /// <summary>
    /// A zone counts as covered when any LockZone instance under its page is active itself.
    /// activeSelf ignores the state of its parents.
    /// </summary>
    protected static bool Covered(int zone) =>
        Zone(zone).GetComponentsInChildren<Transform>(true).Any(t => t.name.StartsWith("LockZone") && t.gameObject.activeSelf);

    /// <summary>
    /// A fresh texture of the given size, with the sprite covering all of it and the pivot at the
    /// corner.
    /// </summary>
    protected static Sprite Blank(int width, int height) =>
        Sprite.Create(new Texture2D(width, height), new Rect(0f, 0f, width, height), Vector2.zero);

    /// <summary>
    /// Every node gets a RectTransform so UI components and layout work on it. A null parent leaves
    /// the node at the scene root.
    /// </summary>
    protected static GameObject Node(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            // Passing false keeps the node's local values instead of converting its world position
            // into the parent's space.
            go.transform.SetParent(parent, false);
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>
    /// Creates a named child that holds one component of type T and returns that component.
    /// </summary>
    protected static T Part<T>(string name, Transform parent) where T : Component => Node(name, parent, typeof(T)).GetComponent<T>();

    /// <summary>
    /// Same as Node, but built through the engine's prefab factory, so it can be assigned to
    /// PrefabFactory fields and instantiated from them.
    /// </summary>
    protected static GameObject Prefab(string name, params Type[] components)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<RectTransform>();
        foreach (Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }

    /// <summary>
    /// Writes the prefab into the named field of the PrefabFactory singleton, where the game reads
    /// it when it instantiates.
    /// </summary>
    protected static void SetPrefab(string field, GameObject prefab) =>
        SetField(SingletonScriptableObject<PrefabFactory>.Instance, field, prefab);

    /// <summary>A ShopBuyButton: its icon and price text under a Button.</summary>
    protected static ShopBuyButton BuyButton(string name, Transform parent)
    {
        // With no parent the button becomes a prefab, which is how the shop buy-button prefab is
        // made. Otherwise it is built in place, as for the zone notice.
        GameObject go = parent == null ? Prefab(name, typeof(Button)) : Node(name, parent, typeof(Button));
        ShopBuyButton button = go.AddComponent<ShopBuyButton>();
        // The icon sits one level down, under an IconRoot node.
        SetField(button, "_icon", Part<Image>("Icon", Node("IconRoot", go.transform).transform));
        SetField(button, "_text", Part<Text>("Price", go.transform));
        return button;
    }

    private void BuildScene()
    {
        // Prefabs go in first because the scene objects built below instantiate from
        // PrefabFactory.
        BuildPrefabs();

        // Sits at the scene root. The stage selection keeps it in _ignoreRaycast, whose
        // interactable flag one test checks after the reveal.
        Node("IgnoreRaycast", null, typeof(Image), typeof(IgnoreRaycast));

        GameObject canvas = new GameObject("Canvas", typeof(RectTransform));
        // The canvas stays inactive while its components are wired. Components added to an
        // inactive object do not wake until it is activated, so StageSelection starts only after
        // every field below is set.
        canvas.SetActive(false);
        canvas.AddComponent<Canvas>();
        Transform root = canvas.transform;

        GameObject map = Node("Map Scroll", root);
        GameObject pages = Node("Pages", map.transform, typeof(HorizontalLayoutGroup));
        ((RectTransform)pages.transform).sizeDelta = new Vector2(1920f, 1080f);
        // The scroll snap reads its pages from _scrollRoot, which is the root the Pages helper
        // returns.
        HorizontalScrollSnap snap = map.AddComponent<HorizontalScrollSnap>();
        SetField(snap, "_scrollRoot", pages.transform);

        // The highway behind the map is awake before the stage selection reads it.
        GameObject background = Node("Highway", null);
        GameObject truck = Node("Truck", background.transform);
        Image road = Part<Image>("Road", background.transform);
        road.sprite = Blank(512, 64);
        // The truck, its render child and the road are the transforms the highway moves.
        StageSelectionHighway highway = Build<StageSelectionHighway>(background, ("_truckTransform", truck.transform),
            ("_truckRenderTransform", Node("Render", truck.transform).transform), ("_roadTransform", road.transform));

        CanvasGroup zoneUI = Part<CanvasGroup>("Zone UI", root);
        UnlockZoneNotify notify = Part<UnlockZoneNotify>("UnlockZoneNotify", zoneUI.transform);
        // Starts hidden. The tests expect it hidden again after the zone is bought.
        notify.gameObject.SetActive(false);
        SetField(notify, "_title", Part<Text>("Title", notify.transform));
        SetField(notify, "_buyButton", BuyButton("Buy", notify.transform));
        SetField(notify, "_btnClose", Part<Button>("Close", notify.transform));

        // Called before StageSelection is added, so a subclass's shop page already exists when the
        // stage selection wakes.
        BuildShop(root);

        StageSelection selection = canvas.AddComponent<StageSelection>();
        SetField(selection, "_highway", highway);
        SetField(selection, "_zoneButtons", Part<StageSelectionZoneButtons>("ZoneButtons", root));
        SetField(selection, "_zoneColor", Part<StageSelectionZoneColor>("ZoneColor", root));
        SetField(selection, "_horizontalScrollSnap", snap);
        SetField(selection, "_zoneUIGroup", zoneUI);
        SetField(selection, "_unlockZoneNotify", notify);
        SetField(selection, "_bottomUITransform", Node("Bottom", zoneUI.transform).transform);
        SetField(selection, "_rightUITransform", Node("Right", zoneUI.transform).transform);
        SetField(selection, "_topUITransform", Node("Top", zoneUI.transform).transform);
        SetField(selection, "_coinBarRoot", Node("CoinBarRoot", root).transform);
        SetField(selection, "_gemBarRoot", Node("GemBarRoot", root).transform);
        SetField(selection, "_expBarRoot", Node("ExpBarRoot", root).transform);
        SetField(selection, "_shopButtonRoot", Node("ShopButtonRoot", root).transform);
        SetField(selection, "_btnSettings", Part<Button>("Settings", root));
        SetField(selection, "_stageMenuRoot", Node("StageMenuRoot", zoneUI.transform).transform);

        // Activation wakes StageSelection and everything else under the canvas, with all
        // references already assigned.
        canvas.SetActive(true);
    }

    /// <summary>The prefabs the stage selection, its zone pages, bars, chest, mission panel and popups read.</summary>
    protected virtual void BuildPrefabs()
    {
        SetPrefab("_zoneShop", Prefab("ZoneShop"));
        SetPrefab("_zoneComingSoon", Prefab("ZoneComingSoon"));
        SetField(SingletonScriptableObject<PrefabFactory>.Instance, "_zones",
            Enumerable.Range(1, 4).Select(zone => Prefab("Zone" + zone, typeof(StageSelectionZone))).ToArray());
        // The cover that Covered looks for by its LockZone name.
        SetPrefab("_lockZoneButton", Prefab("LockZone", typeof(Image), typeof(Button), typeof(CanvasGroup)));
        SetPrefab("_stageButtonGroup", Prefab("StageButtonGroup"));
        SetPrefab("_stageButton", Prefab("StageButton", typeof(Image), typeof(Button)));
        SetPrefab("_stageButtonText", Prefab("StageButtonText", typeof(Text)));
        GameObject stars = Prefab("StageButtonStars");
        // Three star images, which is the count a test reads under stage 1-1.
        for (int i = 0; i < 3; i++)
        {
            Node("Star", stars.transform, typeof(Image));
        }
        SetPrefab("_stageButtonStars", stars);
        SetPrefab("_stageButtonCheckpoint", Prefab("StageButtonCheckpoint", typeof(Image)));

        SetPrefab("_coinBar", Bar<CoinBar>("CoinBar"));
        SetPrefab("_gemBar", Bar<GemBar>("GemBar"));
        GameObject expBar = Bar<ExpBar>("ExpBar");
        // ExpBar has a level text and a progress image in addition to the fields Bar sets up.
        SetField(expBar.GetComponent<ExpBar>(), "_txtLevel", Part<Text>("Level", expBar.transform));
        SetField(expBar.GetComponent<ExpBar>(), "_imgProgress", Part<Image>("Progress", expBar.transform));
        SetPrefab("_expBar", expBar);
        SetPrefab("_coinPlusObj", Prefab("CoinPlus", typeof(Image)));
        SetPrefab("_gemPlusObj", Prefab("GemPlus", typeof(Image)));

        GameObject shopButton = Prefab("ShopButton", typeof(Image), typeof(Button), typeof(Animator), typeof(ShopButton));
        SetField(shopButton.GetComponent<ShopButton>(), "_txtNotificationCount", Part<Text>("Count", shopButton.transform));
        SetField(shopButton.GetComponent<ShopButton>(), "_imgNotification", Part<Image>("Badge", shopButton.transform));
        SetPrefab("_shopButton", shopButton);

        GameObject chest = Prefab("MissionChest", typeof(MissionChest));
        MissionChest missionChest = chest.GetComponent<MissionChest>();
        SetField(missionChest, "_background", Part<Image>("Background", chest.transform));
        SetField(missionChest, "_openText", Node("OpenText", chest.transform, typeof(Text)));
        SetField(missionChest, "_chest", Node("Chest", chest.transform, typeof(Image), typeof(Animator)));
        TimeCountdown countdown = Part<TimeCountdown>("Countdown", chest.transform);
        SetField(countdown, "_txtTime", Part<Text>("Time", countdown.transform));
        SetField(missionChest, "_timeCountdown", countdown);
        // ProgressBar(...) returns a wired progress bar child of the chest.
        SetField(missionChest, "_progressBar", ProgressBar(chest.transform));
        SetField(missionChest, "_keyTransform", Node("Key", chest.transform).transform);
        SetPrefab("_missionChest", chest);

        GameObject notification = Prefab("MissionNotification", typeof(MissionNotification));
        SetField(notification.GetComponent<MissionNotification>(), "_icon", Part<Image>("Icon", notification.transform));
        SetField(notification.GetComponent<MissionNotification>(), "_progressBar", ProgressBar(notification.transform));
        SetPrefab("_missionNotification", notification);

        GameObject full = Prefab("FullMissionPanel", typeof(CanvasGroup), typeof(FullMissionPanel));
        FullMissionPanel fullPanel = full.GetComponent<FullMissionPanel>();
        SetField(fullPanel, "_icon", Part<Image>("Icon", full.transform));
        SetField(fullPanel, "_desc", Part<Text>("Desc", full.transform));
        SetField(fullPanel, "_progressBar", ProgressBar(full.transform));
        SetField(fullPanel, "_rewardCoin", Part<Text>("RewardCoin", full.transform));
        SetField(fullPanel, "_spawnCoin", Node("SpawnCoin", full.transform).transform);
        SetField(fullPanel, "_rewardKey", Part<Text>("RewardKey", full.transform));
        SetField(fullPanel, "_spawnKey", Node("SpawnKey", full.transform).transform);
        SetField(fullPanel, "_replaceCoin", Part<Text>("ReplaceCoin", full.transform));
        SetField(fullPanel, "_replaceByCoin", Part<Button>("ReplaceByCoin", full.transform));
        SetField(fullPanel, "_replaceByVideo", Part<Button>("ReplaceByVideo", full.transform));
        SetField(fullPanel, "_finishGem", Part<Text>("FinishGem", full.transform));
        SetPrefab("_fullMissionPanel", full);

        GameObject mini = Prefab("MiniMissionPanel", typeof(CanvasGroup), typeof(MiniMissionPanel));
        SetField(mini.GetComponent<MiniMissionPanel>(), "_icon", Part<Image>("Icon", mini.transform));
        SetField(mini.GetComponent<MiniMissionPanel>(), "_progress", Part<Text>("Progress", mini.transform));
        SetField(mini.GetComponent<MiniMissionPanel>(), "_rewardKey", Part<Text>("RewardKey", mini.transform));
        SetPrefab("_miniMissionPanel", mini);
    }

    private static GameObject Bar<T>(string name) where T : Component
    {
        // Shared by the coin, gem and experience bars. It assigns the count text, add target,
        // background and plus icon on whichever bar component T is.
        GameObject bar = Prefab(name, typeof(Image), typeof(Button), typeof(T));
        T component = bar.GetComponent<T>();
        SetField(component, "_txtResource", Part<Text>("Count", bar.transform));
        SetField(component, "_addResourceTarget", Node("Target", bar.transform).transform);
        SetField(component, "_imgBarBG", Part<Image>("Background", bar.transform));
        SetField(component, "_plusIcon", Node("Plus", bar.transform, typeof(Image)));
        return bar;
    }

    private static ProgressBar ProgressBar(Transform parent)
    {
        ProgressBar bar = Part<ProgressBar>("ProgressBar", parent);
        Image image = Part<Image>("Bar", bar.transform);
        // The fill image gets a sprite of its own.
        image.sprite = Blank(64, 16);
        SetField(bar, "_bar", image);
        SetField(bar, "_progress", Part<Text>("Text", bar.transform));
        SetField(bar, "_end", Node("End", bar.transform).transform);
        return bar;
    }
}

/// <summary>The zone map, the reveal of a new stage or zone, and buying a zone for gems.</summary>
public class StageSelectionTests : StageSelectionSceneTest
{
    [Fact]
    public void ZoneMapShowsTheZonesUnlockedInTheSave()
    {
        // Zone 1 through stage 10, zone 2 through stage 3, with the current stage 2-3.
        Seed(10, () =>
        {
            StageDataManager.UnlockToStage(2, 3);
            GamePrefs.SetStar(1, 1, 7);
            GamePrefs.SetCurrentStage(2, 3);
        });

        Launch();

        Assert.Equal(Constants.StageSelection, SceneManager.GetActiveScene().name);
        // Shop, zones 1 and 2, and zone 3 locked as the next page.
        Assert.Equal(4, Pages.childCount);
        // Page 2 is zone 2, the zone of the current stage.
        Assert.Equal(2, StageSelection.Instance.PageIndex);
        Assert.False(Covered(1));
        Assert.False(Covered(2));
        Assert.True(Covered(3));
        SpriteFactory sprites = SingletonScriptableObject<SpriteFactory>.Instance;
        // The current stage 2-3 is drawn normal, and the next stage 2-4 is drawn locked.
        Assert.Same(sprites.StageButtonNormal, StageButton(2, 3).GetComponent<Image>().sprite);
        Assert.Same(sprites.StageButtonLocked, StageButton(2, 4).GetComponent<Image>().sprite);
        Assert.Equal(3, StageButton(1, 1).GetComponentsInChildren<Image>().Count(i => i.name == "Star"));
    }

    [Fact]
    public void ZonePagesStopAtFourAndTheComingSoonPageFollowsZoneFour()
    {
        // Unlocking zone 4 should give pages for the shop, zones 1 to 4, and coming soon, which is
        // 6 in total.
        Seed(10, () => StageDataManager.UnlockToStage(4, 1));

        Launch();

        // Shop, four zones, coming soon.
        Assert.Equal(6, Pages.childCount);
        // The name is matched by prefix because instantiated pages may carry a suffix.
        Assert.StartsWith("ZoneComingSoon", Pages.GetChild(5).name);
        Assert.False(Covered(4));
    }

    [Fact]
    public void NewlyUnlockedStageIsRevealedOnce()
    {
        // Stages 1 to 3 of zone 1 are unlocked, with stage 3 marked as newly unlocked and stage 2
        // current.
        Seed(3, () =>
        {
            GamePrefs.SetCurrentStage(1, 2);
            GamePrefs.SetNewUnlockStage(1, 3);
        });

        // The test does not settle, so the button can be seen still locked before the reveal.
        Launch(false);
        SpriteFactory sprites = SingletonScriptableObject<SpriteFactory>.Instance;
        // Drawn locked until the reveal plays.
        Assert.Same(sprites.StageButtonLocked, StageButton(1, 3).GetComponent<Image>().sprite);

        Assert.True(Engine.RunUntil(() => StageButton(1, 3).GetComponent<Image>().sprite == sprites.StageButtonNormal, 20f));
        Engine.RunFor(3f);
        // After the reveal the marker is reset to -1, and the raycast blocker becomes interactable
        // again.
        Assert.Equal(-1, GamePrefs.NewUnlockStage);
        Assert.True(GetField<IgnoreRaycast>(StageSelection.Instance, "_ignoreRaycast").interactable);
        // The zone notice then counts to and sells at the price zone 2 has now: 50 gems and 5 for
        // each of the seven stages of zone 1 still locked.
        ShopBuyButton buy = UnityEngine.Object.FindObjectOfType<UnlockZoneNotify>().GetComponentInChildren<ShopBuyButton>();
        // 50 + 5 × (10 − 3) = 85. Zone 1 has ten stages and Seed(3) leaves seven of them locked.
        Assert.Equal(85, buy.BuyData.Gem);
        Assert.Equal(85.ToPriceString(), buy.Text.text);

        // The second launch checks that the reveal does not replay: the button starts normal and
        // the marker stays -1.
        Launch();

        Assert.Same(SingletonScriptableObject<SpriteFactory>.Instance.StageButtonNormal, StageButton(1, 3).GetComponent<Image>().sprite);
        Assert.Equal(-1, GamePrefs.NewUnlockStage);
    }

    [Fact]
    public void NewlyUnlockedZoneScrollsToItsPageAndLiftsTheCover()
    {
        // Stage 2-1 is both the current stage and the new unlock, which marks zone 2 as newly
        // unlocked.
        Seed(10, () =>
        {
            StageDataManager.UnlockToStage(2, 1);
            GamePrefs.SetCurrentStage(2, 1);
            GamePrefs.SetNewUnlockStage(2, 1);
        });

        Launch();

        // The map scrolls to page 2 (zone 2), lifts its cover, and clears the zone marker to -1.
        Assert.Equal(2, StageSelection.Instance.PageIndex);
        Assert.False(Covered(2));
        Assert.True(Covered(3));
        Assert.Equal(-1, GamePrefs.NewUnlockZone);
    }

    [Fact]
    public void ZoneBoughtForGemsFromTheNoticeIsUnlocked()
    {
        // Zone 2 costs 50 gems and 5 more for each of the four stages of zone 1 still locked.
        Seed(6, () =>
        {
            // The zone notice shows only while it has not been seen, so this turns it back on.
            GamePrefs.SeenZoneUnlockNotify = false;
            GamePrefs.Gem = 100;
        });
        Launch();
        UnlockZoneNotify notify = UnityEngine.Object.FindObjectOfType<UnlockZoneNotify>();
        ShopBuyButton buy = notify.GetComponentInChildren<ShopBuyButton>();
        // 50 + 5 × (10 − 6) = 70 gems.
        Assert.Equal(70, buy.BuyData.Gem);
        Assert.True(Covered(2));

        buy.GetComponent<Button>().onClick.Invoke();
        Engine.RunFor(3f);

        // 100 − 70 = 30 gems left.
        Assert.Equal(30, GamePrefs.Gem);
        Assert.True(StageDataManager.IsZoneUnlocked(2));
        Assert.True(GamePrefs.SeenZoneUnlockNotify);
        Assert.False(Covered(2));
        // The view stays on zone 2's page, and a locked page for zone 3 now follows it.
        Assert.Equal(2, StageSelection.Instance.PageIndex);
        // The page of zone 3 is added, locked.
        Assert.True(Covered(3));
        Assert.False(notify.gameObject.activeSelf);
    }

    [Fact]
    public void ZoneIsNotSoldWithoutEnoughGemsAndTheGemPacksOpen()
    {
        Seed(6, () =>
        {
            GamePrefs.SeenZoneUnlockNotify = false;
            // 69 gems is one short of the price of 70.
            GamePrefs.Gem = 69;
        });
        Launch();

        UnityEngine.Object.FindObjectOfType<UnlockZoneNotify>().GetComponentInChildren<ShopBuyButton>().GetComponent<Button>().onClick.Invoke();
        Engine.RunFor(2f);

        // The gems and the lock are unchanged, and the gem-pack popup opens instead.
        Assert.Equal(69, GamePrefs.Gem);
        Assert.False(StageDataManager.IsZoneUnlocked(2));
        Assert.True(Covered(2));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<IAPInGamePopup>());
    }

    /// <summary>
    /// Adds the in-game purchase popup and the buy-button and value-text prefabs it fills itself
    /// with, which the too-few-gems test opens.
    /// </summary>
    protected override void BuildPrefabs()
    {
        base.BuildPrefabs();
        GameObject popup = Prefab("IAPInGamePopup", typeof(CanvasGroup), typeof(IAPInGamePopup));
        IAPInGamePopup iap = popup.GetComponent<IAPInGamePopup>();
        SetField(iap, "_icon", Part<Image>("Icon", popup.transform));
        SetField(iap, "_buttonRoot", Node("Buttons", popup.transform).transform);
        SetField(iap, "_btnClose", Part<Button>("Close", popup.transform));
        SetField(iap, "_description", Part<Text>("Description", popup.transform));
        SetPrefab("_iapInGamePopup", popup);
        // Built with no parent so that it becomes a prefab.
        SetPrefab("_shopBuyButton", BuyButton("ShopBuyButton", null).gameObject);
        SetPrefab("_shopValueText", Prefab("ShopValueText", typeof(Text)));
    }
}
