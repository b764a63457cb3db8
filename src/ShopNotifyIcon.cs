/*
 * Shows a pulsing badge with the shop notification count for its type, refreshed once in Start and
 * again each time the notification-updated message fires.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopNotifyIcon : MonoBehaviour
{
    [System.Serializable]
    public enum NotifyIconType
    {
        Costume,
        Misc
    }

    [SerializeField]
    private NotifyIconType _type = NotifyIconType.Costume;
    [SerializeField]
    private Text _txtNotifyCount = null;

    private Tween _tween;

    private void Awake()
    {
        // Loops forever between the current scale and 1.1 every 0.5 seconds; OnDestroy kills it
        // and removes the listener.
        _tween = transform.DOScale(1.1f, 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        Messenger.AddListener(EventID.ShopNotificationUpdated, UpdataNotificationUI);
    }

    void Start()
    {
        UpdataNotificationUI();
    }

    void UpdataNotificationUI()
    {
        int count = 0;
        switch (_type)
        {
            case NotifyIconType.Costume:
                // For Costume, the badge is hidden whenever IsAlex is false; otherwise normal and
                // high counts are summed, so 2 and 1 show "3".
                if (!ShopNotificationManager.IsAlex)
                {
                    gameObject.SetActive(false);
                    return;
                }
                else
                {
                    count = ShopNotificationManager.NumNotificationNormal + ShopNotificationManager.NumNotificationHigh;
                }
                break;
            case NotifyIconType.Misc:
                count = ShopNotificationManager.NumNotificationLow;
                break;
        }
        _txtNotifyCount.text = count.ToString();
        // A zero count hides the badge, and the listener added in Awake can show it again later.
        gameObject.SetActive(count > 0);
    }

    private void OnDestroy()
    {
        _tween.SafeKill();
        Messenger.RemoveListener(EventID.ShopNotificationUpdated, UpdataNotificationUI);
    }
}
