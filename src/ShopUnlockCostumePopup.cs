/*
 * Popup that shows an unlocked costume icon over a spinning flare, starts its animator after a
 * short delay, and on close flies the icon back to a target transform. Create opens the prefab on
 * the main canvas and calls Construct. Showing the popup starts the act, and Close takes effect
 * only once the act has finished.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopUnlockCostumePopup : PopupBehaviour
{
    public static ShopUnlockCostumePopup Create(Transform target, Sprite icon)
    {
        ShopUnlockCostumePopup popup = PopupHelper.Open<ShopUnlockCostumePopup>(SingletonScriptableObject<PrefabFactory>.Instance.ShopCostumeUnlockPopup, GameManager.MainCanvas.transform);
        popup.Construct(target, icon);
        return popup;
    }

    [SerializeField]
    private Transform _flareTransform = null;
    [SerializeField]
    private Image _icon = null;

    private readonly float ActDelay = 0.2f;
    private readonly float ActDuration = 1.5f;
    private readonly float ReturnDuration = 0.3f;

    private bool _allowClose;
    private bool _impatientClose;

    private Transform _targetTransform;

    private Tween _flareTween;
    private Sequence _returnTween;

    private Animator _animator;

    protected override void Awake()
    {
        base.Awake();

        _animator = GetComponent<Animator>();
        _animator.enabled = false;

        // Rotates 90 degrees per second, each loop adding to the last, so the flare spins until
        // the tween is killed.
        _flareTween = _flareTransform.DORotate(new Vector3(0, 0, 90), 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }

    public void Construct(Transform target, Sprite icon)
    {
        _targetTransform = target;
        _icon.sprite = icon;
        _icon.SetNativeSize();
    }

    protected override void OnClickPopupBackground()
    {
        Close();
    }

    public override void Close()
    {
        // A close requested before the act ends is remembered and carried out by OnActFinished,
        // 1.7 seconds after show (0.2 delay plus 1.5 act).
        _impatientClose = true;
        if (_allowClose)
        {
            CloseTween();
        }
    }

    protected override void OnPopupShow()
    {
        base.OnPopupShow();
        StartAct();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        _flareTween.SafeKill();
        _returnTween.SafeKill();
    }

    void StartAct()
    {
        DOVirtual.DelayedCall(ActDelay, OnActBegin);
    }

    void OnActBegin()
    {
        _animator.enabled = true;
        DOVirtual.DelayedCall(ActDuration, OnActFinished);
    }

    void OnActFinished()
    {
        _allowClose = true;
        if (_impatientClose)
        {
            Close();
        }
    }

    void CloseTween()
    {
        // Clearing _allowClose stops further Close calls from starting a second return tween.
        _allowClose = false;

        // The icon is moved out to the popup's parent before the children are destroyed, so it
        // survives to fly to the target while shrinking to 0.8 over 0.3 seconds, and is destroyed
        // at the end.
        _icon.transform.SetParent(transform.parent);
        transform.DestroyChildren();
        _flareTween.SafeKill();
        _animator.enabled = false;
        _transitionSequence.PlayBackwards();

        _returnTween = DOTween.Sequence();
        _returnTween.Append(_icon.transform.DOMove(_targetTransform.position, ReturnDuration).SetEase(Ease.Linear));
        _returnTween.Join(_icon.transform.DOScale(new Vector3(0.8f, 0.8f, 1), ReturnDuration).SetEase(Ease.Linear));
        _returnTween.OnComplete(() =>
        {
            Destroy(_icon.gameObject);
        });
    }

    public void PlayUnlockEffect()
    {
        SingletonScriptableObject<EffectFactory>.Instance.ShopUnlockNew.CreateLocal(_icon.transform);
    }
}
