/*
 * Builds message, confirm, restore-list and buy-missing-coin popups from one prefab. Each Init
 * method puts a viewer prefab at the top of the content area, creates a controller holding the
 * caller's callback, and adds buttons under the viewer's button root. Every button, background
 * click and back key goes through TriggerButton. TriggerButton ignores input until the show
 * transition has finished, passes the button type to the controller, disables all buttons and
 * closes. The static Create methods open the prefab under the main canvas or a given parent and
 * call one Init method.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MessagePopup : PopupBehaviour
{
    [SerializeField, Header("UI Reference")] private Transform _contentTransform;

    /// <summary>
    /// Set by whichever Init method ran, and handed the button type of every trigger.
    /// </summary>
    private BasePopupController _controller;
    private List<Button> _buttons = new List<Button>();
    /// <summary>
    /// When false, neither background clicks nor the back key close the popup, so only the buttons
    /// can close it.
    /// </summary>
    private bool _enableBGClick = true;

    public void InitMessage(string message, Callback onClose)
    {
        ViewerText viewer = this.AddUIContent<ViewerText>(SingletonScriptableObject<PrefabFactory>.Instance.ViewerText);
        viewer.Construct(message);

        MessagePopupController controller = new MessagePopupController();
        controller.Callback = onClose;

        this._controller = controller;

        this.AddButton(SingletonScriptableObject<PrefabFactory>.Instance.ButtonYes, BasePopupController.ButtonType.Yes, viewer.ButtonRoot);
    }

    public void InitRestore(List<string> productIDs, Callback onClose)
    {
        ViewerRestore viewer = this.AddUIContent<ViewerRestore>(SingletonScriptableObject<PrefabFactory>.Instance.ViewerRestore);
        viewer.Construct(productIDs);

        MessagePopupController controller = new MessagePopupController();
        controller.Callback = onClose;

        this._controller = controller;

        this.AddButton(SingletonScriptableObject<PrefabFactory>.Instance.ButtonYes, BasePopupController.ButtonType.Yes, viewer.ButtonRoot);
    }

    public void InitMessageWithTitle(string title, string message, string buttonText, Callback onClose, bool enableBGClick = true)
    {
        this._enableBGClick = enableBGClick;

        ViewerTitle viewer = this.AddUIContent<ViewerTitle>(SingletonScriptableObject<PrefabFactory>.Instance.ViewerTitle);
        viewer.Construct(title, message);

        MessagePopupController controller = new MessagePopupController();
        controller.Callback = onClose;

        this._controller = controller;

        // The custom label goes on the first Text found under the new button.
        this.AddButton(SingletonScriptableObject<PrefabFactory>.Instance.ButtonYesText, BasePopupController.ButtonType.Yes, viewer.ButtonRoot)
            .GetComponentInChildren<Text>().text = buttonText;
    }

    public void InitConfirm(string message, Callback<bool> onSelect, bool isPriorityOK = true)
    {
        ViewerText viewer = this.AddUIContent<ViewerText>(SingletonScriptableObject<PrefabFactory>.Instance.ViewerText);
        viewer.Construct(message);

        this.BuildConfirmUI(onSelect, isPriorityOK, viewer.ButtonRoot);
    }

    public void InitConfirmIconText(string title, string content, Sprite icon, Callback<bool> onSelect, bool isPriorityOK = true)
    {
        ViewerTextIcon viewer = this.AddUIContent<ViewerTextIcon>(SingletonScriptableObject<PrefabFactory>.Instance.ViewerTextIcon);
        viewer.Construct(title, content, icon);

        this.BuildConfirmUI(onSelect, isPriorityOK, viewer.ButtonRoot);
    }

    public void InitBuyMissingCoin(int missingCoin)
    {
        ViewerText viewer = this.AddUIContent<ViewerText>(SingletonScriptableObject<PrefabFactory>.Instance.ViewerBuyMissingCoin);
        viewer.Construct(missingCoin.ToString());

        MessagePopupController controller = new MessagePopupController();
        // No caller callback here; the purchase result is handled in the button's own callback
        // below.
        controller.Callback = null;

        this._controller = controller;

        // Registered as a Close button, it asks for the missing coins in gems rounded up: 250
        // coins at 100 coins per gem costs 3 gems.
        this.AddButton(SingletonScriptableObject<PrefabFactory>.Instance.ShopBuyButton, BasePopupController.ButtonType.Close, viewer.ButtonRoot)
            .GetComponent<ShopBuyButton>().Init(new BuyData(BuyType.Gem, Mathf.CeilToInt((float)missingCoin / Configs.CoinsPerGem)), (success) =>
            {
                // On success the missing coins are added directly; the popup then closes through
                // TriggerButton whatever the result.
                if(success)
                    Manager.AddCoinDirect(missingCoin);

                this.TriggerButton(BasePopupController.ButtonType.Close);
            });
    }

    private void BuildConfirmUI(Callback<bool> onSelect, bool isPriorityOK = true, Transform buttonParent = null)
    {
        ConfirmPopupController controller = new ConfirmPopupController();
        controller.Callback = onSelect;

        this._controller = controller;

        this.AddButton(SingletonScriptableObject<PrefabFactory>.Instance.ButtonNo, BasePopupController.ButtonType.No, buttonParent);
        // No is added first; Yes then takes index 1 to follow No, or index 0 to go before it, when
        // the button root started empty.
        this.AddButton(SingletonScriptableObject<PrefabFactory>.Instance.ButtonYes, BasePopupController.ButtonType.Yes, buttonParent)
            .transform.SetSiblingIndex(isPriorityOK ? 1 : 0);
    }

    private GameObject AddButton(GameObject prefab, BasePopupController.ButtonType buttonType, Transform parent = null)
    {
        GameObject btnObject = prefab.Create(parent, false);
        Button button = btnObject.GetComponent<Button>();

        // Kept in _buttons so DisableAllButton can lock every button after the first press.
        this._buttons.Add(button);
        button.onClick.AddListener(() => this.TriggerButton(buttonType));

        return btnObject;
    }

    private T AddUIContent<T>(GameObject prefab)
    {
        GameObject content = prefab.Create(this._contentTransform, false);
        // First sibling places the viewer ahead of anything already under the content transform.
        content.transform.SetAsFirstSibling();

        return content.GetComponent<T>();
    }

    private void TriggerButton(BasePopupController.ButtonType buttonType)
    {
        // interactable is set true by OnPopupShow and false again by Close, so presses during
        // either transition are dropped.
        if (!this._canvasGroup.interactable) // popup may not finish show animation
            return;

        if (this._controller != null)
            this._controller.OnButtonClick(buttonType);

        // Disabling before Close stops a second button from reaching the controller while the hide
        // transition plays.
        this.DisableAllButton();
        this.Close();
    }

    private void DisableAllButton()
    {
        for (int i = 0; i < this._buttons.Count; i++)
            this._buttons[i].interactable = false;
    }

    protected override void OnClickPopupBackground()
    {
        if (!this._enableBGClick)
            return;

        this.TriggerButton(BasePopupController.ButtonType.Close);
    }

    public override void OnUpdateKey()
    {
        if (KeyManager.BackPressed && this._enableBGClick)
            this.TriggerButton(BasePopupController.ButtonType.Close);
    }

    public static MessagePopup ConstructPopup(Transform parent = null)
    {
        // A null parent falls back to the main canvas.
        MessagePopup popup = PopupHelper.Open<MessagePopup>(SingletonScriptableObject<PrefabFactory>.Instance.MessagePopup, (parent == null) ? GameManager.MainCanvas.transform : parent);
        return popup;
    }

    public static MessagePopup CreateRestore(List<string> productIDs, Callback onClose = null)
    {
        MessagePopup popup = ConstructPopup();
        popup.InitRestore(productIDs, onClose);
        return popup;
    }

    public static MessagePopup CreateMessage(string message, Callback onClose = null)
    {
        MessagePopup popup = ConstructPopup();
        popup.InitMessage(message, onClose);
        return popup;
    }

    public static void CreateConfirm(string mainText, Callback<bool> onConfirm, bool isPriorityOK = true)
    {
        MessagePopup popup = ConstructPopup();
        popup.InitConfirm(mainText, onConfirm, isPriorityOK);
        
    }
    
    public static MessagePopup CreateMessageWithTitle(string title, string message, string buttonText, Callback onClose = null, bool enableBGClick = true)
    {
        MessagePopup popup = ConstructPopup();
        popup.InitMessageWithTitle(title, message, buttonText, onClose, enableBGClick);
        return popup;
    }

    public static void CreateConfirmTextIcon(string title, string content, Sprite icon, Callback<bool> onSelect, bool isPriorityOK = true)
    {
        MessagePopup popup = ConstructPopup();
        popup.InitConfirmIconText(title, content, icon, onSelect, isPriorityOK);
    }

    public static void CreateBuyMissingCoin(int missingCoin, Transform parent, Callback onClosed = null)
    {
        // If all the player's gems cannot cover the shortfall, e.g. 2 gems at 100 coins each
        // against 250 missing, the coin purchase popup opens instead of the gem exchange.
        if (GamePrefs.Gem * Configs.CoinsPerGem < missingCoin)
        {
            IAPInGamePopup.Create(parent, BuyType.Coin).OnClosed += () =>
            {
                onClosed.SafeInvoke();
            };
        }
        else
        {
            MessagePopup popup = MessagePopup.ConstructPopup(parent);
            popup.InitBuyMissingCoin(missingCoin);
            // Both branches forward the opened popup's OnClosed to onClosed.
            popup.OnClosed += () =>
            {
                onClosed.SafeInvoke();
            };
        }

    }
}
