/*
 * Sets up the settings popup in Awake. It wires the like, rate and close buttons, hides the
 * restore-purchase button, shrinks the panel height and shows the app version. LikeUs and RateUs
 * act only when online: they log an event, notify MissionManager and open a URL or the store.
 * Offline, they show the internet error message.
 */
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

public class SettingsPopup : PopupBehaviour
{
    [SerializeField] private RectTransform _popup;
    [SerializeField] private Button _btnMusic;
    [SerializeField] private Button _btnSound;
    [SerializeField] private Button _btnLikeUs;
    [SerializeField] private Button _btnRateUs;
    [SerializeField] private Button _btnRestorePurchase;
    [SerializeField] private Button _btnClose;
    [SerializeField] private Text _txtVersion;

    protected override void Awake()
    {
        // Base setup runs before this popup's own wiring.
        base.Awake();
        
        _btnLikeUs.onClick.AddListener(LikeUs);
        _btnRateUs.onClick.AddListener(RateUs);

        var rectSize = _popup.sizeDelta;
        // Example: a panel height of 900 becomes 740.
        rectSize.y -= 80f + 80f;
        _popup.sizeDelta = rectSize;

        _btnRestorePurchase.SetShow(false);

        _btnClose.onClick.AddListener(Close);

        // Example: an application version of 1.2 shows as "Version 1.2".
        _txtVersion.text = string.Format("Version {0}", Application.version);
    }


    private void LikeUs()
    {
        // The mission hook fires only on the online path, so offline taps earn nothing.
        if (Helper.IsOnline())
        {
            Manager.LogEvent("like_us");
            MissionManager.OnLikeFacebook();
            Application.OpenURL(Configs.FacebookURL);
        }
        else
        {
            Manager.ShowMessage(Configs.TextInternetError, null);
        }
    }

    private void RateUs()
    {
        if (Helper.IsOnline())
        {
            Manager.LogEvent("rate_us");
            MissionManager.OnRateGame();
            Helper.OpenAppStore();
        }
        else
        {
            Manager.ShowMessage(Configs.TextInternetError, null);
        }
    }
}
