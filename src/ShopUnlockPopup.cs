/*
 * Popup that shows a before and an after icon with their frames, plays an unlock or upgrade
 * animation, then returns the after icon to a target transform. Create opens the prefab on the
 * main canvas and calls Construct. After showing, the act starts 0.2 seconds later and runs 1.5
 * seconds; any close request made earlier is replayed once the act ends.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopUnlockPopup : PopupBehaviour
{
    public static ShopUnlockPopup Create(Transform target,  Sprite beforeIcon, Sprite beforeFrame, Sprite afterIcon, Sprite afterFrame, bool grayScaleBefore = false, bool unlockNew = false)
    {
        ShopUnlockPopup popup = PopupHelper.Open<ShopUnlockPopup>(SingletonScriptableObject<PrefabFactory>.Instance.ShopUnlockPopup, GameManager.MainCanvas.transform);
        popup.Construct(target, beforeIcon, beforeFrame, afterIcon, afterFrame, grayScaleBefore, unlockNew);
        return popup;
    }

    [SerializeField]
    private Transform _flareTransform = null;
    [SerializeField]
    private GameObject _lockObj = null;

    [SerializeField]
    private Animator _animator = null;

    [SerializeField]
    private Image _beforeIcon = null;
    [SerializeField]
    private Image _afterIcon = null;
    [SerializeField]
    private Image _beforeFrame = null;
    [SerializeField]
    private Image _afterFrame = null;

    private readonly float ActDelay = 0.2f;
    private readonly float ActDuration = 1.5f;
    private readonly float ReturnDuration = 0.3f;

    private bool _allowClose;
    private bool _impatientClose;
    private bool _unlockNew;

    private Transform _targetTransform;

    private Tween _flareTween;
    private Sequence _returnTween;

    protected override void Awake()
    {
        base.Awake();

        _animator.enabled = false;

        _flareTween = _flareTransform.DORotate(new Vector3(0, 0, 90), 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
    }

    public void Construct(Transform target, Sprite beforeIcon, Sprite beforeFrame, Sprite afterIcon, Sprite afterFrame, bool grayScaleBefore = false, bool unlockNew = false)
    {
        _unlockNew = unlockNew;

        _targetTransform = target;
        _beforeIcon.sprite = beforeIcon;
        _afterIcon.sprite = afterIcon;
        _beforeFrame.sprite = beforeFrame;
        _afterFrame.sprite = afterFrame;

        // With unlockNew, the lock object is shown and the after icon uses the UILocked material;
        // grayScaleBefore does the same for the before icon. Otherwise each material is set to
        // null, the Image default.
        _lockObj.SetActive(_unlockNew);
        _afterIcon.material = unlockNew ? SingletonScriptableObject<MaterialFactory>.Instance.UILocked : null;
        _beforeIcon.material = grayScaleBefore ? SingletonScriptableObject<MaterialFactory>.Instance.UILocked : null;
    }

    protected override void OnClickPopupBackground()
    {
        Close();
    }

    public override void Close()
    {
        _impatientClose = true;
        if (_allowClose)
        {
            CloseTween();
        }
    }

    /// <summary>
    /// Empty override, so the base class's closing handling does not run here; cleanup happens in
    /// CloseTween instead.
    /// </summary>
    protected override void OnPopupClosed()
    {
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
        // The animator state is chosen by unlockNew, and the unlock effect is spawned on the after
        // icon at the same moment.
        _animator.Play(_unlockNew ? HashDictionary.Unlock : HashDictionary.Upgrade);
        DOVirtual.DelayedCall(ActDuration, OnActFinished);
        SingletonScriptableObject<EffectFactory>.Instance.ShopUnlockNew.CreateLocal(_afterIcon.transform);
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
        _allowClose = false;

        _afterIcon.transform.SetParent(transform.parent);
        // Reparented to the popup's parent and inserted at the popup's sibling index, so the icon
        // keeps a place in draw order after the popup's children are destroyed.
        _afterIcon.transform.SetSiblingIndex(transform.GetSiblingIndex());
        transform.DestroyChildren();
        _flareTween.SafeKill();
        _animator.enabled = false;
        _transitionSequence.PlayBackwards();

        _returnTween = DOTween.Sequence();
        _returnTween.Append(_afterIcon.transform.DOMove(_targetTransform.position, ReturnDuration).SetEase(Ease.Linear));
        _returnTween.Join(_afterIcon.transform.DOScale(new Vector3(0.8f, 0.8f, 1), ReturnDuration).SetEase(Ease.Linear));
        // After the 0.3 second move and shrink to 0.8, a 0.1 second yoyo to 0.95 runs twice, a 0.2
        // second bump, so the whole return takes 0.5 seconds.
        _returnTween.Append(_afterIcon.transform.DOScale(new Vector3(0.95f, 0.95f, 1), 0.1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo));
        _returnTween.OnComplete(() =>
        {
            // Invokes the transition's rewind callback by hand, then destroys the popup and the
            // detached icon.
            _transitionSequence.onRewind();
            Destroy(gameObject);
            Destroy(_afterIcon.gameObject);
        });
    }
}
