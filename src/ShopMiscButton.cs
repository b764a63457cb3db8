/*
 * Shows a shop entry made of an icon, a spawned buy button and a tooltip button. The buy button
 * reports each purchase result to OnBuy, which forwards successes to the owner's callback unless
 * the item is locked. Non-consumable entries then swap the buy button for a purchased marker.
 * Init, directly or through a wrapper, must run before LockItem or UnlockItem, which both use
 * _buyButton.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShopMiscButton : ShopBaseButton
{
    [SerializeField]
    Image _icon;

    /// <summary>
    /// Only non-consumable entries get the purchased marker; InitNonConsumable clears this flag.
    /// </summary>
    bool _consumable = true;

    Callback<bool> _buyCallback;
    Callback<Transform> _tooltipCallback;

    GameObject _buyButton;
    /// <summary>
    /// Non-null exactly while the item is locked; OnBuy and OnSelect check it.
    /// </summary>
    GameObject _lockObj;
    Transform _tooltipIcon;

    private static readonly string StrPurchased = "Purchased";
    /// <summary>
    /// Wires this entry's own Button to OnSelect and spawns the tooltip button, keeping its first
    /// child as the anchor handed to the tooltip callback.
    /// </summary>
    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnSelect);
        _tooltipIcon = ExtensionMethods.CreateLocal(SingletonScriptableObject<PrefabFactory>.Instance.ShopTooltipButton, transform).transform.GetChild(0);
        _tooltipIcon.GetComponentInParent<Button>().onClick.AddListener(OnSelectTooltip);
    }
    /// <summary>
    /// Each call spawns another buy button as a child.
    /// </summary>
    public void Init(BuyData buyData, Callback<bool> buyCallback, Callback<Transform> tooltipCallback, Sprite icon,bool consumable = true)
    {
        _icon.sprite = icon;
        _buyCallback = buyCallback;
        _consumable = consumable;
        _tooltipCallback = tooltipCallback;
        _buyButton = ExtensionMethods.CreateLocal(SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyButton, transform);
        _buyButton.GetComponent<ShopBuyButton>().Init(buyData, OnBuy);
    }
    public void InitConsumable(BuyData buyData, Callback<bool> buyCallback, Callback<Transform> tooltipCallback, Sprite icon,int value)
    {
        Init(buyData, buyCallback,tooltipCallback, icon);
        // The value label is parented to the icon and formatted with ToPriceString.
        ExtensionMethods.CreateLocal(SingletonScriptableObject<PrefabFactory>.Instance.ShopValueText, _icon.transform).GetComponent<Text>().text = value.ToPriceString();
    }
    public void InitNonConsumable(BuyData buyData, Callback<bool> buyCallback, Callback<Transform> tooltipCallback, Sprite icon, bool startValue)
    {
        Init(buyData, buyCallback, tooltipCallback,icon,false);
        // Replays the owned state: true shows the purchased marker and also runs the buy callback
        // with true, while false does nothing.
        OnBuy(startValue);
    }

    /// <summary>
    /// Repeat calls do nothing while a lock exists; the icon switches to the disabled material.
    /// </summary>
    public void LockItem()
    {
        if(_lockObj == null)
        {
            _buyButton.gameObject.SetActive(false);
            _lockObj = ExtensionMethods.CreateLocal(SingletonScriptableObject<PrefabFactory>.Instance.ShopLockObj, transform);
            _icon.material = SingletonScriptableObject<MaterialFactory>.Instance.UIDisabled;
        }
    }

    public void UnlockItem()
    {
        if (_lockObj != null)
        {
            _buyButton.gameObject.SetActive(true);
            // Null restores the Image's default material.
            _icon.material = null;
            Destroy(_lockObj);
        }
    }
    void OnBuy(bool success)
    {
        // Results are dropped while locked, and failures never reach the callback.
        if (_lockObj != null)
            return;

        if (success)
        {
            SetPurchasedUI();
            _buyCallback.SafeInvoke(success);
        }
    }

    public void SetPurchasedUI()
    {
        if (!_consumable && _buyButton != null)
        {
            Destroy(_buyButton);
            ExtensionMethods.CreateLocal(SingletonScriptableObject<PrefabFactory>.Instance.ShopActionFinishedButton, transform)
                .GetComponentInChildren<Text>().text = StrPurchased;
        }
    }
    /// <summary>
    /// Clicks only matter on a locked item, where they shake the lock.
    /// </summary>
    void OnSelect()
    {
        if(_lockObj != null)
            _lockObj.GetComponent<ButtonShake>().ManualShake();
    }
    void OnSelectTooltip()
    {
        _tooltipCallback.SafeInvoke(_tooltipIcon);
    }
}
