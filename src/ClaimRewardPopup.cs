/*
 * Shows a claimed costume reward. Init sets the icon from the costume config and records both the
 * shirt and the hat of that costume as purchased. Closing the popup, which the OK button triggers,
 * hands the costume to the shop manager to focus and buy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClaimRewardPopup : PopupBehaviour
{
    [SerializeField]
    private Image _icon;
    [SerializeField]
    private Button _btnOK;
    private CostumeType _costume;

    protected override void Awake()
    {
        base.Awake();
        _btnOK.onClick.AddListener(Close);
    }

    public void Init(CostumeType type)
    {
        _costume = type;
        _icon.sprite = SingletonScriptableObject<ShopConfig>.Instance.CostumeConfig.GetCombo((int)type).ComboIcon;
        GamePrefs.PurchaseShirt((int)type);
        GamePrefs.PurchaseHat((int)type);
    }

    /// <summary>
    /// These overrides are empty, so a background tap does not close the popup and key updates do
    /// nothing here.
    /// </summary>
    protected override void OnClickPopupBackground()
    {
        
    }

    public override void OnUpdateKey()
    {
        
    }

    protected override void OnPopupClosed()
    {
        SimpleSingleton<ShopManager>.Instance.FocusAndBuyCostume(_costume);
        base.OnPopupClosed();
    }

    public static void Create(CostumeType type)
    {
        PopupHelper.Open<ClaimRewardPopup>(SingletonScriptableObject<PrefabFactory>.Instance.ClaimRewardPopup,
                                           GameManager.MainCanvas.transform).Init(type);
    }
}
