/*
 * Checks the shop's payment paths. These are a ShopBuyButton made from its prefab under the main
 * canvas and clicked, the popups it opens when coins run short, store purchases through
 * Manager.BuyProduct, and RestorePurchases. Each test launches first so that the canvas, prefabs
 * and GamePrefs exist, then sets the balances it needs and reads the outcome through the callback,
 * GamePrefs and the IAPPurchaseFailed message.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>Paying with coins, gems and the store, and restoring purchases.</summary>
public class PurchaseTests : ShopGameTest
{
    /// <summary>
    /// Init receives the price and a callback that is told whether the purchase went through.
    /// </summary>
    private static ShopBuyButton BuyButton(BuyData price, Callback<bool> onBought)
    {
        ShopBuyButton button = Get<GameObject>("ShopBuyButton").Create(GameManager.MainCanvas.transform).GetComponent<ShopBuyButton>();
        button.Init(price, onBought);
        return button;
    }

    [Fact]
    public void MissingCoinsAreToppedUpWithGemsThenThePriceIsPaid()
    {
        Launch();
        GamePrefs.Coin = 150;
        GamePrefs.Gem = 10;
        // The nullable bool tells a callback that never ran (null) apart from one that reported
        // false.
        bool? bought = null;
        Click(BuyButton(new BuyData(BuyType.Coin, 200), ok => bought = ok));

        MessagePopup popup = Object.FindObjectOfType<MessagePopup>();
        Engine.RunFor(0.5f);
        ShopBuyButton topUp = popup.GetComponentInChildren<ShopBuyButton>();
        // The price is 200 against 150 coins, so the 50-coin shortfall is priced in gems at the
        // CoinsPerGem rate.
        Assert.Equal(50 / Configs.CoinsPerGem, topUp.BuyData.Gem);
        Click(topUp);
        Engine.RunFor(1f);
        Assert.True(bought);
        // The gems cover the shortfall and the full 200 is then paid, which leaves 0 coins.
        Assert.Equal(0, GamePrefs.Coin);
        Assert.Equal(10 - 50 / Configs.CoinsPerGem, GamePrefs.Gem);
        AssertNoEngineException();
    }

    [Fact]
    public void WithoutEnoughGemsTheCoinPackIsOfferedAndClosingItBuysNothing()
    {
        Launch();
        GamePrefs.Coin = 0;
        GamePrefs.Gem = 0;
        bool? bought = null;
        Click(BuyButton(new BuyData(BuyType.Coin, 200), ok => bought = ok));

        IAPInGamePopup popup = Object.FindObjectOfType<IAPInGamePopup>();
        ShopProduct[] packs = ShopConfig.Instance.MiscConfig.CoinPacks;
        // With no coins and no gems, the popup offers the last coin pack in the config.
        Assert.Equal(packs[packs.Length - 1].BuyData.ProductID, popup.GetComponentInChildren<ShopBuyButton>().BuyData.ProductID);
        Engine.RunFor(0.5f);
        // Closing the offer reports false to the callback and leaves the coins unchanged.
        popup.Close();
        Engine.RunFor(1f);
        Assert.False(bought);
        Assert.Equal(0, GamePrefs.Coin);
    }

    [Fact]
    public void StorePacksAndPermanentsAreGrantedOnlyOnceApproved()
    {
        Launch();
        int gem = GamePrefs.Gem;
        string failed = null;
        Messenger.AddListener<string>(EventID.IAPPurchaseFailed, id => failed = id);

        // Without an approval, the purchase fails with its product ID and no gems are added.
        Manager.BuyProduct("gempackage1");
        Engine.Run(3);
        Assert.Equal("gempackage1", failed);
        Assert.Equal(gem, GamePrefs.Gem);

        // Each approved purchase below is preceded by its own approval call.
        StoreStandIn.ApproveNextPurchase();
        Manager.BuyProduct("gempackage1");
        Engine.Run(3);
        Assert.Equal(gem + ShopConfig.Instance.MiscConfig.GemPacks[0].Value, GamePrefs.Gem);

        StoreStandIn.ApproveNextPurchase();
        Manager.BuyProduct("removeads");
        Engine.Run(3);
        // Remove-ads sets NoEnforcedAds and does not set NoVideoAdsChest.
        Assert.True(GamePrefs.NoEnforcedAds);
        Assert.False(GamePrefs.NoVideoAdsChest);
    }

    [Fact]
    public void RestorePurchasesAnswersFalseAndGrantsNothing()
    {
        Launch();
        // The list starts non-null, so the Null assert proves that the callback replaced it.
        List<string> restored = new List<string> { "none yet" };
        bool? success = null;
        Manager.RestorePurchases((ids, ok) =>
        {
            restored = ids;
            success = ok;
        });
        Engine.Run(3);
        Assert.False(success);
        Assert.Null(restored);
        Assert.False(GamePrefs.NoEnforcedAds);
    }
}
