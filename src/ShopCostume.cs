/*
 * Builds and runs the costume section of the shop: a title and a grid of costume buttons for each
 * of the hat, shirt and combo categories, plus a "coming soon" slot per grid. Init must run first
 * because it creates the buttons and the scroll reference that every later method uses. Buttons
 * call back into SelectCostume, BuyCostume and EquipCostume, which update the preview, the
 * inspector and the saved ownership and equip indices in GamePrefs, then refresh every button. The
 * three tab buttons scroll to their category title, and scrolling by hand highlights the matching
 * tab unless a tab-driven scroll is still running.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI.Extensions;

public class ShopCostume : ShopTab
{
    public enum Type
    {
        Hat,
        Shirt,
        Combo
    }

    private GameObject[] _titles;
    /// <summary>
    /// Indexed first by the Type value and then by combo id, not by on-screen order, so GetButton
    /// can find a button directly from a category and combo id.
    /// </summary>
    private ShopCostumeButton[][] _costumeButtons;
    private ShopBaseButton[] _comingSoonButtons;

    [SerializeField, Header("UI Reference")] private UnityEngine.UI.Button _btnHatTab;
    [SerializeField] private UnityEngine.UI.Button _btnShirtTab;
    [SerializeField] private UnityEngine.UI.Button _btnComboTab;

    /// <summary>
    /// Set while a tab-driven scroll is animating so OnScroll does not switch the highlighted tab
    /// partway through it.
    /// </summary>
    private bool _stopUpdateTabUI;
    private readonly Color OnColorIcon = new Color(0.30588236f, 0.1882353f, 0.08235294f, 1f);
    private readonly Color OffColorIcon = new Color(0.43529412f, 0.31764707f, 0.12941177f, 1f);
    /// <summary>
    /// Starts as Shirt so the first SwitchTab(Hat) from InitTab does not hit the same-tab early
    /// return in UpdateTabUI and paints all three tab buttons.
    /// </summary>
    private Type _currentTab = Type.Shirt;

    public override void Init()
    {
        _scrollRect = _root.GetComponent<ScrollRectMultiTouchFix>();
        InitShop();
        InitTab();
        base.Init();
    }

    protected override void SetEnabled(bool enabled)
    {
        // Show animations play only when an inactive root is being enabled, not when it is
        // disabled or already visible.
        if (!_root.activeInHierarchy && enabled)
        {
            for (int i = 0; i < _costumeButtons.Length; i++)
            {
                for (int j = 0; j < _costumeButtons[i].Length; j++)
                {
                    _costumeButtons[i][j].PlayShow();
                }

                _comingSoonButtons[i].PlayShow();
            }
        }

        base.SetEnabled(enabled);
        // The tab bar is the parent of the combo tab button, so it is shown and hidden together
        // with this tab.
        _btnComboTab.transform.parent.gameObject.SetActive(enabled);
    }

    private void InitShop()
    {
        int typeAmount = Enum.GetValues(typeof(Type)).Length;
        _titles = new GameObject[typeAmount];
        _costumeButtons = new ShopCostumeButton[typeAmount][];
        _comingSoonButtons = new ShopBaseButton[typeAmount];

        for (int i = 0; i < typeAmount; i++)
        {
            string title = string.Empty;
            // Titles and grids are added to _rootContent in enum order, so each title sits
            // directly above its category's grid.
            switch ((Type) i)
            {
                case Type.Hat:
                    title = "HATS";
                    break;
                case Type.Shirt:
                    title = "SHIRTS";
                    break;
                case Type.Combo:
                    title = "COMBOS";
                    break;
            }

            _titles[i] = ExtensionMethods.Create(PrefabFactory.Instance.ShopTitle, _rootContent.transform, false);
            _titles[i].GetComponentInChildren<UnityEngine.UI.Text>().text = title;

            Transform group = ExtensionMethods.Create(PrefabFactory.Instance.ShopGroupGrid, _rootContent.transform, false).transform;
            _costumeButtons[i] = new ShopCostumeButton[Configs.NumCostume];
            for (int j = 0; j < _costumeButtons[i].Length; j++)
            {
                // Buttons are created in CostumeOrder sequence, which sets their order in the
                // grid, but each one is stored at its combo id. For example, if CostumeOrder[0] is
                // 3, the first button in the grid is combo 3, stored in slot 3, with show delay 0.
                int index = (int) Configs.CostumeOrder[j];
                _costumeButtons[i][index] = ExtensionMethods.Create(PrefabFactory.Instance.ShopCostumeButton, group, false)
                    .GetComponent<ShopCostumeButton>();
                _costumeButtons[i][index].Construct(index, (Type) i);
                _costumeButtons[i][index].SetShowDelay(j);
            }

            _comingSoonButtons[i] = ExtensionMethods.Create(PrefabFactory.Instance.ShopComingSoonButton, @group, false)
                .GetComponent<ShopBaseButton>();
            // Its delay is one past the last costume's delay, so the coming-soon slot appears
            // after all the costumes.
            _comingSoonButtons[i].SetShowDelay(_costumeButtons[i].Length);
        }
    }

    public void SelectCostume(Type type, int comboID)
    {
        ShopManager.SelectCharacter.FocusCharacter(PlayerType.Alex);

        // The combo id goes into the hat slot, the shirt slot or both; the unused slot gets -1.
        switch (type)
        {
            case Type.Hat:
                ShopManager.Inspector.InspectCostumeHat(comboID);
                ShopManager.PreviewManager.PreviewCostume(comboID, -1);
                break;

            case Type.Shirt:
                ShopManager.Inspector.InspectCostumeShirt(comboID);
                ShopManager.PreviewManager.PreviewCostume(-1, comboID);
                break;

            case Type.Combo:
                ShopManager.Inspector.InspectCostumeCombo(comboID);
                ShopManager.PreviewManager.PreviewCostume(comboID, comboID);
                break;
        }
    }

    public void BuyCostume(Type type, int costumeIndex, Transform buttonTransform, UnityEngine.UI.Image icon,
        Callback onComplete)
    {
        // The button's y inside the content is its grid's y plus its own y; 180 is added as an
        // offset. A grid at -900 and a button at -150 scroll to -870.
        ScrollTo(buttonTransform.parent.localPosition.y + buttonTransform.localPosition.y + 180f);

        ShopUnlockCostumePopup.Create(icon.transform, icon.sprite).OnClosed += onComplete;

        // A combo purchase records the hat and the shirt that share the same index.
        switch (type)
        {
            case Type.Hat:
                GamePrefs.PurchaseHat(costumeIndex);
                break;
            case Type.Shirt:
                GamePrefs.PurchaseShirt(costumeIndex);
                break;
            case Type.Combo:
                GamePrefs.PurchaseHat(costumeIndex);
                GamePrefs.PurchaseShirt(costumeIndex);
                break;
        }

        EquipCostume(type, costumeIndex);
    }

    public void EquipCostume(Type type, int costumeIndex)
    {
        ShopManager.SelectCharacter.TintScaleCharacter();
        ShopManager.SelectCharacter.FocusCharacter(PlayerType.Alex);
        ShopManager.SelectCharacter.SelectCharacter(PlayerType.Alex);

        switch (type)
        {
            case Type.Hat:
                GamePrefs.PlayerHatIndex = costumeIndex;
                break;
            case Type.Shirt:
                GamePrefs.PlayerShirtIndex = costumeIndex;
                break;
            case Type.Combo:
                GamePrefs.PlayerHatIndex = costumeIndex;
                GamePrefs.PlayerShirtIndex = costumeIndex;
                break;
        }

        // The bonus is updated after the new indices are saved, and Refresh runs after that so
        // every button reads the new equip state before the equipped button is focused.
        PCInfo.UpdateBonus();
        ShopManager.PreviewManager.PreviewCostume(-1, -1);
        Refresh();
        ShopManager.Instance.FocusItem(GetButton(type, costumeIndex).transform, null);
        ShopManager.Inspector.InspectCostumeNone();
    }

    private ShopCostumeButton GetButton(Type type, int index)
    {
        return _costumeButtons[(int) type][index];
    }

    public void FocusAndBuyCostume(Type type, CostumeType costumeType, Callback onComplete = null)
    {
        // The 0.1 second delay gives the tab switch time to take effect before the purchase
        // starts. The CostumeType value is used directly as the combo id.
        ShopManager.Instance.SwitchTab(ShopManager.Tab.Costume);

        DOVirtual.DelayedCall(0.1f, () => { GetButton(type, (int) costumeType).PurchaseCostume(onComplete); });
    }

    private void Refresh()
    {
        for (int i = 0; i < _costumeButtons.Length; i++)
        {
            for (int j = 0; j < _costumeButtons[i].Length; j++)
            {
                _costumeButtons[i][j].Refresh();
            }
        }
    }

    private void InitTab()
    {
        _btnHatTab.onClick.AddListener(() => { SwitchTab(Type.Hat); });
        _btnShirtTab.onClick.AddListener(() => { SwitchTab(Type.Shirt); });
        _btnComboTab.onClick.AddListener(() => { SwitchTab(Type.Combo); });
        SwitchTab(Type.Hat);

        _scrollRect.onValueChanged.AddListener(OnScroll);
    }

    private void SwitchTab(Type type)
    {
        _stopUpdateTabUI = true;
        // Scrolls to 40 above the category title. The flag is cleared only when the scroll object
        // returned by ScrollTo completes, so OnScroll ignores the positions it passes through.
        ScrollTo(_titles[(int) type].transform.localPosition.y + 40f).onComplete += () => { _stopUpdateTabUI = false; };
        UpdateTabUI(type);
    }

    private void UpdateTabUI(Type type)
    {
        if (type == _currentTab)
            return;
        _currentTab = type;
        UpdateTab(_btnHatTab, type == Type.Hat);
        UpdateTab(_btnShirtTab, type == Type.Shirt);
        UpdateTab(_btnComboTab, type == Type.Combo);
    }

    private void UpdateTab(UnityEngine.UI.Button button, bool isOn)
    {
        button.GetComponent<UnityEngine.UI.Image>().sprite = isOn
            ? SpriteFactory.Instance.CostumeSubTabOff
            : SpriteFactory.Instance.CostumeSubTabOn;
        // The first child holds the tab's icon image; the icon and the label share one tint.
        button.transform.GetChild(0).GetComponent<UnityEngine.UI.Image>().color = isOn ? OnColorIcon : OffColorIcon;
        button.transform.GetComponentInChildren<UnityEngine.UI.Text>().color = isOn ? OnColorIcon : OffColorIcon;
    }

    public void OnScroll(Vector2 contentPosition)
    {
        if (_stopUpdateTabUI)
        {
            return;
        }

        for (int i = 0; i < _titles.Length; i++)
        {
            // The first title in enum order whose absolute y is greater than the content y minus
            // 1500 wins. With the content at 2000 and titles at 0, -1200 and -2400, the threshold
            // is 500, so Shirt is chosen.
            if (_scrollRect.content.localPosition.y - 1500 < Mathf.Abs(_titles[i].transform.localPosition.y))
            {
                UpdateTabUI((Type) i);
                break;
            }
        }
    }
}
