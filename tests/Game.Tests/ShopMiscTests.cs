/*
 * Sets up the shop and purchase tests and runs them against a launched game. ShopGameTest starts
 * the game, adds a canvas and builds the shop prefabs from plain GameObjects. It adds components,
 * wires their serialized fields by name and installs each prefab into the live PrefabFactory
 * instance. It also sends console output into a per-test log, so a test can fail on an exception
 * the engine logged and then carried past. ShopMiscTests must call Launch before building
 * anything, then drives the misc tab, daily reward and special offer by invoking button clicks and
 * stepping the engine, checking the GamePrefs balances and flags that result.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Base of the shop and purchase tests: a started game (the Loading scene run to its end, so the
/// Manager, the data assets, the save and the store are live), a canvas, and the shop prefabs the
/// code creates, put in PrefabFactory as the asset holds them.
/// </summary>
public abstract class ShopGameTest : GameTest
{
    /// <summary>
    /// Collects everything written to the console from the constructor until Dispose.
    /// AssertNoEngineException searches this text.
    /// </summary>
    private readonly StringWriter _log = new StringWriter();
    /// <summary>
    /// Set at field initialization, which runs before the constructor body redirects the console,
    /// so this holds the writer Dispose has to restore.
    /// </summary>
    private readonly TextWriter _console = Console.Out;

    protected ShopGameTest()
    {
        Console.SetOut(_log);
    }

    public override void Dispose()
    {
        // Restoring first sends any output written during the base teardown to the original
        // console instead of this test's log.
        Console.SetOut(_console);
        base.Dispose();
    }

    /// <summary>Fails on an exception the engine reported (and went on) since the test began.</summary>
    protected void AssertNoEngineException()
    {
        string log = _log.ToString();
        // Finds only the first occurrence, so the failure message shows the earliest reported
        // exception.
        int at = log.IndexOf("Exception: ");
        // The ternary keeps Substring from being called with -1 when nothing matched. On a match
        // the message is at most 600 characters: a match at 900 in a 1000-character log shows the
        // last 100.
        Assert.True(at < 0, at < 0 ? "" : log.Substring(at, Math.Min(600, log.Length - at)));
    }

    /// <summary>A run of the game on the test's saved data, up to the first scene after Loading.</summary>
    protected static new void Launch()
    {
        // Hides GameTest.Launch with new. The extra second of engine time lets the Loading scene
        // finish before the canvas and prefabs are added.
        GameTest.Launch();
        Engine.RunFor(1f);
        new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        // Put writes into the PrefabFactory singleton, so the prefabs are made after the launch
        // has brought the data assets up.
        MakeShopPrefabs();
    }

    protected static GameObject UI(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // Passing false keeps the new RectTransform's local values rather than keeping its world
        // position.
        go.transform.SetParent(parent, false);
        return go;
    }

    protected static GameObject Prefab(string name)
    {
        GameObject go = Engine.CreatePrefab(name);
        go.AddComponent<RectTransform>();
        return go;
    }

    protected static T Add<T>(GameObject go, params (string Name, object Value)[] fields) where T : Component
    {
        // Fields are set after AddComponent, one at a time in the order given, so each test can
        // wire a component in a single call.
        T component = go.AddComponent<T>();
        foreach ((string name, object value) in fields)
        {
            SetField(component, name, value);
        }
        return component;
    }

    protected static T Get<T>(string name)
    {
        // Reads a public property of the factory by name. GetProperty returns null for an unknown
        // name, so a misspelt name fails with a NullReferenceException rather than an assertion.
        return (T)typeof(PrefabFactory).GetProperty(name).GetValue(SingletonScriptableObject<PrefabFactory>.Instance);
    }

    private static void Put(string field, GameObject prefab)
    {
        // Writes the factory's private field, named with a leading underscore, while Get reads a
        // property.
        SetField(SingletonScriptableObject<PrefabFactory>.Instance, field, prefab);
    }

    private static GameObject TextPrefab(string name)
    {
        GameObject prefab = Prefab(name);
        UI("Text", prefab.transform).AddComponent<Text>();
        return prefab;
    }

    private static GameObject BuyButtonPrefab()
    {
        GameObject prefab = Prefab("ShopBuyButton");
        prefab.AddComponent<Button>();
        // The icon sits two levels down, under IconRoot, not directly under the button.
        Image icon = UI("Icon", UI("IconRoot", prefab.transform).transform).AddComponent<Image>();
        Add<ShopBuyButton>(prefab, ("_icon", icon), ("_text", UI("Text", prefab.transform).AddComponent<Text>()));
        return prefab;
    }

    /// <summary>A countdown: its text first, then the clock whose ticks count it down.</summary>
    private static GameObject CountDown(Transform parent)
    {
        GameObject root = UI("CountDown", parent);
        // The Time text is the countdown's first child and the Clock its second. The clock's Hand
        // is the clock's only child, which is why a test reaches it with GetChild(0).
        UI("Time", root.transform).AddComponent<Text>();
        GameObject clock = UI("Clock", root.transform);
        Add<UIClock>(clock, ("_hand", UI("Hand", clock.transform).transform));
        return root;
    }

    private static void MakeShopPrefabs()
    {
        Put("_shopTitle", TextPrefab("ShopTitle"));
        Put("_shopGroupGrid", Prefab("ShopGroupGrid"));
        GameObject valueText = Prefab("ShopValueText");
        valueText.AddComponent<Text>();
        Put("_shopValueText", valueText);
        Put("_shopActionFinishedButton", TextPrefab("ShopActionFinishedButton"));
        Put("_shopLockObj", Prefab("ShopLockObj"));
        Put("_shopFreeObj", Prefab("ShopFreeObj"));
        Put("_shopMaxLevelObj", Prefab("ShopMaxLevelObj"));
        GameObject plus = Prefab("BoosterPlusObj");
        plus.AddComponent<Image>();
        Put("_boosterPlusObj", plus);
        // MakeOfferPrefabs below reads the factory's ShopBuyButton back through Get, so the buy
        // button is put before it runs.
        Put("_shopBuyButton", BuyButtonPrefab());

        GameObject loading = Prefab("ShopLoadingObj");
        UI("Spinner", loading.transform);
        Put("_shopLoadingObj", loading);

        GameObject tooltip = Prefab("ShopTooltipButton");
        tooltip.AddComponent<Button>();
        UI("Icon", tooltip.transform);
        Put("_shopTooltipButton", tooltip);

        GameObject miscButton = Prefab("ShopMiscButton");
        miscButton.AddComponent<Button>();
        Add<ShopMiscButton>(miscButton, ("_icon", UI("Icon", miscButton.transform).AddComponent<Image>()));
        Put("_shopMiscButton", miscButton);

        GameObject boosterButton = Prefab("BoosterButton");
        GameObject bar = UI("Bar", boosterButton.transform);
        bar.AddComponent<Button>();
        // The bar object carries both the Button and the BoosterBar, with its count text,
        // background image and add target as children.
        BoosterBar boosterBar = Add<BoosterBar>(bar, ("_txtResource", UI("Count", bar.transform).AddComponent<Text>()),
            ("_imgBarBG", UI("BG", bar.transform).AddComponent<Image>()), ("_addTarget", UI("Target", bar.transform).transform));
        Add<BoosterButton>(boosterButton, ("_icon", UI("Icon", boosterButton.transform).AddComponent<Image>()), ("_bar", boosterBar));
        Put("_boosterButton", boosterButton);

        GameObject daily = Prefab("ShopDailyRewardButton");
        daily.AddComponent<Button>();
        GameObject collect = UI("Collect", daily.transform);
        collect.AddComponent<Button>();
        // The collect object has its own Button. The daily reward tests click that child, not the
        // root button.
        Add<ShopDailyRewardButton>(daily, ("_icon", UI("Icon", daily.transform).AddComponent<Image>()), ("_collectRoot", collect),
            ("_countDownRoot", CountDown(daily.transform)), ("_txtValue", UI("Value", daily.transform).AddComponent<Text>()));
        Put("_shopDailyRewardButton", daily);

        MakeOfferPrefabs();

        GameObject notification = TextPrefab("UINotificationText");
        // The notification carries an Animator next to its UINotificationText. The offer test
        // later reads the text of this prefab's child.
        notification.AddComponent<Animator>();
        notification.AddComponent<UINotificationText>();
        Put("_uiNotificationText", notification);

        GameObject messagePopup = Prefab("MessagePopup");
        Add<MessagePopup>(messagePopup, ("_contentTransform", UI("Content", messagePopup.transform).transform));
        Put("_messagePopup", messagePopup);
        GameObject viewer = Prefab("ViewerBuyMissingCoin");
        Add<ViewerText>(viewer, ("_text", UI("Text", viewer.transform).AddComponent<Text>()), ("_buttonRoot", UI("Buttons", viewer.transform).transform));
        Put("_viewerBuyMissingCoin", viewer);

        GameObject iapPopup = Prefab("IAPInGamePopup");
        GameObject close = UI("Close", iapPopup.transform);
        close.AddComponent<Button>();
        Add<IAPInGamePopup>(iapPopup, ("_icon", UI("Icon", iapPopup.transform).AddComponent<Image>()), ("_buttonRoot", UI("Buttons", iapPopup.transform).transform),
            ("_btnClose", close.GetComponent<Button>()), ("_description", UI("Text", iapPopup.transform).AddComponent<Text>()));
        Put("_iapInGamePopup", iapPopup);
    }

    /// <summary>The special offer button and the offer items it builds, over the factory's ShopBuyButton.</summary>
    internal static void MakeOfferPrefabs()
    {
        GameObject offer = Prefab("ShopOfferButton");
        offer.AddComponent<Button>();
        GameObject clockBG = UI("ClockBG", UI("Clock", offer.transform).transform);
        // The offer's buy button is a ShopBuyButton made from the factory prefab and placed under
        // the offer. Its component is wired as _buyButton.
        GameObject offerBuy = Get<GameObject>("ShopBuyButton").Create(offer.transform);
        // ClockBG's parent is the Clock object, so the countdown is added under Clock beside
        // ClockBG, not inside the background.
        Add<ShopOfferButton>(offer, ("_clockBG", clockBG.AddComponent<Image>()), ("_background", UI("BG", offer.transform).AddComponent<Image>()),
            ("_multipleValue", UI("Multiple", offer.transform).AddComponent<Image>()), ("_offerRoot", UI("Offers", offer.transform).transform),
            ("_countDownRoot", CountDown(clockBG.transform.parent)), ("_buyButton", offerBuy.GetComponent<ShopBuyButton>()),
            ("_pendingIAPObj", Prefab("Pending")));
        Put("_shopOfferButton", offer);

        GameObject container = Prefab("ShopOfferNormalContainer");
        UI("Small", container.transform);
        UI("Large", container.transform);
        Put("_shopOfferNormalContainer", container);
        GameObject offerItem = Prefab("ShopOfferNormal");
        UI("Icon", offerItem.transform).AddComponent<Image>();
        UI("Amount", offerItem.transform).AddComponent<Text>();
        Put("_shopOfferNormal", offerItem);
        GameObject offerBooster = Prefab("ShopOfferBooster");
        GameObject icons = UI("IconRoot", offerBooster.transform);
        // Three icons go under IconRoot, and the count text is added only under the third (index
        // 2).
        for (int i = 0; i < 3; i++)
        {
            UI("Icon", icons.transform).AddComponent<Image>();
        }
        UI("Count", icons.transform.GetChild(2)).AddComponent<Text>();
        UI("Glow", offerBooster.transform);
        offerBooster.AddComponent<ShopBoosterIcon>();
        Put("_shopOfferBooster", offerBooster);
    }

    protected static void Click(Component target)
    {
        // Invoking onClick directly skips input handling and the Button's interactable state. It
        // throws if the target has no Button on the same object.
        target.GetComponent<Button>().onClick.Invoke();
    }
}

/// <summary>The misc tab of the shop, its daily reward and its special offer.</summary>
public class ShopMiscTests : ShopGameTest
{
    private static ShopMisc BuildShopMisc()
    {
        // Built under GameManager.MainCanvas, so Launch must have run first.
        GameObject tab = UI("ShopMisc", GameManager.MainCanvas.transform);
        GameObject root = UI("Root", tab.transform);
        root.AddComponent<ScrollRectMultiTouchFix>();
        UI("Content", root.transform);
        GameObject boosters = UI("Boosters", tab.transform);
        UI("Inventory", boosters.transform);
        ShopMisc misc = Build<ShopMisc>(tab, ("_root", root), ("_boosterRoot", boosters.transform),
            ("_specialOfferRoot", UI("Offer", tab.transform).transform));
        // Init runs after Build has wired the four serialized fields it reads.
        misc.Init();
        // The tab shown, as ShopMisc.Focus shows it (its page check reads the stage selection scene).
        root.SetActive(true);
        return misc;
    }

    private static ShopMiscButton Button(ShopMisc misc, ShopMisc.Group group, int index)
    {
        // The buttons are stored per group, then per slot. The cast throws if that slot holds a
        // different ShopBaseButton type.
        return (ShopMiscButton)GetField<ShopBaseButton[][]>(misc, "_shopBaseButtons")[(int)group][index];
    }

    [Fact]
    public void BoosterAndCoinPackSellForTheirPriceWhileAnUnpaidPermanentStaysLocked()
    {
        Launch();
        GamePrefs.Coin = 500;
        GamePrefs.Gem = 300;
        ShopMisc misc = BuildShopMisc();

        // The booster slot is the enum value plus one. The test expects this buy to add one damage
        // booster and take 200 of the 500 coins.
        Click(Button(misc, ShopMisc.Group.Booster, 1 + (int)Booster.Damage).GetComponentInChildren<ShopBuyButton>(true));
        Assert.Equal(1, GamePrefs.TotalBoosterDamage);
        Assert.Equal(300, GamePrefs.Coin);

        ShopBuyButton coinPack = Button(misc, ShopMisc.Group.Coin, 0).GetComponentInChildren<ShopBuyButton>(true);
        // The coin pack is paid in gems, so the coin gain and the gem loss are checked separately
        // below.
        Assert.Equal(BuyType.Gem, coinPack.BuyData.Type);
        Click(coinPack);
        // The amount granted is looked up by matching the pack's BuyData with ==, not assumed from
        // config order.
        int value = Array.Find(ShopConfig.Instance.MiscConfig.CoinPacks, pack => pack.BuyData == coinPack.BuyData).Value;
        Assert.Equal(300 + value, GamePrefs.Coin);
        Assert.Equal(300 - coinPack.BuyData.Gem, GamePrefs.Gem);

        ShopMiscButton removeAds = Button(misc, ShopMisc.Group.Misc, (int)Permanent.RemoveEnforcedAds);
        // No StoreStandIn approval is queued here, unlike in the offer tests. After three frames
        // the flag is still off and the buy button is still present.
        Click(removeAds.GetComponentInChildren<ShopBuyButton>(true));
        Engine.Run(3);
        Assert.False(GamePrefs.NoEnforcedAds);
        Assert.NotNull(removeAds.GetComponentInChildren<ShopBuyButton>(true));
        AssertNoEngineException();
    }

    [Fact]
    public void ManaBoosterStaysLockedUntilTheSpecialSkillIsUsable()
    {
        Launch();
        ShopMisc misc = BuildShopMisc();
        ShopMiscButton mana = Button(misc, ShopMisc.Group.Booster, 1 + (int)Booster.Mana);
        // With default saved data the mana booster's buy button and its inventory slot both start
        // inactive.
        Assert.False(mana.GetComponentInChildren<ShopBuyButton>(true).gameObject.activeSelf);
        Assert.False(GetField<GameObject>(misc, "_manaBoosterInventory").activeSelf);

        // A special skill level one above SkillLockLevel is expected to unlock both once
        // RefreshShopBooster re-reads the prefs.
        GamePrefs.SpecialSkillLevel = GamePrefs.SkillLockLevel + 1;
        misc.RefreshShopBooster();
        Assert.True(mana.GetComponentInChildren<ShopBuyButton>(true).gameObject.activeSelf);
        Assert.True(GetField<GameObject>(misc, "_manaBoosterInventory").activeSelf);
    }

    [Fact]
    public void PermanentShowsPurchasedWhenOwnedOrBoughtForCoins()
    {
        Launch();
        GamePrefs.DoubleCoin = true;
        GamePrefs.Coin = 20000;
        ShopMisc misc = BuildShopMisc();
        // One step lets the tab update its permanents, after which the owned DoubleCoinEndGame has
        // no buy button left.
        Engine.Step();
        Assert.Null(Button(misc, ShopMisc.Group.Misc, (int)Permanent.DoubleCoinEndGame).GetComponentInChildren<ShopBuyButton>(true));

        ShopMiscButton adsChest = Button(misc, ShopMisc.Group.Misc, (int)Permanent.RemoveAdsChest);
        Click(adsChest.GetComponentInChildren<ShopBuyButton>(true));
        Engine.Step();
        Assert.True(GamePrefs.NoVideoAdsChest);
        // Starting from 20000 coins, ending at 0 means this permanent is expected to cost exactly
        // 20000 in the shop config.
        Assert.Equal(0, GamePrefs.Coin);
        Assert.Null(adsChest.GetComponentInChildren<ShopBuyButton>(true));
        // The first Text under the button now reads "Purchased" in place of the price.
        Assert.Equal("Purchased", adsChest.GetComponentInChildren<Text>(true).text);
    }

    private static ShopDailyRewardButton DailyReward()
    {
        return Get<GameObject>("ShopDailyRewardButton").Create(GameManager.MainCanvas.transform).GetComponent<ShopDailyRewardButton>();
    }

    [Fact]
    public void DailyRewardIsCollectedOnceThenLockedUntilItsTime()
    {
        Launch();
        // Starting from zero coins, the coin balance after collecting equals the first reward's
        // value exactly.
        GamePrefs.Coin = 0;
        GameObject collect = GetField<GameObject>(DailyReward(), "_collectRoot");
        Assert.True(collect.activeSelf);

        Click(collect.transform);
        Assert.Equal(ShopConfig.Instance.MiscConfig.DailyRewards[0].Value, GamePrefs.Coin);
        Assert.False(collect.activeSelf);
        Assert.True(GamePrefs.CurrentDailyRewardIndex >= 0);
        // The reward time is stamped with the device clock when the reward is collected.
        Assert.True((DateTime.Now - GamePrefs.DailyRewardTime.Value).TotalSeconds < 5);
        AssertNoEngineException();
    }

    [Fact]
    public void DailyRewardCountdownUnlocksTheRewardWhenItRunsOut()
    {
        Launch();
        // With a cooldown of DailyRewardSec seconds, stamping the last collection DailyRewardSec -
        // 2 seconds ago leaves 2 seconds before the next reward.
        GamePrefs.DailyRewardTime = DateTime.Now.AddSeconds(2 - ShopConfig.Instance.MiscConfig.DailyRewardSec);
        ShopDailyRewardButton button = DailyReward();
        GameObject collect = GetField<GameObject>(button, "_collectRoot");
        Assert.False(collect.activeSelf);
        Assert.Equal(2, (int)GetField<TimeSpan>(button, "_remainTime").TotalSeconds);

        // The clock ticks on game time and the reward is checked against the device clock: both move on.
        GamePrefs.DailyRewardTime = GamePrefs.DailyRewardTime.Value.AddSeconds(-3);
        // After one second of game time the countdown still has time left, so the reward stays
        // locked.
        Engine.RunFor(1f);
        Assert.False(collect.activeSelf);
        Engine.RunFor(2f);
        Assert.True(collect.activeSelf);

        // The hidden clock stays still.
        Transform hand = button.GetComponentInChildren<UIClock>(true).transform.GetChild(0);
        // The reward is collectable now, and the clock's hand is expected to keep this rotation
        // from here on.
        Quaternion still = hand.localRotation;
        Engine.RunFor(1f);
        Assert.Equal(still, hand.localRotation);
    }

    private static ShopOfferButton Offer()
    {
        ShopOfferButton offer = Get<GameObject>("ShopOfferButton").Create(GameManager.MainCanvas.transform).GetComponent<ShopOfferButton>();
        // Steps once so the offer has updated before the tests read its countdown text and state.
        Engine.Step();
        return offer;
    }

    [Fact]
    public void OfferCountsDownAndIsGrantedOnlyOncePaid()
    {
        Launch();
        // Baselines taken after Launch, since the saved data may already hold coins and gems.
        int gem = GamePrefs.Gem;
        int coin = GamePrefs.Coin;
        ShopOfferButton offer = Offer();
        Text clock = GetField<Text>(offer, "_txtCountDown");
        string shown = clock.text;
        // Two seconds of engine time should change the shown countdown text.
        Engine.RunFor(2f);
        Assert.NotEqual(shown, clock.text);

        // With no purchase approval queued, the click grants nothing and the offer state stays at
        // zero or below.
        Click(offer);
        Engine.Run(3);
        Assert.Equal(gem, GamePrefs.Gem);
        Assert.True(GamePrefs.OfferState <= 0);

        // The store delivers the paid offer while the shop is closed.
        Object.Destroy(offer.gameObject);
        Engine.Step();
        StoreStandIn.ApproveNextPurchase();
        // Buys the first hard offer's product directly through the Manager, with no offer button
        // in the scene.
        Manager.BuyProduct(ShopConfig.Instance.MiscConfig.HardOfferCombos[0].BuyData.ProductID);
        Engine.Run(3);
        Assert.Equal(1, GamePrefs.OfferState);
        // The first configured hard offer is expected to grant 100 gems and 2000 coins.
        Assert.Equal(gem + 100, GamePrefs.Gem);
        Assert.Equal(coin + 2000, GamePrefs.Coin);

        // Once the state is 1 the offer has been bought, so a new button's click should give no
        // gems and show the coming-soon notification.
        Click(Offer());
        Engine.Run(3);
        Assert.Equal(gem + 100, GamePrefs.Gem);
        Assert.Equal(Configs.TextNewOfferComingSoon, Object.FindObjectOfType<UINotificationText>().GetComponentInChildren<Text>().text);
        AssertNoEngineException();
    }

    [Fact]
    public void OfferPastItsTimeIsReplacedByTheNextOne()
    {
        Launch();
        GamePrefs.HardOfferIndex = 0;
        GamePrefs.OfferState = 1;
        // The offer time is set one second past the DailyRewardSec window, so the bought offer has
        // expired on open.
        GamePrefs.OfferTime = DateTime.Now.AddSeconds(-1 - ShopConfig.Instance.MiscConfig.DailyRewardSec);
        Offer();
        Assert.Equal(-1, GamePrefs.OfferState);
        // Replacing the expired offer resets the state to -1 and moves HardOfferIndex to the hard
        // combo count, with OfferIndex a valid index into the normal combos.
        Assert.Equal(ShopConfig.Instance.MiscConfig.HardOfferCombos.Length, GamePrefs.HardOfferIndex);
        Assert.InRange(GamePrefs.OfferIndex, 0, ShopConfig.Instance.MiscConfig.OfferCombos.Length - 1);
    }

    [Fact]
    public void OfferBoughtOutsideTheShopAppliesEachRewardType()
    {
        Launch();
        // One combo with seven rewards, each of a different ShopOfferType, so a single purchase
        // checks how each type is applied.
        ShopOfferCombo combo = new ShopOfferCombo(new[]
        {
            new ShopOffer(ShopOfferType.Star, 1), new ShopOffer(ShopOfferType.Hero, (int)PlayerType.Clex),
            new ShopOffer(ShopOfferType.Zone, 2), new ShopOffer(ShopOfferType.CostumeCombo, 1),
            new ShopOffer(ShopOfferType.ManaBooster, 2), new ShopOffer(ShopOfferType.ShieldBooster, 3),
            new ShopOffer(ShopOfferType.Permanent, (int)Permanent.FreeContinueCheckpoint)
        }, new BuyData(BuyType.IAP, "combo1"));
        // Replaces the configured hard combos, so index 0 below selects this combo and its
        // "combo1" product ID.
        SetField(ShopConfig.Instance.MiscConfig, "_hardOfferCombos", new[] { combo });
        GamePrefs.HardOfferIndex = 0;
        int star = GamePrefs.Star;

        StoreStandIn.ApproveNextPurchase();
        // Bought through the Manager with no shop open, so the rewards must be applied outside the
        // shop UI.
        Manager.BuyProduct("combo1");
        Engine.Run(3);
        Assert.Equal(star + 1, GamePrefs.Star);
        Assert.True(PlayerType.Clex.IsPurchased());
        Assert.Equal(PlayerType.Clex, GamePrefs.PlayerType);
        Assert.True(StageDataManager.GetStageData(2, 1).IsUnlocked);
        // A costume combo reward of 1 is expected to give both hat 1 and shirt 1.
        Assert.True(GamePrefs.IsHatOwned(1) && GamePrefs.IsShirtOwned(1));
        Assert.Equal(2, GamePrefs.TotalBoosterMana);
        Assert.Equal(3, GamePrefs.TotalBoosterShield);
        Assert.True(GamePrefs.FreeContinue);
    }
}
