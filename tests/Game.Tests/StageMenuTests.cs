/*
 * Checks the stage menu in the stage selection scene: starting a stage with a chosen hero and
 * boosters, taking boosters from stock, and continuing a checkpoint for free, for coins or by
 * video. Each test seeds prefs through Seed and often SeedCheckpoint, launches, opens the menu by
 * pressing a stage button, presses buttons through Press, then waits for the stage scene and reads
 * GamePrefs, GameManager's booster flags and StageDataManager's checkpoint. BuildShop and
 * BuildPrefabs give the scene the shop manager and the prefabs the menu instantiates, wiring their
 * private fields through SetField.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The stage menu starts a stage with the chosen hero and boosters, or continues a checkpoint.</summary>
public class StageMenuTests : StageSelectionSceneTest
{
    [Fact]
    public void StageMenuStartsTheStageWithTheChosenHeroAndBoosters()
    {
        Seed(3, () =>
        {
            // Clex is the only hero flag set in the prefs.
            GamePrefs.CharacterTypeFlags = PlayerTypeFlag.Clex;
            // Two damage boosters are in stock, so the one taken at the start leaves one.
            GamePrefs.TotalBoosterDamage = 2;
        });
        Launch();

        StageMenu menu = OpenMenu(1, 2);
        Assert.Equal("Stage 1-2", GetField<Text>(menu, "_txtStage").text);
        // One step left on the carousel selects Clex, as the PlayerType assertion below checks.
        Press(GetField<Button>(GetField<ShopSelectCharacter>(menu, "_selectCharacter"), "_btnLeft"));
        // A second passes so the carousel finishes turning before the booster is pressed.
        Engine.RunFor(1f);
        Press(BoosterToggle(menu, Booster.Damage));
        Press(GetField<Button>(menu, "_btnContinue"));

        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Stage1_2", 10f));
        Assert.Equal(PlayerType.Clex, GamePrefs.PlayerType);
        // Starting the stage takes one damage booster from stock, 2 down to 1, and enables it for
        // the stage.
        Assert.Equal(1, GamePrefs.TotalBoosterDamage);
        Assert.True(GameManager.EnableBoosterDamage);
        // CurrentStage is 2 for stage 1-2.
        Assert.Equal(2, GamePrefs.CurrentStage);
    }

    [Fact]
    public void OnlyBoostersToggledOnAndOwnedAreTakenFromStock()
    {
        Seed(3, () =>
        {
            // One damage and one mana booster are owned; shield is not.
            GamePrefs.TotalBoosterDamage = 1;
            GamePrefs.TotalBoosterMana = 1;
        });
        Launch();

        StageMenu menu = OpenMenu(1, 2);
        Press(BoosterToggle(menu, Booster.Damage));
        // Shield is not owned, so it cannot be switched on; mana (rage) stays hidden for Alex until
        // his special skill is unlocked, so it stays off.
        Press(BoosterToggle(menu, Booster.Shield));
        Assert.False(BoosterToggle(menu, Booster.Mana).gameObject.activeInHierarchy);
        Press(GetField<Button>(menu, "_btnContinue"));

        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Stage1_2", 10f));
        // Only the damage booster, owned and switched on, is taken from stock: damage goes 1 to 0
        // while mana stays at 1.
        Assert.Equal(0, GamePrefs.TotalBoosterDamage);
        Assert.Equal(1, GamePrefs.TotalBoosterMana);
        Assert.Equal(0, GamePrefs.TotalBoosterShield);
        Assert.True(GameManager.EnableBoosterDamage);
        // Shield and mana stay disabled for the stage.
        Assert.False(GameManager.EnableBoosterShield);
        Assert.False(GameManager.EnableBoosterMana);
    }

    [Fact]
    public void CheckpointWithoutDeathContinuesForFree()
    {
        // A checkpoint with no deaths and no video continue.
        SeedCheckpoint(0, false);
        Launch();

        StageMenu menu = OpenMenu(1, 2);
        // With no deaths the paid continue is hidden and the plain Continue button is used.
        Assert.False(GetField<Button>(menu, "_btnContinuePurchase").gameObject.activeSelf);
        Press(GetField<Button>(menu, "_btnContinue"));

        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Stage1_2", 10f));
        // The coins stay at the seeded 500, yet the checkpoint is still marked Purchased.
        Assert.Equal(500, GamePrefs.Coin);
        Assert.True(StageDataManager.GetCheckpoint().Purchased);
    }

    [Fact]
    public void CheckpointAfterDeathsContinuesForCoins()
    {
        // Two deaths make the continue cost coins.
        SeedCheckpoint(2, false);
        Launch();

        StageMenu menu = OpenMenu(1, 2);
        // 200 matches GetCheckpointCost(2) in the table checked further down.
        Assert.Equal("200", GetField<Text>(menu, "_txtContinuePrice").text);
        // While a price is due, the free Continue button is hidden.
        Assert.False(GetField<Button>(menu, "_btnContinue").gameObject.activeSelf);
        Press(GetField<Button>(menu, "_btnContinuePurchase"));

        Assert.True(Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Stage1_2", 10f));
        // 500 seeded coins less the 200 price leaves 300.
        Assert.Equal(300, GamePrefs.Coin);
        Assert.True(StageDataManager.GetCheckpoint().Purchased);
    }

    [Fact]
    public void CheckpointByVideoIsRefusedWhileNoAdIsReady()
    {
        SeedCheckpoint(1, false);
        Launch();

        StageMenu menu = OpenMenu(1, 2);
        // No ad has been made ready in this test, so the video continue is refused.
        Press(GetField<Button>(menu, "_btnContinueAds"));
        Engine.RunFor(2f);

        // The scene stays on the stage selection with a MessagePopup, and neither the checkpoint
        // flags nor the coins change.
        Assert.Equal(Constants.StageSelection, SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<MessagePopup>());
        Assert.False(StageDataManager.GetCheckpoint().CheckpointAds);
        Assert.False(StageDataManager.GetCheckpoint().Purchased);
        Assert.Equal(500, GamePrefs.Coin);
    }

    [Fact]
    public void CheckpointCostRisesWithEachDeathNotCountingTheOnePaidByVideo()
    {
        // The config asset is loaded straight from Resources to read its cost table.
        EconomicConfig economic = Resources.Load<EconomicConfig>("Configs/EconomicConfig");
        // Checkpoint costs by death count 0 to 3: 100, 100, 200 and 300.
        Assert.Equal(new[] { 100, 100, 200, 300 }, Enumerable.Range(0, 4).Select(economic.GetCheckpointCost));

        // Three deaths, one of them already paid by video.
        SeedCheckpoint(3, true);
        Launch();

        StageMenu menu = OpenMenu(1, 2);
        // The price is 200, the cost for two deaths, because the death paid by video is not
        // counted.
        Assert.Equal("200", GetField<Text>(menu, "_txtContinuePrice").text);
        // Once a video continue has been used, the video button is hidden.
        Assert.False(GetField<Button>(menu, "_btnContinueAds").gameObject.activeSelf);
    }

    private static void SeedCheckpoint(int dieTime, bool paidByVideo)
    {
        Seed(3, () =>
        {
            // Every checkpoint test starts with 500 coins.
            GamePrefs.Coin = 500;
            StageDataManager.SetCheckpoint(1, 2, 1, 0, 50, 100, 10, 20, 0, 0, false, -1, -1, PlayerType.Alex);
            // The checkpoint is created, fetched back and edited, then SaveCheckpoint persists the
            // edits before Launch reads them.
            CheckpointData checkpoint = StageDataManager.GetCheckpoint();
            checkpoint.DieTime = dieTime;
            checkpoint.CheckpointAds = paidByVideo;
            StageDataManager.SaveCheckpoint();
        });
    }

    private static StageMenu OpenMenu(int zone, int stage)
    {
        Press(StageButton(zone, stage));
        // A second passes for the menu to open before it is looked up; a missing menu fails here.
        Engine.RunFor(1f);
        StageMenu menu = Object.FindObjectOfType<StageMenu>();
        Assert.NotNull(menu);
        return menu;
    }

    private static void Press(Button button)
    {
        // onClick.Invoke would fire on a hidden button too, so visibility is asserted first and a
        // hidden button fails with its name.
        Assert.True(button.gameObject.activeInHierarchy, button.name + " is hidden");
        button.onClick.Invoke();
        // One frame runs after the click.
        Engine.Step();
    }

    /// <summary>
    /// _boosterButtons is indexed by the Booster enum's int value, so its order must follow the
    /// enum.
    /// </summary>
    private static Button BoosterToggle(StageMenu menu, Booster type) =>
        GetField<Button>(GetField<BoosterButton[]>(menu, "_boosterButtons")[(int)type], "_button");

    /// <summary>The shop page's ShopManager, whose carousel the stage menu's carousel reports to; its tabs belong to the shop jobs.</summary>
    protected override void BuildShop(Transform canvas)
    {
        // The shop's carousel gets 0 for _minPopupToShow, where the menu's own carousel gets 1.
        ShopSelectCharacter carousel = Carousel("ShopCharacters", canvas, 0);
        GameObject shop = new GameObject("Shop");
        // The shop object is inactive before ShopManager is added, so Unity does not call the
        // manager's Awake; _instance is assigned by hand so SimpleSingleton<ShopManager> finds it.
        shop.SetActive(false);
        ShopManager manager = shop.AddComponent<ShopManager>();
        SetField(manager, "_selectCharacter", carousel);
        SimpleSingleton<ShopManager>._instance = manager;
    }

    protected override void BuildPrefabs()
    {
        base.BuildPrefabs();

        GameObject alex = Prefab("PreviewAlex", typeof(PlayerSkinComponent));
        PlayerSkinComponent skin = alex.GetComponent<PlayerSkinComponent>();
        // Reflection gives every private SpriteRenderer field of PlayerSkinComponent its own child
        // named after the field.
        foreach (FieldInfo field in typeof(PlayerSkinComponent).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
            .Where(f => f.FieldType == typeof(SpriteRenderer)))
        {
            field.SetValue(skin, Part<SpriteRenderer>(field.Name, alex.transform));
        }
        // _hair is filled separately with a node carrying a SpriteRenderer.
        SetField(skin, "_hair", Node("Hair", alex.transform, typeof(SpriteRenderer)));
        // The preview array holds Alex's full skin first, then bare Clex and Dlex previews with a
        // single SpriteRenderer.
        SetField(SingletonScriptableObject<PrefabFactory>.Instance, "_previewCharacters", new[]
        {
            alex, Prefab("PreviewClex", typeof(SpriteRenderer)), Prefab("PreviewDlex", typeof(SpriteRenderer))
        });
        SetPrefab("_entityShadowUI", Prefab("Shadow", typeof(SpriteRenderer)));

        // The booster prefab carries the Button the BoosterToggle helper reads through _button, an
        // Icon, a Bar with count text and background, and the On node shown when it is switched
        // on.
        GameObject booster = Prefab("BoosterButton", typeof(Image), typeof(Button), typeof(BoosterButton));
        BoosterButton boosterButton = booster.GetComponent<BoosterButton>();
        SetField(boosterButton, "_icon", Part<Image>("Icon", booster.transform));
        BoosterBar bar = Node("Bar", booster.transform, typeof(Image), typeof(Button), typeof(BoosterBar)).GetComponent<BoosterBar>();
        SetField(bar, "_txtResource", Part<Text>("Count", bar.transform));
        SetField(bar, "_imgBarBG", Part<Image>("Background", bar.transform));
        SetField(bar, "_addTarget", Node("Target", bar.transform).transform);
        SetField(boosterButton, "_bar", bar);
        SetField(boosterButton, "_toggleOn", Node("On", booster.transform, typeof(Image)));
        SetField(boosterButton, "_button", booster.GetComponent<Button>());
        SetPrefab("_boosterButton", booster);

        // Each stage info item has an icon and a count text.
        GameObject info = Prefab("StageInfoItem", typeof(StageInfoItem));
        SetField(info.GetComponent<StageInfoItem>(), "_icon", Part<Image>("Icon", info.transform));
        SetField(info.GetComponent<StageInfoItem>(), "_count", Part<Text>("Count", info.transform));
        SetPrefab("_stageInfoItem", info);

        // The menu's message popup carries a CanvasGroup as well as the Content holder.
        GameObject popup = Prefab("MessagePopup", typeof(CanvasGroup), typeof(MessagePopup));
        SetField(popup.GetComponent<MessagePopup>(), "_contentTransform", Node("Content", popup.transform).transform);
        SetPrefab("_messagePopup", popup);
        GameObject viewer = Prefab("ViewerText", typeof(ViewerText));
        SetField(viewer.GetComponent<ViewerText>(), "_text", Part<Text>("Text", viewer.transform));
        SetField(viewer.GetComponent<ViewerText>(), "_buttonRoot", Node("Buttons", viewer.transform).transform);
        SetPrefab("_viewerText", viewer);
        SetPrefab("_buttonYes", Prefab("ButtonYes", typeof(Image), typeof(Button)));

        SetPrefab("_shopCursorObj", Prefab("ShopCursor", typeof(Image)));
        // The stage menu prefab is registered last, after everything it instantiates.
        SetPrefab("_stageMenuPopup", StageMenuPrefab());
    }

    private static GameObject StageMenuPrefab()
    {
        GameObject menu = Prefab("StageMenu", typeof(CanvasGroup), typeof(StageMenu));
        StageMenu stageMenu = menu.GetComponent<StageMenu>();
        Transform root = menu.transform;
        SetField(stageMenu, "_boosterButtonRoot", Node("BoosterButtons", root).transform);
        SetField(stageMenu, "_boosterRoot", Node("Boosters", root));
        // The three booster icons are given in the order damage, shield, mana.
        SetField(stageMenu, "_boosterIcons", new[] { Node("DamageIcon", root), Node("ShieldIcon", root), Node("ManaIcon", root) });
        Transform buyCharacter = Node("BuyCharacter", root).transform;
        // The menu's carousel puts its buy-hero buttons under the menu's own BuyCharacter node,
        // which is also held as _rootBuyCharacter.
        SetField(stageMenu, "_selectCharacter", Carousel("Characters", root, 1, buyCharacter));
        SetField(stageMenu, "_rootBuyCharacter", buyCharacter);
        // Three star images, all named Star.
        SetField(stageMenu, "_stars", Enumerable.Range(0, 3).Select(i => Node("Star", root, typeof(Image))).ToArray());
        SetField(stageMenu, "_checkpointRoot", Node("Checkpoint", root));
        SetField(stageMenu, "_txtStage", Part<Text>("Stage", root));
        SetField(stageMenu, "_rootBooster", Node("RootBooster", root).transform);
        SetField(stageMenu, "_checkpointPanel", (RectTransform)Node("CheckpointPanel", root).transform);
        Transform bottom = Node("Bottom", root).transform;
        SetField(stageMenu, "_rootBottom", bottom);
        SetField(stageMenu, "_btnRestart", Part<Button>("Restart", bottom));
        // Continue is built with an Image as well as its Button.
        SetField(stageMenu, "_btnContinue", Node("Continue", bottom, typeof(Image), typeof(Button)).GetComponent<Button>());
        SetField(stageMenu, "_btnContinueAds", Part<Button>("ContinueAds", bottom));
        Button purchase = Part<Button>("ContinuePurchase", bottom);
        SetField(stageMenu, "_btnContinuePurchase", purchase);
        // The price text is a child of the purchase button; the coin tests read 200 from it.
        SetField(stageMenu, "_txtContinuePrice", Part<Text>("Price", purchase.transform));
        SetField(stageMenu, "_btnBackCharacter", Part<Button>("BackCharacter", bottom));
        SetField(stageMenu, "_btnClose", Part<Button>("Close", root));
        SetField(stageMenu, "_stageInfoContainer", Node("StageInfo", root).transform);
        SetField(stageMenu, "_hpBar", ProgressBar("HP", root));
        SetField(stageMenu, "_manaBar", ProgressBar("Mana", root));
        SetField(stageMenu, "_shieldBar", ProgressBar("Shield", root));
        SetField(stageMenu, "_extraManaBar", ProgressBar("ExtraMana", root));
        SetField(stageMenu, "_manaBarAnimator", Part<Animator>("ManaAnimator", root));
        SetField(stageMenu, "_shieldBarCover", Node("ShieldCover", root));
        SetField(stageMenu, "_extraManaCover", Node("ExtraManaCover", root));
        GameObject ammo = Node("Ammo", root);
        // The ammo count Text is only a child of Ammo; no field holds it.
        Part<Text>("Count", ammo.transform);
        SetField(stageMenu, "_ammoRoot", ammo);
        return menu;
    }

    /// <summary>A hero bar: the PlayerProgressBar beside its dash marks.</summary>
    private static PlayerProgressBar ProgressBar(string name, Transform parent)
    {
        GameObject group = Node(name, parent);
        // The dash marks are a sibling of the bar under the group, not a field of it.
        Node("Dash", group.transform, typeof(PlayerProgressBarDash));
        PlayerProgressBar bar = Part<PlayerProgressBar>("Bar", group.transform);
        SetField(bar, "_progressBar", Part<Image>("Progress", bar.transform));
        SetField(bar, "_virtualBar", Part<Image>("Virtual", bar.transform));
        SetField(bar, "_tintBar", Part<Image>("Tint", bar.transform));
        SetField(bar, "_cursor", (RectTransform)Node("Cursor", bar.transform).transform);
        return bar;
    }

    /// <summary>A hero carousel: the ring of previews, the arrows and the action and buy-hero roots.</summary>
    private static ShopSelectCharacter Carousel(string name, Transform parent, int minPopupToShow, Transform buyRoot = null)
    {
        ShopSelectCharacter carousel = Part<ShopSelectCharacter>(name, parent);
        SetField(carousel, "_minPopupToShow", minPopupToShow);
        SetField(carousel, "_btnRight", Part<Button>("Right", carousel.transform));
        SetField(carousel, "_btnLeft", Part<Button>("Left", carousel.transform));
        SetField(carousel, "_circleRoot", Node("Circle", carousel.transform).transform);
        SetField(carousel, "_buttonRoot", Node("Action", carousel.transform).transform);
        // Without a buyRoot the carousel makes its own Buy node; the menu passes its BuyCharacter
        // node instead.
        SetField(carousel, "_buyCharacterButtonRoot", buyRoot ?? Node("Buy", carousel.transform).transform);
        return carousel;
    }
}
