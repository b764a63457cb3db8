/*
 * Drives one costume button in the shop: a single hat, shirt or combo for one combo id, with the
 * icon, price and ownership read from ShopConfig and GamePrefs. Construct sets the category and id
 * and must run before any state property is read. The button then shows exactly one action child,
 * which is a buy button, an "Equip" button or an "Equipped" label, each created from a prefab the
 * first time it is needed and later shown or hidden. Clicking the button previews the costume, and
 * buy and equip actions are forwarded to ShopManager.ShopCostume, which re-saves state and calls
 * Refresh on every button.
 */
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class ShopCostumeButton : ShopBaseButton
{
    private static readonly string StrEquip = "Equip";
    private static readonly string StrEquipped = "Equipped";
    
    [SerializeField, Header("UI Reference")]
    private Image _icon;

    private GameObject _buttonEquipped;
    private GameObject _buttonEquip;
    private GameObject _buttonBuy;

    /// <summary>
    /// This is the index into the costume combo config, and it is also the value saved as the
    /// player's hat or shirt index.
    /// </summary>
    private int _comboIndex;
    private ShopCostume.Type _type;

    private ShopCostumeConfig _config
    {
        get { return SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig; }
    }

    private CostumeComboItemData _data
    {
        get
        {
            return _config.GetCombo(_comboIndex);
        }
    }

    private ShopCostume _shop
    {
        get { return ShopManager.ShopCostume; }
    }

    private bool _isOwned
    {
        get
        {
            switch (_type)
            {
                case ShopCostume.Type.Hat:
                    return GamePrefs.IsHatOwned(_comboIndex);
                case ShopCostume.Type.Shirt:
                    return GamePrefs.IsShirtOwned(_comboIndex);
                case ShopCostume.Type.Combo:
                    // A combo counts as owned only if both the hat and the shirt with this index
                    // are owned, so owning one part still shows the purchase button.
                    return GamePrefs.IsHatOwned(_comboIndex) && GamePrefs.IsShirtOwned(_comboIndex);
            }

            return false;
        }
    }

    private bool _isEquipped
    {
        get
        {
            switch (_type)
            {
                case ShopCostume.Type.Hat:
                    return _comboIndex == GamePrefs.PlayerHatIndex;
                case ShopCostume.Type.Shirt:
                    return _comboIndex == GamePrefs.PlayerShirtIndex;
                case ShopCostume.Type.Combo:
                    // Equipped only when both the hat index and the shirt index equal this combo
                    // id; mixing pieces from two combos leaves neither combo marked equipped.
                    return _comboIndex == GamePrefs.PlayerShirtIndex && _comboIndex == GamePrefs.PlayerHatIndex;
            }

            return false;
        }
    }

    private BuyData _buyData
    {
        get
        {
            switch (_type)
            {
                case ShopCostume.Type.Hat:
                    return _data.HatBuyData;
                case ShopCostume.Type.Shirt:
                    return _data.ShirtBuyData;
                case ShopCostume.Type.Combo:
                    return _data.ComboBuyData;
            }
            return null;
        }
    }

    private Sprite _iconSprite
    {
        get
        {
            switch (_type)
            {
                case ShopCostume.Type.Hat:
                    return _data.HatIcon;
                case ShopCostume.Type.Shirt:
                    return _data.ShirtIcon;
                case ShopCostume.Type.Combo:
                    return _data.ComboIcon;
            }
            return null;
        }
    }
    
    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnSelect);
    }

    public void Construct(int comboID, ShopCostume.Type type)
    {
        _comboIndex = comboID;
        _type = type;

        UpdateUI();
    }

    public void Refresh()
    {
        // SetEquipButton runs first and SetEquippedButton then hides the equip button, so an
        // equipped costume shows only the "Equipped" label.
        if (_isOwned)
        {
            SetEquipButton();
            if (_isEquipped)
            {
                SetEquippedButton();
            }
        }
        else if (_buttonEquip != null)
        {
            SetEquipButton();
        }
    }

    protected virtual void UpdateUI()
    {
        // Combo and shirt icons are scaled down slightly; hat icons keep their scale.
        if (_type == ShopCostume.Type.Combo)
        {
            _icon.transform.SetScaleXY(0.9f);
        }
        else if (_type == ShopCostume.Type.Shirt)
        {
            _icon.transform.SetScaleXY(0.95f);
        }
               
        _icon.sprite = _iconSprite;
        _icon.SetNativeSize();

        if (_isOwned)
        {
            SetEquipButton();
            if (_isEquipped)
            {
                SetEquippedButton();
            }
        }
        else
        {
            SetPurchaseButton();
        }
    }

    private void SetPurchaseButton()
    {
        // Returns early if a buy button already exists, so repeated calls never stack extra buy
        // buttons.
        if (_buttonBuy != null)
        {
            return;
        }
        _buttonBuy = ExtensionMethods.Create(PrefabFactory.Instance.ShopBuyButton, transform, false);
        // The child is placed at the prefab's own stored position, which is used here as its local
        // offset.
        _buttonBuy.transform.localPosition = PrefabFactory.Instance.ShopBuyButton.transform.position;
        _buttonBuy.GetComponent<ShopBuyButton>().Init(_buyData, OnClickBuyCostume);
    }

    private void SetEquipButton()
    {
        if (_buttonBuy != null)
        {
            Destroy(_buttonBuy);
        }

        if (_buttonEquipped != null)
        {
            _buttonEquipped.SetActive(false);
        }

        // An existing equip button is reused by reactivating it, so its click listener is added
        // only once.
        if (_buttonEquip != null)
        {
            _buttonEquip.SetActive(true);
            return;
        }

        _buttonEquip = ExtensionMethods.Create(PrefabFactory.Instance.ShopActionButton, transform, false);
        _buttonEquip.transform.localPosition = PrefabFactory.Instance.ShopActionButton.transform.position;
        _buttonEquip.GetComponentInChildren<Text>().text = StrEquip;
        _buttonEquip.GetComponent<Button>().onClick.AddListener(OnClickEquip);
    }

    private void SetEquippedButton()
    {
        if (_buttonBuy != null)
        {
            Destroy(_buttonBuy);
        }

        if (_buttonEquip != null)
        {
            _buttonEquip.SetActive(false);
        }

        if (_buttonEquipped == null)
        {
            _buttonEquipped = ExtensionMethods.Create(PrefabFactory.Instance.ShopActionFinishedButton, transform, false);
            _buttonEquipped.transform.localPosition = PrefabFactory.Instance.ShopActionFinishedButton.transform.position;
            _buttonEquipped.GetComponentInChildren<Text>().text = StrEquipped;
        }
        else
        {
            _buttonEquipped.SetActive(true);
        }
    }

    private void OnClickBuyCostume(bool success)
    {
        LogBuyCostume(success);
        // Every result is logged, but the purchase is recorded only when the buy button reports
        // success.
        if (success)
        {
            BuyCostume();
        }
    }

    private void LogBuyCostume(bool success)
    {
        // The combo id is cast to CostumeType for analytics, the reverse of the cast in
        // ShopCostume.FocusAndBuyCostume.
        CostumeType costumeType = (CostumeType) _comboIndex;
        if (_type == ShopCostume.Type.Hat)
        {
            Manager.LogEventBuyHat(costumeType, success);
        }
        else if (_type == ShopCostume.Type.Shirt)
        {
            Manager.LogEventBuyShirt(costumeType, success);
        }
        else if (_type == ShopCostume.Type.Combo)
        {
            Manager.LogEventBuyCombo(costumeType, success);
        }
    }

    private void BuyCostume(Callback onComplete = null)
    {
        _shop.BuyCostume(_type, _comboIndex, transform, _icon, onComplete);
    }

    protected virtual void OnClickEquip()
    {
        _shop.EquipCostume(_type, _comboIndex);
    }

    private void OnSelect()
    {
        ShopManager.Instance.FocusItem(transform, _icon.transform);
        _shop.SelectCostume(_type, _comboIndex);
    }

    public void PurchaseCostume(Callback onComplete)
    {
        // Logs success and buys directly, without going through the buy button's callback, and
        // passes onComplete through to the unlock popup.
        LogBuyCostume(true);
        BuyCostume(onComplete);
    }
}
