using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>Select a character in the shop carousel; buy one by IAP.</summary>
public class ShopCharacterTests : ShopTest
{
    /// <summary>
    /// Reads one of the carousel's private Transform roots by field name.
    /// </summary>
    private static Transform Buttons(ShopSelectCharacter carousel, string root) => GetField<Transform>(carousel, root);

    private static void Turn(ShopSelectCharacter carousel, string button)
    {
        GetField<Button>(carousel, button).onClick.Invoke();
        // Half a second lets the carousel finish turning before its buttons are read.
        Engine.RunFor(0.5f);
    }

    [Fact]
    public void AHeroBoughtThroughTheStoreCanBeSelectedInTheShop()
    {
        OpenShop(() =>
        {
            // Runs inside OpenShop's arrange step, so the approved purchase is saved and the shop
            // opens on a relaunch.
            StoreStandIn.ApproveNextPurchase();
            Manager.BuyProduct(ProductID.CharacterBuck);
            Engine.Run(2);
        });
        // The hero in front when the shop opens is the selected one, so its button reads Selected.
        Assert.Equal("Selected", Buttons(Carousel, "_buttonRoot").GetComponentInChildren<Text>().text);

        Turn(Carousel, "_btnLeft");
        Assert.Equal(PlayerType.Clex, Carousel.PlayerType);
        Buttons(Carousel, "_buttonRoot").GetComponentInChildren<Button>().onClick.Invoke();
        Engine.Step();

        Assert.Equal(PlayerType.Clex, GamePrefs.PlayerType);
        Assert.Equal("Selected", Buttons(Carousel, "_buttonRoot").GetComponentInChildren<Text>().text);
        Turn(Carousel, "_btnLeft");
        // A second turn left reaches a hero not owned, whose button is a ShopBuyButton rather than
        // a select button.
        ShopBuyButton buy = Buttons(Carousel, "_buttonRoot").GetComponentInChildren<ShopBuyButton>();
        Assert.NotNull(buy);

        // Bought from the carousel with the Misc tab never opened: the hidden special offer is
        // rerolled without an exception.
        PlayerType hero = Carousel.PlayerType;
        System.IO.TextWriter console = System.Console.Out;
        // Wraps the real console so that exceptions printed during the purchase are counted; the
        // real writer goes back before the count is checked.
        Program.ExceptionCounter counter = new Program.ExceptionCounter(console);
        System.Console.SetOut(counter);
        StoreStandIn.ApproveNextPurchase();
        buy.GetComponent<Button>().onClick.Invoke();
        Engine.Run(3);
        // The approved purchase both owns the hero and selects it.
        Assert.True(hero.IsPurchased());
        Assert.Equal(hero, GamePrefs.PlayerType);
        System.Console.SetOut(console);
        Assert.Equal(0, counter.Exceptions);
    }

    [Fact]
    public void BuyingAHeroByIAPThatTheStoreDeclinesGrantsNothingAndUnlocksTheShop()
    {
        OpenShop();
        // The stage menu's carousel holds one buy button for a hero not yet owned.
        GameObject prefab = Engine.CreatePrefab("ShopBuyCharacterButton");
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<Button>();
        GameObject iconRoot = new GameObject("IconRoot", typeof(RectTransform));
        iconRoot.transform.SetParent(prefab.transform, false);
        GameObject icon = new GameObject("Icon", typeof(RectTransform));
        icon.transform.SetParent(iconRoot.transform, false);
        GameObject price = new GameObject("Price", typeof(RectTransform));
        price.transform.SetParent(prefab.transform, false);
        GameObject hero = new GameObject("Hero", typeof(RectTransform));
        hero.transform.SetParent(prefab.transform, false);
        ShopBuyCharacterButton buy = prefab.AddComponent<ShopBuyCharacterButton>();
        SetField(buy, "_icon", icon.AddComponent<Image>());
        SetField(buy, "_text", price.AddComponent<Text>());
        SetField(buy, "_heroIcon", hero.AddComponent<Image>());
        SetField(SingletonScriptableObject<PrefabFactory>.Instance, "_shopBuyCharacterButton", prefab);

        GameObject menu = new GameObject("StageMenuCarousel", typeof(RectTransform));
        menu.transform.SetParent(GameManager.MainCanvas.transform, false);
        Transform Child(string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(menu.transform, false);
            return go.transform;
        }
        Button Tap(string name) => Child(name).gameObject.AddComponent<Button>();
        // Build sets these private fields by name; the step that follows lets the new carousel
        // start before it is turned.
        ShopSelectCharacter carousel = Build<ShopSelectCharacter>(menu, ("_btnRight", Tap("Right")), ("_btnLeft", Tap("Left")),
            ("_circleRoot", Child("Circle")), ("_buttonRoot", Child("Buttons")), ("_buyCharacterButtonRoot", Child("BuyRoot")),
            ("_scaleRange", new RangedFloat(0.8f, 1f)), ("_scaleRangeZ", new RangedFloat(-100f, 100f)));
        Engine.Step();

        Turn(carousel, "_btnRight");
        Assert.Equal(PlayerType.Dlex, carousel.PlayerType);
        Buttons(carousel, "_buyCharacterButtonRoot").GetComponentInChildren<Button>().onClick.Invoke();
        // The UI lock engages at the tap itself, before the store answers.
        Assert.False(Raycast.interactable);
        // ApproveNextPurchase was not called, so the store declines within these frames.
        Engine.Run(3);

        Assert.False(PlayerType.Dlex.IsPurchased());
        Assert.Equal(PlayerType.Alex, GamePrefs.PlayerType);
        // After the decline the lock is released, and the buy button is still there for another
        // try.
        Assert.True(Raycast.interactable);
        Assert.NotNull(Buttons(carousel, "_buyCharacterButtonRoot").GetComponentInChildren<ShopBuyCharacterButton>());
    }
}
