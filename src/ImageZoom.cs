/*
 * Enlarges a target transform by 10% while a pointer is held on it and restores it on release,
 * without any Button check or sound. A single paused, non-auto-killed, timescale-independent scale
 * tween from Awake is played forward or backwards. Enter and exit only replay it while a press is
 * active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ImageZoom : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler, IPointerExitHandler
{
    private static readonly float Duration = 0.1f;
    private static readonly float MaxSizeRatio = 1.1f;

    [SerializeField]
    private Transform _targetTransform = null;

    private Tween _scaleTween;
    private bool _isDown;

    private Vector3 _originalSize = Vector3.zero;
    private Vector3 _maxSize = Vector3.zero;
    private bool _isEnable = true;

    /// <summary>
    /// Any assignment cancels the press and plays the shrink, so turning it off mid-press returns
    /// the target to its original size. While it is false, the press and release handlers ignore
    /// input.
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
        _originalSize = target.localScale;
        _maxSize = _originalSize * MaxSizeRatio;
        _scaleTween = target.DOScale(_maxSize, Duration);
        _scaleTween.SetAutoKill(false);
        _scaleTween.SetUpdate(true);
        _scaleTween.Pause();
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
        if (!_isEnable)
            return;
        _isDown = false;
        _scaleTween.PlayBackwards();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!_isEnable)
            return;
        _isDown = true;
        _scaleTween.PlayForward();
    }
}
