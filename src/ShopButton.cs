/*
 * Shop button that mirrors ShopNotificationManager's counts as a badge and an animation state.
 * Construct sets up the click handler, refreshes the manager and subscribes to its update event;
 * OnDestroy unsubscribes. OnEnable refreshes again whenever the object is reactivated after
 * Construct.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopButton : MonoBehaviour {
    private enum State { Idle, Low, Normal, High }

    [SerializeField] private Text _txtNotificationCount;
    [SerializeField] private Image _imgNotification;

    Animator _animator;
    Button _button;

    public Button Button {
        get { return _button; }
    }

    private State _state;

    public void Construct(Callback onClick) {
        // The button is shown only once GamePrefs.UnlockShop is greater than 1.
        gameObject.SetActive(GamePrefs.UnlockShop > 1);
        _animator = GetComponent<Animator>();
        _button = GetComponent<Button>();
        _button.onClick.AddListener(() => onClick.SafeInvoke());

        // Both calls broadcast the update event before this instance subscribes, so
        // CheckNotification is called directly afterwards.
        ShopNotificationManager.UpdateCharacter((int) GamePrefs.PlayerType);
        ShopNotificationManager.Update();
        CheckNotification();
        Messenger.AddListener(EventID.ShopNotificationUpdated, CheckNotification);
    }

    public void PlayUnlockNew(Callback onComplete) {
        gameObject.SetActive(true);
        var animLen = _animator.GetLength("Unlock");

        // The callback and the badge refresh wait for the Unlock clip's length plus 0.3 seconds.
        DOVirtual.DelayedCall(animLen + 0.3f, () => {
            onComplete.SafeInvoke();
            CheckNotification();
        });
        _animator.Play(HashDictionary.Unlock);
    }

    void CheckNotification()
    {
        // Skipped while hidden; OnEnable refreshes once the object is shown again.
        if (!gameObject.activeInHierarchy) return;
        int numNotification = 0;

        // Tiers are checked from high to low, and High and Normal count only when IsAlex is true;
        // numNotification keeps the count of the tier that matched, so high 0 and normal 2 give
        // the Normal state with a badge of 2.
        if (ShopNotificationManager.IsAlex && (numNotification = ShopNotificationManager.NumNotificationHigh) > 0) {
            _state = State.High;
        } else if (ShopNotificationManager.IsAlex && (numNotification = ShopNotificationManager.NumNotificationNormal) > 0) {
            _state = State.Normal;
        } else if ((numNotification = ShopNotificationManager.NumNotificationLow) > 0) {
            _state = State.Low;
        } else {
            _state = State.Idle;
        }

        UpdateUI(numNotification);
    }

    void UpdateUI(int numNotification = 0) {
        // The badge is hidden when the count is zero.
        _imgNotification.gameObject.SetActive(numNotification > 0);
        _txtNotificationCount.text = numNotification.ToString();

        switch (_state) {
        case State.Idle:
            _animator.Play(HashDictionary.Idle);
            break;
        case State.Low:
            _animator.Play(HashDictionary.Normal);
            _imgNotification.sprite = SpriteFactory.Instance.IconNotificationLow;
            break;
        case State.Normal:
            _animator.Play(HashDictionary.Normal);
            _imgNotification.sprite = SpriteFactory.Instance.IconNotificationNormal;
            break;
        case State.High:
            // The High state changes only the animation and leaves the badge sprite as it was.
            _animator.Play(HashDictionary.Special);
            break;
        }
    }

    void OnEnable ()
    {
        // _animator is null until Construct runs, so an enable before that does nothing.
        if (_animator == null) return; 

        CheckNotification();
    }

    void OnDestroy() {
        Messenger.RemoveListener(EventID.ShopNotificationUpdated, CheckNotification);
    }
}
