/*
 * Builds the StageSelection shop by hand on top of a real game start and drives its skill and
 * costume tabs through taps. ShopTest fills the factories with minimal prefabs, then builds the
 * canvas, page scroller, StageSelection instance, carousel, inspector, preview and ShopManager
 * with its tab components, setting private fields by name. Shop objects are assembled under an
 * inactive parent that is activated last, so their components start with every field in place.
 * ShopSkillCostumeTests finds tiles by position, taps their buttons and checks coins, saved
 * levels, ownership, labels and popups.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

/// <summary>
/// The shop on page 0 of the StageSelection scene, reached through the real start-up: the prefabs
/// and scene objects its classes read, built as the scene and the PrefabFactory would hold them.
/// </summary>
public abstract class ShopTest : GameTest
{
    /// <summary>
    /// Set again by BuildScene each time OpenShop runs, as are the three fields below.
    /// </summary>
    protected ShopManager Shop;
    protected ShopSelectCharacter Carousel;
    protected IgnoreRaycast Raycast;
    /// <summary>
    /// The skill tab's scroll content, under which the skill tiles are found.
    /// </summary>
    protected Transform SkillContent;

    /// <summary>Starts the game (twice when the save is arranged in between), then opens the shop scene.</summary>
    protected void OpenShop(Action arrangeSave = null)
    {
        Launch();
        if (arrangeSave != null)
        {
            arrangeSave();
            // Saving locally before the second launch makes the arranged state the one that launch
            // loads.
            GameDataManager.SaveLocal();
            Launch();
        }
        // The scene loads after start-up; one step lets the load take effect before the shop is
        // built into it.
        SceneManager.LoadScene(Constants.StageSelection);
        Engine.Step();
        BuildPrefabs();
        BuildScene();
        // Two frames pass before any test touches the shop, so the newly activated components have
        // run their first frames.
        Engine.Step();
        Engine.Step();
    }

    private static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        // Each UI object gets a RectTransform when created; SetParent with false keeps its local
        // layout instead of its world position.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    private static GameObject Prefab(string name, params Type[] components)
    {
        // The prefab gets a RectTransform first, then each listed component in order.
        GameObject prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<RectTransform>();
        foreach (Type type in components)
        {
            prefab.AddComponent(type);
        }
        return prefab;
    }

    private static T Add<T>(GameObject go, params (string Name, object Value)[] fields) where T : Component
    {
        // Private fields are set by name only after the component exists, so on an active object
        // its Awake has already run without them.
        T component = go.AddComponent<T>();
        foreach ((string name, object value) in fields)
        {
            SetField(component, name, value);
        }
        return component;
    }

    private static Image Img(Transform parent, string name) => Ui(name, parent, typeof(Image)).GetComponent<Image>();

    private static Text Txt(Transform parent, string name) => Ui(name, parent, typeof(Text)).GetComponent<Text>();

    private static GameObject TextPrefab(string name, params Type[] components)
    {
        GameObject prefab = Prefab(name, components);
        // The label is a child named Text, for prefabs whose text is read from a child.
        Txt(prefab.transform, "Text");
        return prefab;
    }

    private static void BuildPrefabs()
    {
        // The factory is a singleton asset, so these assignments replace the prefab fields that
        // the launch left in it.
        PrefabFactory factory = SingletonScriptableObject<PrefabFactory>.Instance;
        SetField(factory, "_shopGroupGrid", Prefab("ShopGroupGrid"));
        SetField(factory, "_shopTitle", TextPrefab("ShopTitle"));
        SetField(factory, "_shopComingSoonButton", Prefab("ShopComingSoonButton", typeof(ShopBaseButton)));
        SetField(factory, "_shopActionButton", TextPrefab("ShopActionButton", typeof(Image), typeof(Button)));
        SetField(factory, "_shopActionFinishedButton", TextPrefab("ShopActionFinishedButton"));
        SetField(factory, "_shopInGameSoldOut", TextPrefab("ShopInGameSoldOut"));
        SetField(factory, "_shopValueText", Prefab("ShopValueText", typeof(Text)));
        SetField(factory, "_shopLockObj", Prefab("ShopLockObj", typeof(Button), typeof(ButtonShake)));
        SetField(factory, "_shopMaxLevelObj", Prefab("ShopMaxLevelObj"));
        SetField(factory, "_shopUpgradeableObj", Prefab("ShopUpgradeableObj"));
        SetField(factory, "_shopLoadingObj", TextPrefab("ShopLoadingObj"));
        SetField(factory, "_shopCursorObj", Prefab("ShopCursorObj"));
        SetField(factory, "_shopLevelKnob", Prefab("ShopLevelKnob", typeof(Image)));
        SetField(factory, "_entityShadowUI", Prefab("EntityShadowUI", typeof(SpriteRenderer)));
        SetField(factory, "_previewLevelDot", Prefab("PreviewLevelDot", typeof(Image)));
        SetField(factory, "_previewButton", Prefab("PreviewButton", typeof(Image), typeof(PreviewButton)));
        // The daily reward is not read by these jobs; a hero bought here rerolls the special offer.
        SetField(factory, "_shopDailyRewardButton", Prefab("ShopDailyRewardButton", typeof(ShopBaseButton)));

        // The tooltip prefab has an Icon child beside its Image and Button.
        GameObject tooltip = Prefab("ShopTooltipButton", typeof(Image), typeof(Button));
        Ui("Icon", tooltip.transform);
        SetField(factory, "_shopTooltipButton", tooltip);

        GameObject buy = Prefab("ShopBuyButton", typeof(Image), typeof(Button));
        // The buy icon sits two levels down, IconRoot then Icon, with the Price text beside
        // IconRoot.
        Image buyIcon = Img(Ui("IconRoot", buy.transform).transform, "Icon");
        Add<ShopBuyButton>(buy, ("_icon", buyIcon), ("_text", Txt(buy.transform, "Price")));
        SetField(factory, "_shopBuyButton", buy);
        // The special-offer prefabs come from ShopGameTest's helper.
        ShopGameTest.MakeOfferPrefabs();

        GameObject skill = Prefab("ShopSkillButton", typeof(Image), typeof(Button));
        // The level label is the Text child of a Level object, and that is what _txtLevel points
        // at.
        Add<ShopSkillButton>(skill, ("_icon", Img(skill.transform, "Icon")), ("_frame", Img(skill.transform, "Frame")),
            ("_txtLevel", Txt(Ui("Level", skill.transform).transform, "Text")));
        SetField(factory, "_shopSkillButton", skill);

        GameObject costume = Prefab("ShopCostumeButton", typeof(Image), typeof(Button));
        Add<ShopCostumeButton>(costume, ("_icon", Img(costume.transform, "Icon")));
        SetField(factory, "_shopCostumeButton", costume);

        GameObject misc = Prefab("ShopMiscButton", typeof(Image), typeof(Button));
        Add<ShopMiscButton>(misc, ("_icon", Img(misc.transform, "Icon")));
        SetField(factory, "_shopMiscButton", misc);

        GameObject booster = Prefab("BoosterButton", typeof(Image), typeof(Button));
        GameObject bar = Ui("Bar", booster.transform, typeof(Image), typeof(Button));
        // The count text belongs to BoosterBar, and the booster button then references the bar
        // through _bar together with its own Button.
        BoosterBar boosterBar = Add<BoosterBar>(bar, ("_txtResource", Txt(bar.transform, "Count")));
        Add<BoosterButton>(booster, ("_icon", Img(booster.transform, "Icon")), ("_bar", boosterBar),
            ("_button", booster.GetComponent<Button>()));
        SetField(factory, "_boosterButton", booster);

        GameObject stats = Prefab("ShopInspectorStats");
        Add<ShopInspectorStats>(stats, ("_txtTitle", Txt(stats.transform, "Title")), ("_txtBase", Txt(stats.transform, "Base")),
            ("_txtPlus", Txt(stats.transform, "Plus")), ("_iconBG", Img(stats.transform, "IconBG")), ("_numberBG", Img(stats.transform, "NumberBG")));
        SetField(factory, "_shopInspectorStats", stats);
        // Each ShopInspectorStatsType value gets its own icon prefab in ShopConfig's inspector
        // data, so no stats type is left without one.
        foreach (ShopInspectorStatsType type in Enum.GetValues(typeof(ShopInspectorStatsType)))
        {
            SetField(SingletonScriptableObject<ShopConfig>.Instance.GetInspectorData(type), "_icon", Prefab("StatsIcon" + type, typeof(Image)));
        }

        GameObject unlock = Prefab("ShopUnlockPopup", typeof(CanvasGroup), typeof(Animator));
        Add<ShopUnlockPopup>(unlock, ("_flareTransform", Ui("Flare", unlock.transform).transform), ("_lockObj", Ui("Lock", unlock.transform)),
            ("_animator", unlock.GetComponent<Animator>()), ("_beforeIcon", Img(unlock.transform, "BeforeIcon")),
            ("_afterIcon", Img(unlock.transform, "AfterIcon")), ("_beforeFrame", Img(unlock.transform, "BeforeFrame")),
            ("_afterFrame", Img(unlock.transform, "AfterFrame")));
        SetField(factory, "_shopUnlockPopup", unlock);

        GameObject costumeUnlock = Prefab("ShopCostumeUnlockPopup", typeof(CanvasGroup), typeof(Animator));
        Add<ShopUnlockCostumePopup>(costumeUnlock, ("_flareTransform", Ui("Flare", costumeUnlock.transform).transform),
            ("_icon", Img(costumeUnlock.transform, "Icon")));
        SetField(factory, "_shopCostumeUnlockPopup", costumeUnlock);
        SetField(SingletonScriptableObject<EffectFactory>.Instance, "_shopUnlockNew", Prefab("ShopUnlockNew"));

        // One preview per character, named after its index cast to PlayerType.
        GameObject[] characters = new GameObject[Configs.NumCharacter];
        for (int i = 0; i < characters.Length; i++)
        {
            characters[i] = Prefab("Preview" + (PlayerType)i, typeof(SortingGroup));
            // Each preview has a Body child with an Animator and a SpriteRenderer.
            Ui("Body", characters[i].transform, typeof(Animator), typeof(SpriteRenderer));
        }
        // Only the first preview gets a PlayerSkinComponent.
        PlayerSkinComponent skin = characters[0].AddComponent<PlayerSkinComponent>();
        // Every non-public instance field of type SpriteRenderer or GameObject is filled with a
        // new child named after the field; fields of other types are left unset.
        foreach (FieldInfo field in typeof(PlayerSkinComponent).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            if (field.FieldType == typeof(SpriteRenderer))
            {
                field.SetValue(skin, Ui(field.Name, characters[0].transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>());
            }
            else if (field.FieldType == typeof(GameObject))
            {
                field.SetValue(skin, Ui(field.Name, characters[0].transform));
            }
        }
        SetField(factory, "_previewCharacters", characters);
    }

    private static ScrollRectMultiTouchFix TabRoot(Transform parent, string name)
    {
        GameObject root = Ui(name, parent);
        GameObject content = Ui("Content", root.transform);
        // The tab's tiles are later found under this Content child, as SkillContent and
        // CostumeTile read them.
        ScrollRectMultiTouchFix scroll = root.AddComponent<ScrollRectMultiTouchFix>();
        scroll.content = (RectTransform)content.transform;
        return scroll;
    }

    private static Button TabButton(Transform parent, string name)
    {
        // A tappable button with Icon and Label children, used for tabs, the carousel arrows and
        // the preview navigation.
        GameObject button = Ui(name, parent, typeof(Image), typeof(Button));
        Img(button.transform, "Icon");
        Txt(button.transform, "Label");
        return button.GetComponent<Button>();
    }

    private static Transform Entity(Transform parent, string name) => Ui(name, parent, typeof(Animator), typeof(SpriteRenderer)).transform;

    private void BuildScene()
    {
        GameObject canvas = Ui("Canvas", null, typeof(Canvas));
        // The shop, and the carousel the character test builds, are parented through
        // GameManager.MainCanvas, so this new canvas is installed there.
        GameManager.MainCanvas = canvas.GetComponent<Canvas>();
        // This IgnoreRaycast is the UI lock: tests watch it through Raycast, and StageSelection is
        // given it as _ignoreRaycast.
        Raycast = Ui("IgnoreRaycast", canvas.transform, typeof(Image), typeof(IgnoreRaycast)).GetComponent<IgnoreRaycast>();

        // The page scroller: page 0 is the shop, page 1 the first zone.
        GameObject scroller = Ui("Map Scroll", canvas.transform);
        GameObject pages = Ui("Pages", scroller.transform, typeof(HorizontalLayoutGroup));
        GameObject page = Ui("ShopPage", pages.transform);
        ((RectTransform)page.transform).sizeDelta = new Vector2(1920f, 1080f);
        Ui("Zone1", pages.transform);
        HorizontalScrollSnap snap = Build<HorizontalScrollSnap>(scroller, ("_scrollRoot", (RectTransform)pages.transform));
        // Construct is called directly once the scroll root has been set.
        snap.Construct();

        // StageSelection's own start (zones, bars, missions) belongs to the zone map tests; the
        // shop reads only its instance, its page scroller and its UI lock.
        GameObject selectionObject = Ui("StageSelection", canvas.transform);
        // Kept inactive so StageSelection's own start-up never runs; _instance is set by hand so
        // that StageSelection.Instance still returns this object.
        selectionObject.SetActive(false);
        StageSelection selection = Add<StageSelection>(selectionObject, ("_horizontalScrollSnap", snap), ("_ignoreRaycast", Raycast));
        SetField(selection, "_instance", selection);

        GameObject shopRoot = Ui("Shop", page.transform);
        // The shop tree stays inactive while its components are added and their fields are set.
        shopRoot.SetActive(false);
        GameObject shop = Ui("ShopManager", shopRoot.transform);
        ScrollRectMultiTouchFix costumeTab = TabRoot(shop.transform, "CostumeList");
        ScrollRectMultiTouchFix skillTab = TabRoot(shop.transform, "SkillList");
        ScrollRectMultiTouchFix miscTab = TabRoot(shop.transform, "MiscList");
        // Kept so tests can reach the skill tiles without going through ShopManager.
        SkillContent = skillTab.content;
        Transform subTabs = Ui("CostumeTabs", shop.transform).transform;
        Transform boosters = Ui("Boosters", shop.transform).transform;
        Ui("Inventory", boosters);

        GameObject selectObject = Ui("SelectCharacter", shopRoot.transform);
        Transform circle = Ui("Circle", selectObject.transform).transform;
        // Stored in Carousel for the character tests and also given to ShopManager as
        // _selectCharacter.
        Carousel = Add<ShopSelectCharacter>(selectObject, ("_btnRight", TabButton(selectObject.transform, "Right")),
            ("_btnLeft", TabButton(selectObject.transform, "Left")), ("_circleRoot", circle),
            ("_buttonRoot", Ui("ButtonRoot", selectObject.transform).transform), ("_scaleRange", new RangedFloat(0.8f, 1f)),
            ("_scaleRangeZ", new RangedFloat(-100f, 100f)), ("_maxDepthColor", Color.gray));

        GameObject inspectorObject = Ui("Inspector", shopRoot.transform);
        Transform skillRoot = Ui("Skill", inspectorObject.transform).transform;
        Transform miscRoot = Ui("Misc", inspectorObject.transform).transform;
        // The inspector's skill and misc sections each get a stats root, and the skill section
        // also gets a knob root and a level text; the costume section is a bare root.
        ShopInspector inspector = Add<ShopInspector>(inspectorObject, ("_costumeRoot", Ui("Costume", inspectorObject.transform).transform),
            ("_skillRoot", skillRoot), ("_skillStatsRoot", Ui("Stats", skillRoot).transform), ("_skillLevelKnobRoot", Ui("Knobs", skillRoot).transform),
            ("_txtSkillLevel", Txt(skillRoot, "Level")), ("_miscRoot", miscRoot), ("_miscStatsRoot", Ui("Stats", miscRoot).transform),
            ("_txtMiscTitle", Txt(miscRoot, "Title")), ("_txtMiscContent", Txt(miscRoot, "Content")));

        Transform panel = Ui("PreviewPanel", shopRoot.transform).transform;
        GameObject previewObject = Ui("Preview", panel);
        Transform navigate = Ui("Navigate", previewObject.transform).transform;
        PreviewManager preview = Add<PreviewManager>(previewObject, ("_bulletRoot", Ui("Bullets", previewObject.transform).transform),
            ("_effectRoot", Ui("Effects", previewObject.transform).transform), ("_wolf1Transform", Entity(previewObject.transform, "Wolf1")),
            ("_wolf2Transform", Entity(previewObject.transform, "Wolf2")), ("_birdTransform", Entity(previewObject.transform, "Bird")),
            ("_monkeyTransform", Entity(previewObject.transform, "Monkey")), ("_actionButtonRoot", Ui("Buttons", previewObject.transform).transform),
            ("_btnNavigateLeft", TabButton(navigate, "Left")), ("_btnNavigateRight", TabButton(navigate, "Right")),
            ("_navigateLevelRoot", Ui("Dots", navigate).transform), ("_navigateRoot", navigate.gameObject));

        // _scrollRoots lists the tab roots in the order costume, skill, misc.
        Shop = Add<ShopManager>(shop, ("_btnCostumeTab", TabButton(shop.transform, "CostumeTab")), ("_btnSkillTab", TabButton(shop.transform, "SkillTab")),
            ("_btnMiscTab", TabButton(shop.transform, "MiscTab")), ("_btnClose", TabButton(shop.transform, "Close")),
            ("_scrollRoots", new[] { costumeTab.transform, skillTab.transform, miscTab.transform }), ("_previewManager", preview),
            ("_inspector", inspector), ("_selectCharacter", Carousel));
        // The tab components sit on the same object as ShopManager, and each is given one scroll
        // root as _root.
        Add<ShopCostume>(shop, ("_root", costumeTab.gameObject), ("_btnHatTab", TabButton(subTabs, "Hats")),
            ("_btnShirtTab", TabButton(subTabs, "Shirts")), ("_btnComboTab", TabButton(subTabs, "Combos")));
        Add<ShopSkill>(shop, ("_root", skillTab.gameObject));
        Add<ShopMisc>(shop, ("_root", miscTab.gameObject), ("_boosterRoot", boosters), ("_specialOfferRoot", Ui("Offer", shop.transform).transform));
        // Activating last runs Awake and OnEnable of every shop component now, with all the
        // private fields above already set.
        shopRoot.SetActive(true);
    }

    /// <summary>The button that the player taps under a shop tile (buy, equip...), found by type.</summary>
    protected static T Under<T>(Component tile) where T : Component => tile.GetComponentInChildren<T>();
}

/// <summary>The shop's tabs and inspector, skill upgrades and costumes.</summary>
public class ShopSkillCostumeTests : ShopTest
{
    /// <summary>
    /// Takes the tile whose position among the ShopSkillButtons under the skill content equals the
    /// skill's enum value.
    /// </summary>
    private ShopSkillButton SkillTile(SkillType skill) => SkillContent.GetComponentsInChildren<ShopSkillButton>()[(int)skill];

    private ShopCostumeButton CostumeTile(ShopCostume.Type type, int index)
    {
        // Each costume type's grid is child 2 × type + 1 of the tab content, so type 0 reads child
        // 1 and type 2 reads child 5.
        Transform grid = ShopManager.ShopCostume.ScrollRect.content.GetChild(2 * (int)type + 1);
        // Within a grid, tiles follow Configs.CostumeOrder, so a costume's tile sits where its
        // index appears in that order.
        return grid.GetChild(Array.IndexOf(Configs.CostumeOrder, (CostumeType)index)).GetComponent<ShopCostumeButton>();
    }

    /// <summary>Taps the popup until it has flown back and closed.</summary>
    private static void ClosePopup<T>() where T : PopupBehaviour
    {
        // Close starts the popup's exit, and the wait ends once no T remains; if one still exists
        // after 5 s the test fails.
        UnityEngine.Object.FindObjectOfType<T>().Close();
        Assert.True(Engine.RunUntil(() => UnityEngine.Object.FindObjectOfType<T>() == null, 5f));
    }

    [Fact]
    public void OpensOnTheSkillTabAndSwitchesTabsWithTheInspectorShowingAndThePreviewPlayingTheSelectedSkill()
    {
        OpenShop();
        // The shop opens on the skill tab with its scroll root active.
        Assert.Equal(ShopManager.Tab.Skill, Shop.CurrentTab);
        Assert.True(ShopManager.ShopSkill.ScrollRect.gameObject.activeSelf);

        // Switching tabs shows the new tab's scroll root and hides the one it replaces.
        GetField<Button>(Shop, "_btnCostumeTab").onClick.Invoke();
        Engine.Step();
        Assert.Equal(ShopManager.Tab.Costume, Shop.CurrentTab);
        Assert.True(ShopManager.ShopCostume.ScrollRect.gameObject.activeSelf);
        Assert.False(ShopManager.ShopSkill.ScrollRect.gameObject.activeSelf);

        GetField<Button>(Shop, "_btnSkillTab").onClick.Invoke();
        // The tab switch and the tile tap happen without a frame between them; selecting AirAttack
        // fills the inspector's level line with the level it requires.
        SkillTile(SkillType.AirAttack).GetComponent<Button>().onClick.Invoke();
        Engine.Step();
        Assert.Equal("REQ LEVEL 2", GetField<Text>(ShopManager.Inspector, "_txtSkillLevel").text);

        // The double jump's preview lands back on the ground it started from.
        SkillTile(SkillType.DoubleJump).GetComponent<Button>().onClick.Invoke();
        Transform player = GetField<PreviewEntity>(ShopManager.PreviewManager, "_player").Transform;
        // Starting at 0, lowest keeps the smallest local height seen over 180 frames; a value at
        // or below -1 fails the test.
        float lowest = 0f;
        for (int frame = 0; frame < 180; frame++)
        {
            Engine.Step();
            lowest = Mathf.Min(lowest, player.localPosition.y);
        }
        Assert.True(lowest > -1f, lowest.ToString());
    }

    [Fact]
    public void UpgradingASkillForCoinsSavesTheLevelTakesTheCoinsAndCountsForTheMission()
    {
        // The arranged mission asks for three skill upgrades and is saved before the relaunch.
        OpenShop(() => GamePrefs.MissionJson = Mission.Create(new MissionData(MissionAction.Misc, (int)MiscTarget.UpgradeSkill, 3, MissionLevel.Newbie)).Serialize());
        GamePrefs.Coin = 1000;

        // The upgrade is charged at the tap, with no frame passing before the level and coin
        // checks.
        Under<ShopBuyButton>(SkillTile(SkillType.GroundAttack)).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(2, GamePrefs.GroundAttackLevel);
        // Going from level 1 to 2 costs 400, which leaves 600 of the 1000.
        Assert.Equal(600, GamePrefs.Coin);

        ClosePopup<ShopUnlockPopup>();
        // Mission progress reads 1 once the unlock popup has closed.
        Assert.Equal(1, MissionManager.CurrentMission.Count);
        Assert.Equal("Lv.2", GetField<Text>(SkillTile(SkillType.GroundAttack), "_txtLevel").text);
    }

    [Fact]
    public void AnUpgradeTheCoinsDoNotCoverIsRefusedAndTheShopTurnsToTheCoinPacks()
    {
        OpenShop();
        GamePrefs.Coin = 100;

        Under<ShopBuyButton>(SkillTile(SkillType.GroundAttack)).GetComponent<Button>().onClick.Invoke();
        // One step lets the refused upgrade turn the shop to its Misc tab.
        Engine.Step();

        // 100 coins do not cover the upgrade, so the level and coins stay the same and no unlock
        // popup opens.
        Assert.Equal(1, GamePrefs.GroundAttackLevel);
        Assert.Equal(100, GamePrefs.Coin);
        Assert.Null(UnityEngine.Object.FindObjectOfType<ShopUnlockPopup>());
        Assert.Equal(ShopManager.Tab.Misc, Shop.CurrentTab);
    }

    [Fact]
    public void BuyingAHatForCoinsOwnsAndWearsIt()
    {
        OpenShop();
        GamePrefs.Coin = 1000;
        GetField<Button>(Shop, "_btnCostumeTab").onClick.Invoke();

        // Hat 1 costs 500, which leaves 500 of the 1000, and it is worn as soon as it is bought.
        Under<ShopBuyButton>(CostumeTile(ShopCostume.Type.Hat, 1)).GetComponent<Button>().onClick.Invoke();
        Engine.Step();

        Assert.True(GamePrefs.IsHatOwned(1));
        Assert.Equal(1, GamePrefs.PlayerHatIndex);
        Assert.Equal(500, GamePrefs.Coin);
        // The first Text under the tile now reads Equipped.
        Assert.Equal("Equipped", Under<Text>(CostumeTile(ShopCostume.Type.Hat, 1)).text);
        ClosePopup<ShopUnlockCostumePopup>();
    }

    [Fact]
    public void AComboIsOwnedOnceItsHatAndShirtAreBoughtAndAnOwnedHatCanBeWornAgain()
    {
        OpenShop();
        GamePrefs.Coin = 1000;
        GetField<Button>(Shop, "_btnCostumeTab").onClick.Invoke();

        Under<ShopBuyButton>(CostumeTile(ShopCostume.Type.Hat, 1)).GetComponent<Button>().onClick.Invoke();
        // Each piece costs 500, so the hat and the shirt together spend all 1000 coins.
        Under<ShopBuyButton>(CostumeTile(ShopCostume.Type.Shirt, 1)).GetComponent<Button>().onClick.Invoke();
        Engine.Step();
        Assert.True(GamePrefs.IsComboOwned(1));
        // A combo owned through its parts shows no buy button on its tile and reads Equipped.
        Assert.Null(Under<ShopBuyButton>(CostumeTile(ShopCostume.Type.Combo, 1)));
        Assert.Equal("Equipped", Under<Text>(CostumeTile(ShopCostume.Type.Combo, 1)).text);

        // Tapping the Button under the second child of the hat 0 tile puts hat 0 back on and
        // leaves shirt 1 on.
        Under<Button>(CostumeTile(ShopCostume.Type.Hat, 0).transform.GetChild(1)).onClick.Invoke();
        Assert.Equal(0, GamePrefs.PlayerHatIndex);
        Assert.Equal(1, GamePrefs.PlayerShirtIndex);
        // Wearing an owned hat again costs nothing, so the balance stays at 0.
        Assert.Equal(0, GamePrefs.Coin);
    }
}
