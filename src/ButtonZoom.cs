/*
 * Scales a target up while a pointer is held on an interactable, enabled Button, then back down on
 * release, with a click sound on press; the target is this transform unless one is assigned. Awake
 * builds a single paused, non-auto-killed scale tween. It is played forward to enlarge and
 * backwards to restore, so an interrupted press reverses from wherever the tween currently is.
 * SetUpdate(true) makes it run independently of Time.timeScale.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonZoom : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler, IPointerExitHandler, IPointerClickHandler
{
    private static readonly float Duration = 0.1f;
    private static readonly float ZoomFactor = 1.1f;

    [SerializeField]
    private Transform _targetTransform = null;
    [SerializeField]
    private float _zoomFactor = -1.0f;

    private bool _isDown;
    private Button _button;
    private Vector3 _originalSize = Vector3.zero;
    private Vector3 _maxSize = Vector3.zero;
    private Tween _scaleTween;
    private bool _isEnable = true;

    /// <summary>
    /// Any assignment clears the pressed state and plays the shrink, so disabling mid-press leaves
    /// no enlarged button.
    /// </summary>
    public bool IsEnable
    {
        set
        {
            _isEnable = value;
            _isDown = false;
            _scaleTween.PlayBackwards();
        }
    }

    private void Awake()
    {
        Transform target = _targetTransform != null ? _targetTransform : transform;
        _button = GetComponent<Button>();
        _originalSize = target.localScale;
        // A negative _zoomFactor, the default, selects 1.1; for example, scale (1,1,1) with
        // _zoomFactor 1.3 zooms to (1.3,1.3,1.3).
        _maxSize = _originalSize * ((_zoomFactor < 0) ? ZoomFactor : _zoomFactor);
        _scaleTween = target.DOScale(_maxSize, Duration).SetAutoKill(false).SetUpdate(true).Pause();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (_isDown)
            _scaleTween.PlayBackwards();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (_isDown)
            _scaleTween.PlayForward();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (!_button.IsInteractable() || !_isEnable)
            return;
        _isDown = false;
        _scaleTween.PlayBackwards();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!_button.IsInteractable() || !_isEnable)
            return;

        SoundManager.PlaySound(SoundID.ButtonClick);
        _isDown = true;
        _scaleTween.PlayForward();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Manager.CancelTouches();
    }

    public void OnCancel(BaseEventData eventData)
    {
        OnPointerUp((PointerEventData)eventData);
    }

    private void OnDestroy()
    {
        _scaleTween.SafeKill();
    }
}
