/*
 * Runs the shop screen as a scene singleton. It wires the three tab components found on the same
 * object, the tab buttons, the close button and the IAP messages, and exposes the inspector,
 * character selector, preview manager and tabs through static properties that read the current
 * instance. Awake caches the tab components before Start calls their Init methods. InitSelect runs
 * before InitTabs, so its tab-switch handler already clears the item focus when the first tab is
 * shown. Horizontal drags on the tab scroll views are passed to the stage's page snap, and item
 * focus is cleared on tab switches, pointer downs, clicks, close and purchase start.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class ShopManager : SimpleSingleton<ShopManager>, IPointerClickHandler
{
    // -----------------------------------
    #region Serialize Variables

    [SerializeField]
    [Header("Tabs")]
    private Button _btnCostumeTab = null;
    [SerializeField]
    private Button _btnSkillTab = null;
    [SerializeField]
    private Button _btnMiscTab = null;

    [Header("UI References")]
    [SerializeField]
    private Button _btnClose = null;
    [SerializeField]
    private Transform[] _scrollRoots = null;

    [SerializeField]
    private PreviewManager _previewManager = null;

    [SerializeField]
    private ShopInspector _inspector = null;
    /// <summary>
    /// Static accessors like this one read through the singleton instance, so they only work while
    /// a ShopManager exists.
    /// </summary>
    public static ShopInspector Inspector
    {
        get
        {
            return SimpleSingleton<ShopManager>.Instance._inspector;
        }
    }

    [SerializeField]
    private ShopSelectCharacter _selectCharacter = null;
    public static ShopSelectCharacter SelectCharacter
    {
        get
        {
            return SimpleSingleton<ShopManager>.Instance._selectCharacter;
        }
    }

    public static PreviewManager PreviewManager
    {
        get
        {
            return SimpleSingleton<ShopManager>.Instance._previewManager;
        }
    }

    private ShopCostume _shopCostume;
    public static ShopCostume ShopCostume
    {
        get
        {
            return SimpleSingleton<ShopManager>.Instance._shopCostume;
        }
    }

    private ShopSkill _shopSkill;
    public static ShopSkill ShopSkill
    {
        get
        {
            return SimpleSingleton<ShopManager>.Instance._shopSkill;
        }
    }

    private ShopMisc _shopMisc;
    public static ShopMisc ShopMisc
    {
        get
        {
            return SimpleSingleton<ShopManager>.Instance._shopMisc;
        }
    }

    #endregion Serialize Variables
    // -----------------------------------
    #region Monobehaviour

    protected override void Awake()
    {
        base.Awake();
        // The tab components are looked up on this same GameObject, and GetComponent leaves a
        // field null if its component is missing.
        _shopCostume = GetComponent<ShopCostume>();
        _shopSkill = GetComponent<ShopSkill>();
        _shopMisc = GetComponent<ShopMisc>();

        _inspector.Init();
        // Character switches from the selector are forwarded straight to the notification manager.
        _selectCharacter.OnSwitchCharacter += ShopNotificationManager.UpdateCharacter;
        // Coin and gem changes share one handler that ignores the new amount and recomputes the
        // normal notifications; OnDestroy removes both listeners.
        Messenger.AddListener<int>(EventID.CoinChanged, OnCurrencyChanged, false);
        Messenger.AddListener<int>(EventID.GemChanged, OnCurrencyChanged, false);
    }

    void Start()
    {
        InitIAP();
        InitScroll();
        InitSelect();
        InitTabs();

        _btnClose.onClick.AddListener(OnClickClose);
    }

    void OnCurrencyChanged(int unused)
    {
        ShopNotificationManager.UpdateNotificationNormal();
    }

    private void OnFocusShop()
    {
        GetShopTab(_currentTab).Focus();
    }

    public void FocusAndBuyCostume(CostumeType type)
    {
        StageSelection.Instance.GoToShop();
        // SwitchTab runs even if Costume is already open, hiding and re-showing the same tab; the
        // costume is then focused and bought after 0.5 seconds through a delayed call on this
        // object.
        SwitchTab(Tab.Costume);
        gameObject.DelayCall(0.5f, () =>
        {
            _shopCostume.FocusAndBuyCostume(ShopCostume.Type.Combo, type);
        });
    }

    public void FocusMisc(ShopMisc.Group group, int index = 0)
    {
        StageSelection.Instance.GoToShop();
        // This path switches only when needed and waits just until the end of the current frame
        // before focusing the group; index defaults to 0.
        if (_currentTab != Tab.Misc)
        {
            SwitchTab(Tab.Misc);
        }
        StartCoroutine(IEDelayOneFrame(() =>
        {
            _shopMisc.FocusGroup(group, index);
        }));
    }

    IEnumerator IEDelayOneFrame(Callback callback)
    {
        // WaitForEndOfFrame resumes after the current frame has rendered, not a whole frame later.
        yield return new WaitForEndOfFrame();
        callback.SafeInvoke();
    }

    private void OnClickClose()
    {
        UnfocusItem();
        StageSelection.Instance.LeaveShop();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        OnDestroyIAP();
        Messenger.RemoveListener<int>(EventID.CoinChanged, OnCurrencyChanged, false);
        Messenger.RemoveListener<int>(EventID.GemChanged, OnCurrencyChanged, false);
    }
    #endregion Monobehaviour
    // -----------------------------------
    #region IAP

    static readonly float IAPTimeOut = 20f;
    /// <summary>
    /// Guards OnIAPFinish so whichever of purchased, failed or timeout comes first ends the
    /// purchase, and any later one is ignored.
    /// </summary>
    bool _iapFinished;
    Tween _iapCountDownTween;

    void InitIAP()
    {
        Messenger.AddListener(EventID.IAPStart, OnIAPStart);
        Messenger.AddListener<string>(EventID.IAPPurchased, OnIAPFinish);
        Messenger.AddListener<string>(EventID.IAPPurchaseFailed, OnIAPFinish);
    }

    void OnIAPStart()
    {
        // Stage UI stays disabled until OnIAPFinish runs; the timeout tween guarantees that within
        // 20 seconds.
        StageSelection.Instance.EnableUI(false);

        _iapFinished = false;
        _iapCountDownTween = gameObject.DelayCall(IAPTimeOut, () => { OnIAPFinish(string.Empty); });
        UnfocusItem();
    }

    void OnIAPFinish(string unused = "")
    {
        if (_iapFinished)
        {
            return;
        }
        _iapFinished = true;

        _iapCountDownTween.SafeKill();
        Messenger.Broadcast(EventID.IAPFinish);
        StageSelection.Instance.EnableUI(true);
    }

    void OnDestroyIAP()
    {
        _iapCountDownTween.SafeKill();

        Messenger.RemoveListener(EventID.IAPStart, OnIAPStart);
        Messenger.RemoveListener<string>(EventID.IAPPurchased, OnIAPFinish);
        Messenger.RemoveListener<string>(EventID.IAPPurchaseFailed, OnIAPFinish);
    }
    #endregion IAP
    // -----------------------------------
    #region Tabs

    public enum Tab
    {
        Costume,
        Skill,
        Misc
    }

    Tab _currentTab = Tab.Skill;
    public Tab CurrentTab
    {
        get
        {
            return _currentTab;
        }
    }

    public event Callback<Tab> OnSwitchTab;
    void InitTabs()
    {
        _shopCostume.Init();
        _shopSkill.Init();
        _shopMisc.Init();
        // Init deactivates every tab root; SwitchTab(Skill) then unfocuses and refocuses Skill, so
        // only its root ends up active and all three buttons get their tint and scale.
        _currentTab = Tab.Skill;

        _btnCostumeTab.onClick.AddListener(() => OnClickSwitchTab(Tab.Costume));
        _btnSkillTab.onClick.AddListener(() => OnClickSwitchTab(Tab.Skill));
        _btnMiscTab.onClick.AddListener(() => OnClickSwitchTab(Tab.Misc));
        SwitchTab(_currentTab);
        ScrollTo(0);
    }

    void OnClickSwitchTab(Tab tab)
    {
        // Clicking the tab already open is ignored, so it neither clears item focus nor resets the
        // scroll velocity.
        if (_currentTab == tab)
        {
            return;
        }
        SwitchTab(tab);
    }

    static readonly Color HideTabColor = new Color(0.7f, 0.7f, 0.7f, 1f);
    static readonly Vector3 FocusTabScale = new Vector3(1.05f, 1.05f, 1f);
    static readonly Vector3 HideTabScale = new Vector3(0.95f, 0.95f, 1f);
    /// <summary>
    /// The old tab is hidden before _currentTab changes, then the new one is shown and listeners,
    /// including InitSelect's unfocus handler, are told.
    /// </summary>
    public void SwitchTab(Tab tab)
    {
        GetShopTab(_currentTab).Unfocus();

        _currentTab = tab;
        GetShopTab(_currentTab).Focus();
        OnSwitchTab.SafeInvoke(tab);

        UpdateTabUI(_btnCostumeTab.transform, tab != Tab.Costume);
        UpdateTabUI(_btnSkillTab.transform, tab != Tab.Skill);
        UpdateTabUI(_btnMiscTab.transform, tab != Tab.Misc);
    }

    void UpdateTabUI(Transform tab, bool isHide)
    {
        Color tabColor = isHide ? HideTabColor : Color.white;
        Vector3 tabScale = isHide ? HideTabScale : FocusTabScale;
        // Every Image under the button is tinted except those carrying a ShopNotifyIcon, so the
        // badge keeps its own colour. An inactive tab becomes 0.7 gray at 0.95 scale, the active
        // one white at 1.05.
        tab.TraverseComponentsInChildren<Image>((img) =>
        {
            if (img.GetComponent<ShopNotifyIcon>() == null)
            {
                img.color = tabColor;
            }

        });
        tab.localScale = tabScale;
    }

    ShopTab GetShopTab(Tab tab)
    {
        switch (tab)
        {
            case Tab.Costume:
                return _shopCostume;
            case Tab.Misc:
                return _shopMisc;
            case Tab.Skill:
                return _shopSkill;
            // Reached only for a value outside the three enum members; the caller then receives
            // null.
            default:
                Debug.LogErrorFormat($"Undefined {typeof(Tab).ToString()}: {tab}");
                return null;
        }
    }
    #endregion Tabs
    // -----------------------------------
    #region Scroll System

    void InitScroll()
    {
        // One PassDragUI is added at runtime and receives the begin, drag and end events of every
        // scroll root, then raises the X events handled below.
        PassDragUI passDragUI = gameObject.AddComponent<PassDragUI>();
        for (int i = 0; i < _scrollRoots.Length; i++)
        {
            ScrollRectMultiTouchFix scrollRect = _scrollRoots[i].GetComponent<ScrollRectMultiTouchFix>();
            scrollRect.OnBeginDragCallback += passDragUI.OnBeginDrag;
            scrollRect.OnDragCallback += passDragUI.OnDrag;
            scrollRect.OnEndDragCallback += passDragUI.OnEndDrag;
        }
        passDragUI.OnPassDragBeginX += OnPassDragBeginX;
        passDragUI.OnPassDragX += OnPassDragX;
        passDragUI.OnPassDragEndX += OnPassDragEndX;

        StageSelection.Instance.HorizontalScrollSnap.OnScrollFinishCallback += OnScrollFinish;
    }

    private void OnPassDragBeginX(PointerEventData eventData)
    {
        UnfocusItem();
        // While the page snap is dragged, vertical scrolling on the current tab is switched off so
        // the list does not move with the same gesture.
        GetShopTab(_currentTab).ScrollRect.vertical = false;
        StageSelection.Instance.HorizontalScrollSnap.OnBeginDrag(eventData);
    }

    private void OnPassDragX(PointerEventData eventData)
    {
        StageSelection.Instance.HorizontalScrollSnap.OnDrag(eventData);
    }

    private void OnPassDragEndX(PointerEventData eventData)
    {
        // Vertical scrolling is restored for Costume and Misc only; the Skill tab's ScrollRect
        // stays non-vertical after a horizontal drag.
        if (_currentTab != Tab.Skill)
        {
            GetShopTab(_currentTab).ScrollRect.vertical = true;
        }
        StageSelection.Instance.HorizontalScrollSnap.OnEndDrag(eventData);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        UnfocusItem();
    }

    private void OnScrollFinish(int page)
    {
        // Landing on page 0 refocuses the current tab, reactivating its root and zeroing its
        // scroll velocity.
        if (page == 0)
        {
            OnFocusShop();
        }
    }
    #endregion Scroll System
    // -----------------------------------
    #region Select
    public event Callback<bool> OnFocusItem;

    void InitSelect()
    {
        // Any pointer down on the stage page snap clears the current item focus.
        StageSelection.Instance.HorizontalScrollSnap.OnPointerDownCallback += UnfocusItem;
        OnSwitchTab += (tab) =>
        {
            UnfocusItem();
        };

    }

    public void FocusItem(Transform target, Transform floatTransform = null)
    {
        // OnFocusItem listeners receive true here and false from UnfocusItem, which also hides the
        // cursor and the tooltip.
        ShopCursorObj.FocusTo(target, floatTransform);
        OnFocusItem.SafeInvoke(true);
    }

    public void UnfocusItem()
    {
        ShopCursorObj.Unfocus();
        TooltipPanel.HideTooltip();
        OnFocusItem.SafeInvoke(false);
    }

    public void ScrollTo(float localPositionY, Callback onFinish = null)
    {
    }

    public float GetScrollY()
    {
        return 0f;
    }
    #endregion Select
}
