using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The in-stage shop truck.</summary>
public class ShopTruckTests : StageBuilder
{
    private static GameObject Prefab(string name)
    {
        GameObject prefab = Engine.CreatePrefab(name);
        prefab.AddComponent<RectTransform>();
        return prefab;
    }

    private static GameObject TruckPrefab()
    {
        GameObject prefab = Engine.CreatePrefab("ShopInGameTruck");
        BoxCollider2D box = prefab.AddComponent<BoxCollider2D>();
        box.size = new Vector2(2f, 2f);
        box.offset = new Vector2(0f, 1f);
        box.isTrigger = true;
        GameObject body = new GameObject("Body");
        body.transform.SetParent(prefab.transform, false);
        body.AddComponent<Animator>();
        prefab.AddComponent<ShopInGameTruck>();
        return prefab;
    }

    /// <summary>The shop: a product row, the player info point the trails fly to, a close button.</summary>
    private static GameObject PopupPrefab()
    {
        GameObject prefab = Prefab("ShopInGamePopup");
        prefab.SetActive(false);
        prefab.AddComponent<ShopInGamePopup>();
        SetField(prefab.GetComponent<ShopInGamePopup>(), "_productRoot", UI("Products", prefab.transform).transform);
        SetField(prefab.GetComponent<ShopInGamePopup>(), "_playerInfoPoint", UI("PlayerInfoPoint", prefab.transform).transform);
        SetField(prefab.GetComponent<ShopInGamePopup>(), "_btnClose", UI("Close", prefab.transform).AddComponent<Button>());
        prefab.SetActive(true);
        return prefab;
    }

    /// <summary>A product: its icon first, then the slot its price button (or "Sold Out") goes in.</summary>
    private static GameObject ProductPrefab()
    {
        GameObject prefab = Prefab("ShopInGameProduct");
        UI("Icon", prefab.transform).AddComponent<Image>();
        UI("Buy", prefab.transform);
        return prefab;
    }

    private static GameObject TextPrefab(string name)
    {
        GameObject prefab = Prefab(name);
        prefab.AddComponent<Text>();
        return prefab;
    }

    private static GameObject BuyButtonPrefab()
    {
        GameObject prefab = Prefab("ShopBuyButton");
        prefab.AddComponent<Button>();
        prefab.SetActive(false);
        ShopBuyButton button = prefab.AddComponent<ShopBuyButton>();
        SetField(button, "_icon", UI("Icon", UI("IconRoot", prefab.transform).transform).AddComponent<Image>());
        SetField(button, "_text", UI("Text", prefab.transform).AddComponent<Text>());
        prefab.SetActive(true);
        return prefab;
    }

    /// <summary>The coin top-up offered when coins are short: an icon, a button row, a close button, a text.</summary>
    private static GameObject IAPPopupPrefab()
    {
        GameObject prefab = Prefab("IAPInGamePopup");
        prefab.SetActive(false);
        IAPInGamePopup popup = prefab.AddComponent<IAPInGamePopup>();
        SetField(popup, "_icon", UI("Icon", prefab.transform).AddComponent<Image>());
        SetField(popup, "_buttonRoot", UI("Buttons", prefab.transform).transform);
        SetField(popup, "_btnClose", UI("Close", prefab.transform).AddComponent<Button>());
        SetField(popup, "_description", UI("Description", prefab.transform).AddComponent<Text>());
        prefab.SetActive(true);
        return prefab;
    }

    /// <summary>
    /// Opens a stage with a shop truck spawner at x = 2, hurts the player by the given HP (10 unless
    /// said), gives it coins and no gems, then walks right into the truck until the shop popup is open.
    /// </summary>
    private ShopInGamePopup WalkIntoTheTruck(int coins, int hurt = 10)
    {
        OpenStage(() =>
        {
            PrefabFactory prefabs = SingletonScriptableObject<PrefabFactory>.Instance;
            SetField(prefabs, "_shopInGameTruck", TruckPrefab());
            SetField(prefabs, "_shopInGamePopup", PopupPrefab());
            SetField(prefabs, "_shopInGameProduct", ProductPrefab());
            SetField(prefabs, "_shopInGameSoldOut", TextPrefab("ShopInGameSoldOut"));
            SetField(prefabs, "_shopValueText", TextPrefab("ShopValueText"));
            SetField(prefabs, "_shopBuyButton", BuyButtonPrefab());
            SetField(prefabs, "_iapInGamePopup", IAPPopupPrefab());
            AddSoldier(25f);
            GameObject spawner = new GameObject("ShopSpawner");
            spawner.transform.SetParent(AreaChildren, false);
            spawner.transform.position = new Vector3(2.5f, GroundTop, 0f);
            spawner.AddComponent<ShopSpawner>();
        });
        Player.HPCmp.Count -= hurt;
        GamePrefs.Coin = coins;
        GamePrefs.Gem = 0;

        Input.SetKey(KeyCode.D, true);
        Assert.True(Engine.RunUntil(() => Object.FindObjectOfType<ShopInGamePopup>() != null, 5f), Log);
        Input.SetKey(KeyCode.D, false);
        Engine.RunFor(0.5f);
        Assert.Equal(0f, Time.timeScale);
        return Object.FindObjectOfType<ShopInGamePopup>();
    }

