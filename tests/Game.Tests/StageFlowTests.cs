/*
 * Drives a stage scene through its own UI to check pausing, backgrounding, leaving for the stage
 * selection, muting, winning, dying, reviving and the ads chest. Each test opens a held stage
 * through OpenHeldStage, which registers the StagePrefabs set in PrefabFactory so the pause popup,
 * lose truck and message popups can be instantiated. Buttons are reached through private fields
 * with GetField and fired through onClick or pointer events, and Engine's Run, RunFor, RunUntil
 * and Step advance frames between actions. Assertions then read global state: Time.timeScale,
 * GamePrefs, MainGame statics, SoundManager and the Log text.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>Pause, win, death and revive, and the ads chest in a stage scene.</summary>
public class StageFlowTests : StageBuilder
{
    /// <summary>
    /// Opens the stage with the ground outside its area and the area waiting for the player to
    /// walk into its Start at x, so the stage stays in play until then.
    /// </summary>
    private void OpenHeldStage(System.Action fill = null, float x = 100f)
    {
        // OpenStage runs this callback while the scene loads, so every prefab and object below
        // exists before the area or any popup is created.
        OpenStage(() =>
        {
            // The prefabs are registered before fill runs, so a test's fill can overwrite one of
            // them, as AddStar does for the star collect popup.
            StagePrefabs.Add();
            // SetParent(null, true) keeps the ground's world position but takes it out from under
            // the area, so the player still stands on it.
            AreaChildren.Find("Ground").SetParent(null, true);
            // The Start sits half a unit above the ground top at x; with the default of 100 the
            // player never walks that far, while the win test passes 3 so a short run reaches it.
            UI("Start", AreaChildren.parent).transform.position = new Vector3(x, GroundTop + 0.5f, 0f);
            // Fill runs last so its objects can be placed against GroundTop and parented under an
            // area that already has its Start.
            fill?.Invoke();
        });
    }

    [Fact]
    public void PauseButtonStopsTimeAndResumeRestartsIt()
    {
        OpenHeldStage();
        MainGameUI ui = SimpleSingleton<MainGameUI>.Instance;

        // The pause button is private on MainGameUI, so it is read by reflection and clicked
        // through its onClick event.
        GetField<Button>(ui, "_btnPause").onClick.Invoke();
        PausePopup popup = Object.FindObjectOfType<PausePopup>();
        // UnlockShop is not set in this test, so the popup keeps its stage-selection button
        // inactive; the shop test below shows the other case.
        Assert.False(GetField<Button>(popup, "_btnStageSelection").gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        Assert.True(MainGame.Instance.Paused);
        Assert.False(SoundManager.IsMusicPlaying);

        // Half a second of frames passes with the time scale at zero before Resume is pressed.
        Engine.RunFor(0.5f);
        GetField<Button>(popup, "_btnResume").onClick.Invoke();
        // Resume restores the time scale, the paused flag and the music within the click itself,
        // before any further frame runs.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(MainGame.Instance.Paused);
        Assert.True(SoundManager.IsMusicPlaying);
        Engine.RunFor(0.5f);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the popup
        // was destroyed once it closed; Assert.Null would see the still-set C# reference.
        Assert.True(popup == null);
        AssertNoExceptions();
    }

    [Fact]
    public void GoingToTheBackgroundOpensThePausePopupAndComingBackLeavesTheStagePaused()
    {
        OpenHeldStage();
        // SendApplicationPause(true) plays the app going to the background; that alone must open
        // the pause popup and stop time.
        Engine.SendApplicationPause(true);
        Assert.NotNull(Object.FindObjectOfType<PausePopup>());
        Assert.Equal(0f, Time.timeScale);

        // Coming back must not resume on its own: time stays at zero until the player presses
        // Resume.
        Engine.SendApplicationPause(false);
        Engine.RunFor(0.5f);
        // Assert.Single checks that returning from the background did not open a second pause
        // popup on top of the first.
        Assert.Single(Object.FindObjectsOfType<PausePopup>());
        Assert.Equal(0f, Time.timeScale);
        AssertNoExceptions();
    }

    [Fact]
    public void WithTheShopOpenThePausePopupLeavesForTheStageSelectionAfterConfirming()
    {
        // Fill sets UnlockShop while the scene loads, before the popup is built, so the popup
        // shows its stage-selection button.
        OpenHeldStage(() => GamePrefs.UnlockShop = 1);
        GetField<Button>(SimpleSingleton<MainGameUI>.Instance, "_btnPause").onClick.Invoke();
        Engine.RunFor(0.5f);
        Button stageSelection = GetField<Button>(Object.FindObjectOfType<PausePopup>(), "_btnStageSelection");
        Assert.True(stageSelection.gameObject.activeInHierarchy);

        // The first click only asks for confirmation through a MessagePopup; the stage is left
        // after the confirming button.
        stageSelection.onClick.Invoke();
        Engine.RunFor(0.5f);
        MessagePopup confirm = Object.FindObjectOfType<MessagePopup>();
        // The confirmation popup's buttons are read from its private _buttons list; the test
        // presses the second one, at index 1, to confirm.
        GetField<System.Collections.Generic.List<Button>>(confirm, "_buttons")[1].onClick.Invoke();
        // The quit is logged within the click, before any frame has run, so it is checked before
        // waiting for the scene change.
        Assert.Contains("stage_quit stage_area=11_1", Log);
        // RunUntil returns false when the condition does not hold within 5 seconds, which fails
        // the assertion.
        Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == Constants.StageSelection, 5f));
        // Leaving puts the time scale back to 1 even though the pause had set it to 0.
        Assert.Equal(1f, Time.timeScale);
        AssertNoExceptions();
    }

    [Fact]
    public void SoundsAreRefusedWhileThePausePopupHasSoundSwitchedOff()
    {
        OpenHeldStage();
        // A looping sound started before the pause shows whether switching sound off also stops
        // what is already playing.
        SoundManager.PlaySound(SoundID.ReviveCountDown, SoundType.Loop);
        Assert.True(SoundManager.IsPlaying(SoundID.ReviveCountDown));
        GetField<Button>(SimpleSingleton<MainGameUI>.Instance, "_btnPause").onClick.Invoke();
        Engine.RunFor(0.5f);
        PausePopup popup = Object.FindObjectOfType<PausePopup>();
        // One click on each toggle turns its pref off, as the two assertions below check.
        GetField<Button>(popup, "_btnSound").onClick.Invoke();
        GetField<Button>(popup, "_btnMusic").onClick.Invoke();
        Assert.False(GamePrefs.SoundEnabled);
        Assert.False(GamePrefs.MusicEnabled);

        GetField<Button>(popup, "_btnResume").onClick.Invoke();
        Engine.RunFor(0.5f);
        // After resuming, the loop started before the pause is no longer playing.
        Assert.False(SoundManager.IsPlaying(SoundID.ReviveCountDown));
        // A fresh PlaySound call is refused while SoundEnabled is false, so the loop does not
        // start.
        SoundManager.PlaySound(SoundID.ReviveCountDown, SoundType.Loop);
        Assert.False(SoundManager.IsPlaying(SoundID.ReviveCountDown));
        Assert.False(SoundManager.IsMusicPlaying);
        AssertNoExceptions();
    }

    [Fact]
    public void WinningTheFirstStageSavesItsStarTheUnlockAndBonusCoinsThenShowsTheResult()
    {
        // The area starts once the player walks into its Start; its only wave has no spawner, so
        // the stage is won at once. A star lies on the way; a gem still on screen at the win is
        // collected and saved.
        OpenHeldStage(() =>
        {
            // The star lies at x 1.5, between the spawn and the Start at 3, so the run right
            // passes through it.
            StagePrefabs.AddStar(new Vector3(1.5f, GroundTop + 0.8f, 0f));
            // The gem lies at x 5, past the Start, so it is not walked over; it is still on screen
            // when the stage is won.
            AddItem(ItemType.Gem, 5f);
        }, 3f);
        // The expected gem total is the current gems plus one gem's value from ItemConfig, for the
        // single gem collected at the win.
        int gems = GamePrefs.Gem + SingletonScriptableObject<ItemConfig>.Instance.Gem.Value;
        // The right button is held down until the win screen's WinTruckMarker shows up, then
        // released.
        ControlButton right = GetField<ControlButton>(SimpleSingleton<MainGameUI>.Instance, "_rightButton");
        right.OnPointerDown(new PointerEventData(EventSystem.current));
        // Log is the failure message, so a win screen that never comes within 20 seconds shows
        // what the stage did.
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<WinTruckMarker>() != null, 20f), Log);
        right.OnPointerUp(new PointerEventData(EventSystem.current));
        int coins = GamePrefs.Coin;
        // After the win the coin count must be above MainGame.Instance.LastPCMoney, so bonus coins
        // were credited.
        Assert.True(coins > MainGame.Instance.LastPCMoney);
        Assert.Equal(gems, GamePrefs.Gem);
        AssertNoExceptions();

        // The next launch reads the save: the shop is open, so it goes to the stage selection.
        Assert.Equal(Constants.StageSelection, Launch());
        Assert.Equal(1, GamePrefs.UnlockShop);
        // The one star picked up on the way is stored as the first stage's star count.
        Assert.Equal(1, StageDataManager.GetStageData(1, 1).StarCount);
        // Winning stage 1-1 unlocks stage 1-2.
        Assert.True(StageDataManager.GetStageData(1, 2).IsUnlocked);
        // Coins and gems read after Launch match those from before it, so both were saved and not
        // only kept in memory.
        Assert.Equal(coins, GamePrefs.Coin);
        Assert.Equal(gems, GamePrefs.Gem);
    }

    [Fact]
    public void AfterALethalHitTheAdReviveIsRefusedAndGemsReviveThePlayer()
    {
        OpenHeldStage();
        // GetReviveCost(1) gives the price the gem revive below is expected to charge.
        int price = SingletonScriptableObject<EconomicConfig>.Instance.GetReviveCost(1);
        // Enough for one revive but not two: the buy charges once and the revive follows.
        GamePrefs.Gem = price * 2 - 1;

        // Damage equal to the current Hp is lethal.
        Player.OnDamaged(Player.Hp, 0, HDirection.Left);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<LoseGameUI>() != null, 20f), Log);
        LoseGameUI lose = Object.FindObjectOfType<LoseGameUI>();
        Assert.True(Player.Died);
        // DieCount counts this death.
        Assert.Equal(1, MainGame.DieCount);
        // Three seconds pass so the lose screen is up before its buttons are pressed.
        Engine.RunFor(3f);

        // No ad is ready: the video revive is refused with a message, and it was this run's one.
        GetField<TruckButton>(lose, "_btnWatchAds").Button.onClick.Invoke();
        MessagePopup message = Object.FindObjectOfType<MessagePopup>();
        // The message text is read from the Text under the popup's ViewerText and must be
        // Configs.TextAdsNotReady.
        Assert.Equal(Configs.TextAdsNotReady, message.GetComponentInChildren<ViewerText>().GetComponentInChildren<Text>().text);
        Engine.RunFor(1f);
        // The message's first button closes it.
        GetField<System.Collections.Generic.List<Button>>(message, "_buttons")[0].onClick.Invoke();
        Engine.RunFor(0.5f);
        Assert.True(message == null);
        Assert.True(Player.Died);
        Assert.True(MainGame.ReviveAds);

        // Gems drop from price * 2 - 1 to price - 1, one charge only; with a price of 10, 19 gems
        // become 9.
        GetField<TruckButton>(lose, "_btnPurchaseRevive").Button.onClick.Invoke();
        // The lose screen being destroyed, which Unity's == reports as null, and the player alive
        // again both mark the revive done.
        Assert.True(Engine.RunUntil(() => lose == null && !Player.Died, 10f), Log);
        Assert.Equal(price - 1, GamePrefs.Gem);
        // The gem revive restores full HP.
        Assert.Equal(Player.TotalHp, Player.Hp);
        AssertNoExceptions();
    }

    [Fact]
    public void ASingleTapKeepsTheReviveCountdownADoubleTapEndsItAndReplayReloadsTheStage()
    {
        OpenHeldStage();
        // The first Player is kept so the replay can be told apart by a new MainPlayer object.
        Player first = Player;
        Player.OnDamaged(Player.Hp, 0, HDirection.Left);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<LoseGameUI>() != null, 20f), Log);
        LoseGameUI lose = Object.FindObjectOfType<LoseGameUI>();
        // The wait ends when _currentState refers to the same object as _countDownState; == on
        // object compares references.
        Assert.True(Engine.RunUntil(() => GetField<object>(lose, "_currentState") is object state && state == GetField<object>(lose, "_countDownState"), 5f), Log);

        // A single tap as the countdown begins only drops the fraction of a second.
        TouchPanel panel = GetField<TouchPanel>(lose, "_countDownTouchPanel");
        panel.OnPointerClick(new PointerEventData(EventSystem.current));
        Engine.RunFor(1f);
        // One second after the single tap the countdown is still above 8, and the gem revive is
        // still on offer.
        Assert.True(GetField<float>(lose, "_timeCountDown") > 8f);
        Assert.True(GetField<TruckButton>(lose, "_btnPurchaseRevive").Button.interactable);

        // Two taps one frame apart count as a double tap and end the countdown.
        panel.OnPointerClick(new PointerEventData(EventSystem.current));
        Engine.Step();
        panel.OnPointerClick(new PointerEventData(EventSystem.current));
        Engine.RunFor(2f);
        // Once the countdown has ended, the gem revive can no longer be bought.
        Assert.False(GetField<TruckButton>(lose, "_btnPurchaseRevive").Button.interactable);
        Button replay = GetField<Button>(lose, "_btnReplay");
        Assert.True(replay.gameObject.activeInHierarchy);
        // The stage-selection button stays inactive on the lose screen here, as it does on the
        // pause popup in the first test.
        Assert.False(GetField<Button>(lose, "_btnStageSelection").gameObject.activeSelf);

        replay.onClick.Invoke();
        // Replay reloads the stage: the wait ends once a new player exists that is not the first
        // one.
        Assert.True(Engine.RunUntil(() => MainGame.MainPlayer != null && MainGame.MainPlayer != first, 10f), Log);
        // The reloaded scene is Stage1_1, the stage this held stage runs as.
        Assert.Equal("Stage1_1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // Replay resets the death count to zero.
        Assert.Equal(0, MainGame.DieCount);
        AssertNoExceptions();
    }

    [Fact]
    public void TheAdsChestStaysShutWithoutAReadyAdAndARewardedVideoOpensIt()
    {
        // The chest is captured from the fill callback so the test can watch it be destroyed.
        AdsChest chest = null;
        OpenHeldStage(() =>
        {
            GameObject bag = new GameObject("AdsChest");
            bag.transform.SetParent(AreaChildren.parent, false);
            // The chest stands at x 1.2 on the ground with a one-unit box, close enough that an
            // attack from the spawn hits it.
            bag.transform.position = new Vector3(1.2f, GroundTop, 0f);
            bag.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1f);
            chest = bag.AddComponent<AdsChest>();
        });

        // The first hit comes with no ad ready.
        HitWithAttack();
        Engine.RunFor(1f);
        // No get_ads_tv line is logged, the chest stays and no item drops: the chest stays shut.
        Assert.DoesNotContain("get_ads_tv", Log);
        Assert.True(chest != null);
        Assert.Null(Object.FindObjectOfType<ItemObject>());

        // SetNextAd(true, Finished) makes the next ad ready and report that it played to the end.
        AdsStandIn.SetNextAd(true, AdsStandIn.Result.Finished);
        HitWithAttack();
        // The time scale is at zero while the ad plays, checked right after the hit.
        Assert.Equal(0f, Time.timeScale);
        // Once the ad finishes, the chest is destroyed, an item drops and the time scale is back
        // at 1.
        Assert.True(Engine.RunUntil(() => chest == null, 10f), Log);
        Assert.NotNull(Object.FindObjectOfType<ItemObject>());
        Assert.Equal(1f, Time.timeScale);
        AssertNoExceptions();
    }

    /// <summary>
    /// Presses attack for one frame, releases it, then gives the swing half a second to land.
    /// </summary>
    private void HitWithAttack()
    {
        ControlButton attack = GetField<ControlButton>(SimpleSingleton<MainGameUI>.Instance, "_attackButton");
        attack.OnPointerDown(new PointerEventData(EventSystem.current));
        Engine.Step();
        attack.OnPointerUp(new PointerEventData(EventSystem.current));
        Engine.RunFor(0.5f);
    }
}

/// <summary>
/// The prefabs of the end-of-stage and pause screens, put where PrefabFactory hands them out; added
/// to the stage scene while it loads.
/// </summary>
internal static class StagePrefabs
{
    /// <summary>
    /// Each SetField replaces one of PrefabFactory's private prefab fields by reflection, so a
    /// later call, such as AddStar setting _starCollectPopup, overrides the one set here.
    /// </summary>
    public static void Add()
    {
        PrefabFactory prefabs = SingletonScriptableObject<PrefabFactory>.Instance;
        Program.SetField(prefabs, "_pausePopup", PausePopup());
        Program.SetField(prefabs, "_countdown", Prefab("Countdown", typeof(Countdown)));
        Program.SetField(prefabs, "_coverBG", Prefab("CoverBG"));
        Program.SetField(prefabs, "_stageClearText", Prefab("StageClearText"));
        Program.SetField(prefabs, "_winTruckUI", Prefab("WinTruckUI", typeof(WinTruckMarker)));
        Program.SetField(prefabs, "_loseTruckUI", LoseTruckUI());
        Program.SetField(prefabs, "_messagePopup", MessagePopup());
        // The ViewerText prefab gets a Text child and an empty Buttons holder under it.
        GameObject viewer = Prefab("ViewerText");
        Viewer(viewer, UI("Text", viewer).AddComponent<Text>(), UI("Buttons", viewer).transform);
        Program.SetField(prefabs, "_viewerText", viewer);
        // The yes and no prefabs carry both an Image and a Button.
        Program.SetField(prefabs, "_buttonYes", Prefab("ButtonYes", typeof(Image), typeof(Button)));
        Program.SetField(prefabs, "_buttonNo", Prefab("ButtonNo", typeof(Image), typeof(Button)));
    }

    /// <summary>The pause popup: stage label, resume, sound, music and stage-selection buttons, panel and stars.</summary>
    private static GameObject PausePopup()
    {
        GameObject prefab = Engine.CreatePrefab("PausePopup");
        prefab.AddComponent<RectTransform>();
        GameObject panel = UI("Panel", prefab);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(600f, 700f);
        GameObject title = UI("Title", panel);
        // The PausePopup component's private fields are filled by reflection with the children
        // made just above and below.
        PausePopup popup = prefab.AddComponent<PausePopup>();
        Program.SetField(popup, "_txtStage", UI("Text", title).AddComponent<Text>());
        Program.SetField(popup, "_btnResume", UI("Resume", panel).AddComponent<Button>());
        // Toggle adds an Image, a Button and the ToggleSound or ToggleMusic component; the Button
        // is what the popup holds and what the sound test clicks.
        Program.SetField(popup, "_btnSound", Toggle<ToggleSound>(UI("Sound", panel)));
        Program.SetField(popup, "_btnMusic", Toggle<ToggleMusic>(UI("Music", panel)));
        Program.SetField(popup, "_btnStageSelection", UI("StageSelection", panel).AddComponent<Button>());
        Program.SetField(popup, "_panelTransform", (RectTransform)panel.transform);
        Program.SetField(popup, "_star1", UI("Star1", panel));
        Program.SetField(popup, "_star2", UI("Star2", panel));
        Program.SetField(popup, "_star3", UI("Star3", panel));
        return prefab;
    }

    /// <summary>A first star of the stage at position, with the popup and effect its collection shows.</summary>
    public static void AddStar(Vector3 position)
    {
        // The star collect effect is registered with EffectFactory as a bare prefab.
        Program.SetField(SingletonScriptableObject<EffectFactory>.Instance, "_fXStarCollect", Engine.CreatePrefab("FXStarCollect"));
        GameObject prefab = Prefab("StarCollectPopup", typeof(Animator));
        StarCollectPopup popup = prefab.AddComponent<StarCollectPopup>();
        // The popup's starObjs and starAnimators arrays are filled at indices 0 to 2, so both must
        // already hold at least three slots.
        for (int i = 0; i < 3; i++)
        {
            GameObject star = UI("Star" + (i + 1), prefab);
            // Each star child starts inactive.
            star.SetActive(false);
            popup.starObjs[i] = star;
            popup.starAnimators[i] = star.AddComponent<Animator>();
        }
        Program.SetField(SingletonScriptableObject<PrefabFactory>.Instance, "_starCollectPopup", prefab);

        // The star item is left at the scene root rather than under the area.
        GameObject item = new GameObject("Star1");
        item.transform.position = position;
        BoxCollider2D box = item.AddComponent<BoxCollider2D>();
        // A trigger collider lets the player pass through the star and collect it on contact.
        box.isTrigger = true;
        box.size = new Vector2(0.5f, 0.5f);
        item.AddComponent<Star>();
    }

    /// <summary>
    /// The game-over truck: countdown and price texts, replay and stage-selection buttons, the ad
    /// and gem revive buttons, the shop button holder, the bottom bar and the countdown tap panel.
    /// </summary>
    private static GameObject LoseTruckUI()
    {
        GameObject prefab = Prefab("LoseTruckUI", typeof(Animator));
        GameObject bottom = UI("Bottom", prefab);
        bottom.AddComponent<CanvasGroup>();
        GameObject revive = UI("Revive", prefab);
        // The revive object carries both the ShopBuyButton, with its icon and price text, and the
        // TruckButton the lose screen calls _btnPurchaseRevive.
        ShopBuyButton buy = revive.AddComponent<ShopBuyButton>();
        Program.SetField(buy, "_icon", UI("Icon", UI("IconHolder", revive)).AddComponent<Image>());
        Program.SetField(buy, "_text", UI("Text", revive).AddComponent<Text>());
        LoseGameUI lose = prefab.AddComponent<LoseGameUI>();
        Program.SetField(lose, "_txtCountDown", UI("CountDown", prefab).AddComponent<Text>());
        Program.SetField(lose, "_txtPrice", UI("Price", prefab).AddComponent<Text>());
        // Replay and stage selection sit under Bottom, the object that gets the CanvasGroup and is
        // held as _bottomUI.
        Program.SetField(lose, "_btnReplay", UI("Replay", bottom).AddComponent<Button>());
        Program.SetField(lose, "_btnStageSelection", UI("StageSelection", bottom).AddComponent<Button>());
        Program.SetField(lose, "_btnWatchAds", TruckButton(UI("WatchAds", prefab)));
        Program.SetField(lose, "_btnPurchaseRevive", TruckButton(revive));
        Program.SetField(lose, "_shopButtonRoot", UI("ShopButtonRoot", bottom).transform);
        Program.SetField(lose, "_bottomUI", bottom.transform);
        // The TouchPanel here is the one the countdown test taps.
        Program.SetField(lose, "_countDownTouchPanel", UI("TouchPanel", prefab).AddComponent<TouchPanel>());
        return prefab;
    }

    private static Button Toggle<T>(GameObject go) where T : Component
    {
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        go.AddComponent<T>();
        return button;
    }

    private static TruckButton TruckButton(GameObject go)
    {
        TruckButton button = go.AddComponent<TruckButton>();
        // _button is the Button on the same object, which the tests reach through
        // TruckButton.Button.
        Program.SetField(button, "_button", go.AddComponent<Button>());
        // Each TruckButton also gets an AdsIcon image child.
        Program.SetField(button, "_adsIcon", UI("AdsIcon", go).AddComponent<Image>());
        return button;
    }

    private static GameObject MessagePopup()
    {
        GameObject prefab = Prefab("MessagePopup");
        MessagePopup popup = prefab.AddComponent<MessagePopup>();
        // The message popup only needs the transform its content goes under.
        Program.SetField(popup, "_contentTransform", UI("Content", prefab).transform);
        return prefab;
    }

    private static void Viewer(GameObject viewer, Text text, Transform buttons)
    {
        ViewerText component = viewer.AddComponent<ViewerText>();
        Program.SetField(component, "_text", text);
        Program.SetField(component, "_buttonRoot", buttons);
    }

    /// <summary>
    /// Every prefab made here gets a RectTransform first, then the listed components in order.
    /// </summary>
    private static GameObject Prefab(string name, params System.Type[] components)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<RectTransform>();
        foreach (System.Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }

    private static GameObject UI(string name, GameObject parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // SetParent with worldPositionStays false keeps the child's local position, rotation and
        // scale at their defaults under the parent.
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}

/// <summary>Marks the win screen's copy (its own script is not in the project).</summary>
internal class WinTruckMarker : MonoBehaviour
{
}
