/*
 * Drives a purchase button for one BuyData, whose type (coin, gem, IAP, video or free) chooses the
 * icon, price text, event subscriptions and purchase path. Init must run first. It clears the
 * previous data's subscriptions, adds new ones, and wires the click to Buy only when a callback is
 * given. Buy spends currency, starts a store purchase or shows a rewarded video, then reports
 * through the callback. When currency is short, SolveAffordable opens a popup, and Buy retries if
 * the shortfall was covered. Store events arriving through Messenger add and remove a loading
 * overlay and deliver results for the matching product ID.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopBuyButton : MonoBehaviour
{
    private static readonly string WatchAdsString = "Watch";

    [SerializeField, Header("UI Reference")] private Image _icon;
    [SerializeField] private Text _text;

    /// <summary>
    /// Price text color while the balance is below the price; the text is white otherwise.
    /// </summary>
    private static readonly Color CantBuyColor = new Color32(254, 79, 1, 255);
    /// <summary>
    /// Optional overlay prefab that OnIAPStart uses instead of the default shop loading object.
    /// </summary>
    private GameObject _pendingIAPObj;
    private BuyData _buyData;
    private Callback<bool> _buyCallback;
    /// <summary>
    /// Overlay instance created on IAPStart and destroyed on IAPFinish.
    /// </summary>
    private GameObject _loadingObj;

    public Callback<bool> BuyCallback
    {
        set { _buyCallback = value; }
    }

    public BuyData BuyData
    {
        get { return _buyData; }
    }

    public Text Text
    {
        get { return _text; }
    }

    public Image Icon
    {
        get { return _icon; }
    }

    public void Init(BuyData buyData, Callback<bool> buyCallback = null)
    {
        // Removes the listeners added for the previous BuyData so a re-Init of another type leaves
        // no stale handlers; on first Init _buyData is null and this does nothing.
        OnDestroy();
        _buyData = buyData;
        _buyCallback = buyCallback;
        switch (_buyData.Type)
        {
            case BuyType.Coin:
                _icon.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconCoinPrice;
                _text.text = _buyData.Coin.ToPriceString();
                Messenger.AddListener<int>(EventID.CoinChanged, OnCoinChanged, false);
                // Colors the text for the current balance right away instead of waiting for the
                // next CoinChanged event.
                OnCoinChanged(GamePrefs.Coin);
                break;
            case BuyType.IAP:
                // IAP prices come from the store as text, so the icon's container is hidden;
                // IAPInitialized refreshes the text once the store is ready.
                _icon.transform.parent.gameObject.SetActive(false);
                _text.text = Manager.GetPriceString(buyData.ProductID);
                Messenger.AddListener(EventID.IAPInitialized, OnIAPInitialized, false);
                Messenger.AddListener(EventID.IAPStart, OnIAPStart, false);
                Messenger.AddListener(EventID.IAPFinish, OnIAPFinish, false);
                Messenger.AddListener<string>(EventID.IAPPurchased, OnIAPSuccess, false);
                Messenger.AddListener<string>(EventID.IAPPurchaseFailed, OnIAPFail, false);
                break;
            case BuyType.Gem:
                _icon.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconGem;
                _text.text = _buyData.Gem.ToPriceString();
                Messenger.AddListener<int>(EventID.GemChanged, OnGemChanged, false);
                OnGemChanged(GamePrefs.Gem);
                break;
            case BuyType.Video:
                _icon.sprite = SingletonScriptableObject<SpriteFactory>.Instance.IconWatchAds;
                // Video buttons subscribe to nothing, so OnDestroy has nothing to remove for them.
                _text.text = WatchAdsString;
                break;
        }

        // With no callback the button keeps its existing onClick listeners; with one, they are
        // replaced by Buy.
        if (_buyCallback != null)
        {
            GetComponent<Button>().onClick.RemoveAllListeners();
            GetComponent<Button>().onClick.AddListener(Buy);
        }
    }

    public void Buy()
    {
        switch (_buyData.Type)
        {
            case BuyType.IAP:
                // Offline returns after the message without invoking the callback.
                if (!Helper.IsOnline())
                {
                    MessagePopup.CreateMessage("No internet connection!");
                    return;
                }
                Manager.BuyProduct(_buyData.ProductID);
                // The outcome arrives later through IAPPurchased or IAPPurchaseFailed; this
                // broadcast also runs OnIAPStart on each button subscribed to it.
                Messenger.Broadcast(EventID.IAPStart);
                break;
            case BuyType.Gem:
                // If the balance covers the price, it is deducted and success is reported.
                // Otherwise SolveAffordable runs and Buy repeats on success, re-checking the
                // balance: for a price of 50 and a balance of 30, a popup opens, and if the
                // balance reaches 60 the retry deducts 50.
                if (GamePrefs.Gem >= _buyData.Gem)
                {
                    Manager.AddGemDirect(-_buyData.Gem);
                    _buyCallback.SafeInvoke(true);
                }
                else
                {
                    SolveAffordable(success =>
                    {
                        if (success)
                            Buy();
                        else
                            _buyCallback.SafeInvoke(false);
                    });
                }

                break;
            case BuyType.Coin:
                if (GamePrefs.Coin >= _buyData.Coin)
                {
                    Manager.AddCoinDirect(-_buyData.Coin);
                    _buyCallback.SafeInvoke(true);
                }
                else
                {
                    SolveAffordable(success =>
                    {
                        if (success)
                            Buy();
                        else
                            _buyCallback.SafeInvoke(false);
                    });
                }

                break;
            case BuyType.Free:
                // Free reports success without spending anything.
                _buyCallback.SafeInvoke(true);
                break;
            case BuyType.Video:
                AdsManager.ShowRewardedVideo(result =>
                {
                    // Any result other than Rewarded, such as a skipped or failed ad, reports
                    // failure.
                    if (result == VideoAdsResult.Rewarded)
                    {
                        _buyCallback.SafeInvoke(true);
                    }
                    else
                    {
                        _buyCallback.SafeInvoke(false);
                    }
                }, true);
                break;
        }
    }

    public void SetIAPPendingObj(GameObject obj)
    {
        _pendingIAPObj = obj;
    }

    public bool IsAffordable()
    {
        return _buyData.CanBuy;
    }

    public void SolveAffordable(Callback<bool> onFinish)
    {
        // Already affordable finishes at once with true and opens no popup.
        if (_buyData.CanBuy)
        {
            onFinish.SafeInvoke(true);
            return;
        }

        switch (_buyData.Type)
        {
            case BuyType.Coin:
                {
                    // Shortfall, e.g. price 500 and balance 200 gives 300. If gems times
                    // CoinsPerGem cover 300, a popup offers to convert gems; its callback reports
                    // CanBuy after it closes.
                    int coinNeeded = _buyData.Coin - GamePrefs.Coin;
                    var callback = new Callback(() =>
                    {
                        onFinish.SafeInvoke(_buyData.CanBuy);
                    });

                    if (GamePrefs.Gem * Configs.CoinsPerGem >= coinNeeded)
                    {
                        MessagePopup.CreateBuyMissingCoin(coinNeeded, GameManager.MainCanvas.transform, callback);
                    }
                    else if (SimpleSingleton<ShopManager>.Instance != null)
                    {
                        Manager.ShowBuyCoinPopup(coinNeeded);
                        onFinish.SafeInvoke(false);
                    }
                    else
                    {
                        // Outside the shop, the IAP popup opens relative to the nearest popup
                        // ancestor and reports CanBuy when done.
                        Manager.ShowIAPPopup(GetParentPopup(transform), BuyType.Coin, callback);
                    }
                    break;
                }

            case BuyType.Gem:
                {
                    int gemNeeded = _buyData.Gem - GamePrefs.Gem;
                    var callback = new Callback(() =>
                    {
                        onFinish.SafeInvoke(_buyData.CanBuy);
                    });
                    // Gems cannot be converted from anything else, so only the shop popup or the
                    // IAP popup are offered.
                    if (SimpleSingleton<ShopManager>.Instance != null)
                    {
                        Manager.ShowBuyGemPopup(gemNeeded);
                        onFinish.SafeInvoke(false);
                    }
                    else
                    {
                        Manager.ShowIAPPopup(GetParentPopup(transform), BuyType.Gem, callback);
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Walks up the parents and returns the first one that has a PopupBehaviour; with none, it
    /// returns the hierarchy root. The parameter hides the component's own transform.
    /// </summary>
    private Transform GetParentPopup(Transform transform)
    {
        if (transform.parent == null) return transform;

        if (transform.parent.GetComponent<PopupBehaviour>() != null)
        {
            return transform.parent;
        }

        return GetParentPopup(transform.parent);
    }

    private void OnIAPStart()
    {
        if (_pendingIAPObj != null)
        {
            // A custom overlay is created under the button's parent as is; the default overlay is
            // also sized to the parent's rect and centred together with its first child.
            _loadingObj = _pendingIAPObj.CreateLocal(transform.parent);
        }
        else
        {
            _loadingObj = SingletonScriptableObject<PrefabFactory>.Instance.ShopLoadingObj.CreateLocal(transform.parent);
            _loadingObj.GetComponent<RectTransform>().sizeDelta = transform.parent.GetComponent<RectTransform>().sizeDelta;
            _loadingObj.transform.localPosition = Vector3.zero;
            _loadingObj.transform.GetChild(0).localPosition = Vector3.zero;
        }
    }

    private void OnIAPFinish()
    {
        if (_loadingObj != null)
        {
            Destroy(_loadingObj);
        }
    }

    private void OnIAPInitialized()
    {
        _text.text = Manager.GetPriceString(_buyData.ProductID);
    }

    private void OnIAPSuccess(string productID)
    {
        // Every subscribed IAP button receives this broadcast, so only the one whose product ID
        // matches reports the result.
        if (productID == _buyData.ProductID)
        {
            _buyCallback.SafeInvoke(true);
        }
    }

    private void OnIAPFail(string productID)
    {
        if (productID == _buyData.ProductID)
        {
            _buyCallback.SafeInvoke(false);
        }
    }

    private void OnCoinChanged(int coin)
    {
        // The event value is ignored; the check reads the balance from GamePrefs directly.
        if (_buyData.Coin <= GamePrefs.Coin)
        {
            _text.color = Color.white;
        }
        else
        {
            _text.color = CantBuyColor;
        }
    }

    private void OnGemChanged(int gem)
    {
        if (_buyData.Gem <= GamePrefs.Gem)
        {
            _text.color = Color.white;
        }
        else
        {
            _text.color = CantBuyColor;
        }
    }

    private void OnDestroy()
    {
        // Null means Init never ran. Only the listeners Init added for the current type are
        // removed.
        if (_buyData == null) return;
        switch (_buyData.Type)
        {
            case BuyType.Coin:
                Messenger.RemoveListener<int>(EventID.CoinChanged, OnCoinChanged);
                break;
            case BuyType.Gem:
                Messenger.RemoveListener<int>(EventID.GemChanged, OnGemChanged);
                break;
            case BuyType.IAP:
                Messenger.RemoveListener<string>(EventID.IAPPurchased, OnIAPSuccess);
                Messenger.RemoveListener<string>(EventID.IAPPurchaseFailed, OnIAPFail);
                Messenger.RemoveListener(EventID.IAPInitialized, OnIAPInitialized);
                Messenger.RemoveListener(EventID.IAPStart, OnIAPStart);
                Messenger.RemoveListener(EventID.IAPFinish, OnIAPFinish);
                break;
        }
    }
}