    /// <summary>The HP product's price button: the first product's buy slot.</summary>
    private static ShopBuyButton HpBuyButton(ShopInGamePopup popup)
    {
        return GetField<Transform>(popup, "_productRoot").GetChild(0).GetComponentInChildren<ShopBuyButton>();
    }

    /// <summary>
    /// Walking into the truck opens the shop; the HP product (the 10 HP item at 100 coins)
    /// takes the coins and, once its trail reaches the HP bar, gives the HP back; closing the shop
    /// resumes the game.
    /// </summary>
    [Fact]
    public void BuyingHpFromTheTruckTakesCoinsAndHealsThePlayer()
    {
        ShopInGamePopup popup = WalkIntoTheTruck(150);
        int hp = Player.Hp;

        HpBuyButton(popup).GetComponent<Button>().onClick.Invoke();
        Assert.Equal(50, GamePrefs.Coin);
        Engine.RunFor(1.5f);
        Assert.Equal(hp + 10, Player.Hp);
        Assert.Equal(0, Player.LostHp);

        GetField<Button>(popup, "_btnClose").onClick.Invoke();
        Engine.RunFor(1f);
        Assert.True(popup == null);
        Assert.Equal(1f, Time.timeScale);
        AssertNoExceptions();
    }

    /// <summary>
    /// With 50 coins and no gems, the 100 coin HP product offers a coin top-up instead; closing it
    /// unbought leaves the coins and the HP as they were.
    /// </summary>
    [Fact]
    public void BuyingHpWithTooFewCoinsOffersATopUpAndGivesNothing()
    {
        ShopInGamePopup popup = WalkIntoTheTruck(50);
        int hp = Player.Hp;

        HpBuyButton(popup).GetComponent<Button>().onClick.Invoke();
        Engine.RunFor(0.5f);
        IAPInGamePopup topUp = Object.FindObjectOfType<IAPInGamePopup>();
        Assert.NotNull(topUp);
        GetField<Button>(topUp, "_btnClose").onClick.Invoke();
        Engine.RunFor(1.5f);

        Assert.True(topUp == null);
        Assert.Equal(50, GamePrefs.Coin);
        Assert.Equal(hp, Player.Hp);
        Assert.NotNull(HpBuyButton(popup));
        AssertNoExceptions();
    }

    /// <summary>
    /// With nothing to refill, the truck's video gives gems; once watched at this checkpoint, the
    /// checkpoint keeps it, and the next visit's video gives twice the stage's ad coins instead.
    /// </summary>
    [Fact]
    public void AfterTheGemVideoAtACheckpointTheTrucksVideoGivesDoubleCoins()
    {
        ShopInGamePopup popup = WalkIntoTheTruck(0, 0);
        ShopInGameStageData stageData = SingletonScriptableObject<ShopInGameConfig>.Instance.GetShopInGameStageData(GamePrefs.CurrentZone, GamePrefs.CurrentStage);
        Assert.Equal(BuyType.Gem, GetField<BuyData>(popup, "_adsRewardData").Type);
        StageDataManager.SetCheckpoint(GamePrefs.CurrentZone, GamePrefs.CurrentStage, 1, 0, Player.Hp, Player.Hp,
            0, 0, 0, 0, false, 0, 0, GamePrefs.PlayerType);

        AdsStandIn.SetNextAd(true, AdsStandIn.Result.Finished);
        GetField<Transform>(popup, "_adsProductTransform").GetComponentInChildren<Button>().onClick.Invoke();
        Assert.True(Engine.RunUntil(() => GamePrefs.Gem == stageData.AdsGem, 3f), Log);
        GetField<Button>(popup, "_btnClose").onClick.Invoke();
        Engine.RunFor(1f);
        Assert.True(popup == null);

        SimpleSingleton<MainGameUI>.Instance.OpenShopInGamePopup(null);
        BuyData reward = GetField<BuyData>(Object.FindObjectOfType<ShopInGamePopup>(), "_adsRewardData");
        Assert.Equal(BuyType.Coin, reward.Type);
        Assert.Equal(2 * stageData.AdsCoin, reward.Coin);
        AssertNoExceptions();
    }
}
