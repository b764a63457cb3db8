/*
 * An in-game shop popup. It sells coin refills for the main player's lost HP and mana, and offers
 * one reward for watching a video ad. Awake builds only the products that apply, using
 * ShopInGameConfig values for the current zone and stage. A successful purchase callback plays an
 * effect, flies a trail to the player info point, and applies the gain only when the trail lands.
 * It then swaps the buy button for a sold-out label. Close is ignored while a trail plays, and the
 * close button first shows an interstitial.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

public class ShopInGamePopup : PopupBehaviour
{
    [Header("UI Reference")]
    [SerializeField] private Transform _productRoot;
    [SerializeField] private Transform _playerInfoPoint;

    [SerializeField] private Button _btnClose;

    private ShopInGameItem _hpItem;
    private ShopInGameItem _manaItem;
    private BuyData _adsRewardData;
    private const string SoldOutString = "Sold Out";

    private Transform _hpProductTransform;
    private Transform _manaProductTransform;
    private Transform _adsProductTransform;

    private Transform _playerInfoTransform;

    /// <summary>
    /// Trail travel time in seconds; PlayEffect adds a 0.2s delay before it starts.
    /// </summary>
    private readonly float TrailDuration = 0.9f;
    /// <summary>
    /// Holds the most recent trail; Close checks it to stay open until that trail lands.
    /// </summary>
    private Tween _trailTween;

    protected override void Awake()
    {
        _btnClose.onClick.AddListener(OnClickClose);
		_playerInfoTransform = MainGameUI.Instance.PlayerInfoRoot;

        base.Awake();

        Player mainPlayer = MainGame.MainPlayer;

        // An HP product appears only when the player has lost HP, priced by ShopInGameConfig from
        // the amount lost.
        if (mainPlayer.LostHp > 0)
        {
            _hpItem = SingletonScriptableObject<ShopInGameConfig>.Instance.HPItem(mainPlayer.LostHp);
            // A value of 0 means no count label is shown; the BuyData carries the coin price.
            _hpProductTransform = CreateProduct(_hpItem.Icon, 0, new BuyData(BuyType.Coin, _hpItem.Price),
                OnBuyHP);
        }

        if (mainPlayer.LostMana > 0)
        {
            _manaItem = SingletonScriptableObject<ShopInGameConfig>.Instance.ManaItem(mainPlayer.LostMana);
            _manaProductTransform = CreateProduct(_manaItem.Icon, 0, new BuyData(BuyType.Coin, _manaItem.Price),
                OnBuyMana);
        }

        // The stage's ad coin reward is read even when gems are offered, since the other branches
        // need it.
        var coin = SingletonScriptableObject<ShopInGameConfig>.Instance.GetShopInGameStageData(GamePrefs.CurrentZone, GamePrefs.CurrentStage).AdsCoin;

        // Ad reward choice: with no HP or mana lost, gems are offered unless the current
        // checkpoint already has WatchAdsGem set, in which case double coins are offered. Any loss
        // offers the base coins. Example: with AdsCoin 50, a full-health player who already took
        // the gem reward sees 100 coins, and a damaged player sees 50. A null checkpoint counts as
        // not taken, so gems are offered.
        if (mainPlayer.LostHp == 0 && mainPlayer.LostMana == 0)
        {
            if (!(StageDataManager.GetCurrentCheckpoint() != null && StageDataManager.GetCurrentCheckpoint().WatchAdsGem))
            {
                var gem = SingletonScriptableObject<ShopInGameConfig>.Instance.GetShopInGameStageData(GamePrefs.CurrentZone, GamePrefs.CurrentStage).AdsGem;
                // _adsRewardData stores the actual reward. The Video BuyData passed to the button
                // is only the way of paying.
                _adsRewardData = new BuyData(BuyType.Gem, gem);
                _adsProductTransform = CreateProduct(SingletonScriptableObject<SpriteFactory>.Instance.GetGemPackIcon(gem),
                    gem, new BuyData(BuyType.Video, 0), OnWatchAds);   
            }
            else
            {
                var newCoin = coin*2;
                _adsRewardData = new BuyData(BuyType.Coin, newCoin);
                _adsProductTransform = CreateProduct(SingletonScriptableObject<SpriteFactory>.Instance.GetCoinPackIcon(newCoin),
                    newCoin, new BuyData(BuyType.Video, 0), OnWatchAds);
            }
            
        }
        else
        {
            _adsRewardData = new BuyData(BuyType.Coin, coin);
            _adsProductTransform = CreateProduct(SingletonScriptableObject<SpriteFactory>.Instance.GetCoinPackIcon(coin),
                coin, new BuyData(BuyType.Video, 0), OnWatchAds);
        }
    }

    //************* CreateProduct *****************//

    private Transform CreateProduct(Sprite icon, int value, BuyData buyData, Callback<bool> onBuy)
    {
        // Layout used by the buy handlers: child 0 is the effect origin and child 1 holds the buy
        // button.
        Transform product =
            SingletonScriptableObject<PrefabFactory>.Instance.ShopInGameProduct.Create(_productRoot).transform;
		// Takes the first Image found on the product or its children as the icon slot.
		Image image = product.transform.GetComponentInChildren<Image>();
        image.sprite = icon;

        // Only positive values get a count label, so the HP and mana products (value 0) show just
        // the icon.
        if (value > 0)
        {
            Transform shopText = SingletonScriptableObject<PrefabFactory>.Instance.ShopValueText
                .CreateLocal(image.transform).transform;
            shopText.GetComponent<Text>().text = value.ToString();
        }

        Transform shopButton =
            SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyButton.CreateLocal(product.GetChild(1)).transform;
        // The button reports success or failure to onBuy; each handler returns early on failure.
        shopButton.GetComponent<ShopBuyButton>().Init(buyData, onBuy);

        return product;
    }

    private void OnBuyHP(bool success)
    {
        if (!success)
            return;

        SoundManager.PlaySound(SoundID.Purchase);

        // The stat gain is deferred to the trail's completion, so it lands when the trail reaches
        // the player info point.
        PlayEffect(_hpProductTransform.GetChild(0), SingletonScriptableObject<EffectFactory>.Instance.FXBuyHP,
            SingletonScriptableObject<EffectFactory>.Instance.HPTrail,
            () => { MainGame.MainPlayer.Hp += _hpItem.Value; });

        // Removes the first child of the button slot, which is the buy button, and puts a sold-out
        // label in its place.
        Destroy(_hpProductTransform.GetChild(1).GetChild(0).gameObject);

        Transform shopSoldOut =
            SingletonScriptableObject<PrefabFactory>.Instance.ShopInGameSoldOut.CreateLocal(_hpProductTransform.GetChild(1)).transform;
        shopSoldOut.GetComponentInChildren<Text>().text = SoldOutString;
    }

    private void OnBuyMana(bool success)
    {
        if (!success)
            return;

        SoundManager.PlaySound(SoundID.Purchase);

        PlayEffect(_manaProductTransform.GetChild(0), SingletonScriptableObject<EffectFactory>.Instance.FXBuyMana,
            SingletonScriptableObject<EffectFactory>.Instance.ManaTrail,
            () => { MainGame.MainPlayer.Mana += _manaItem.Value; });

        Destroy(_manaProductTransform.GetChild(1).GetChild(0).gameObject);

        Transform shopSoldOut =
            SingletonScriptableObject<PrefabFactory>.Instance.ShopInGameSoldOut.CreateLocal(_manaProductTransform.GetChild(1)).transform;
        shopSoldOut.GetComponentInChildren<Text>().text = SoldOutString;
    }

    private void OnWatchAds(bool success)
    {
        if (!success)
            return;

        // Only Gem and Coin rewards are paid; any other type pays nothing but still marks the item
        // sold out.
        switch (_adsRewardData.Type)
        {
            case BuyType.Gem:
                // The product icon's world position is passed along with the gem amount.
                Manager.AddGemPos(_adsRewardData.Gem, _adsProductTransform.GetChild(0).transform.position);
                if (StageDataManager.GetCurrentCheckpoint() != null)
                {
                    // Marking and saving the checkpoint makes later openings offer double coins
                    // instead of gems.
                    StageDataManager.GetCurrentCheckpoint().WatchAdsGem = true;
                    StageDataManager.SaveCheckpoint();
                }
                break;
            case BuyType.Coin:
                Manager.AddCoinPos(_adsRewardData.Coin, _adsProductTransform.GetChild(0).transform.position);
                break;
        }

        Destroy(_adsProductTransform.GetChild(1).GetChild(0).gameObject);

        Transform shopSoldOut =
            SingletonScriptableObject<PrefabFactory>.Instance.ShopInGameSoldOut.CreateLocal(_adsProductTransform.GetChild(1)).transform;
        shopSoldOut.GetComponentInChildren<Text>().text = SoldOutString;
    }

    private void OnClickClose()
    {
        // Close runs only after the interstitial calls back.
        AdsManager.ShowInterstitial(Close);
    }

    public override void Close()
    {
        // Blocks closing while a trail is moving, so the popup stays open until the stat gain in
        // that trail's completion is applied.
        if (_trailTween != null && _trailTween.IsPlaying())
            return;

        base.Close();
    }

    /// <summary>
    /// Empty override: tapping the popup background does nothing here.
    /// </summary>
    protected override void OnClickPopupBackground()
    {
    }

    public static PopupBehaviour Create(Transform parent)
    {
        // A null parent makes PopupHelper use the main canvas.
        PopupBehaviour shopInGamePopup =
            PopupHelper.Open<PopupBehaviour>(SingletonScriptableObject<PrefabFactory>.Instance.ShopInGamePopup, parent);
        return shopInGamePopup;
    }
    
    private void PlayEffect(Transform target, GameObject fx, GameObject trail, Callback onComplete)
    {
        // Spawned as a child of the popup at the product's position.
        Transform fxBuy = fx.Create(transform, false).transform;
        fxBuy.position = target.position;
        
        Transform trailTransform = trail.Create(transform, false).transform;
        Vector3 playerPos = _playerInfoPoint.position;
        trailTransform.position = target.position;

        // Waits 0.2s, then moves 0.9s on unscaled time, so it lands about 1.1s after purchase even
        // while paused.
        _trailTween = trailTransform.DOMove(playerPos, TrailDuration)
            .SetUpdate(true)
            .OnComplete(() =>
            {
                // Bumps the player info to 1.05 and back over 0.3s in total.
                _playerInfoTransform.DOScale(1.05f, 0.15f).SetLoops(2, LoopType.Yoyo).SetUpdate(true);
                Destroy(trailTransform.gameObject);
                onComplete();
            }).SetDelay(0.2f);
    }
}
