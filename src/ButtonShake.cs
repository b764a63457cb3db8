/*
 * Wobbles and briefly enlarges a target transform, with a lock sound, when this object's Button is
 * pressed while non-interactable or when ManualShake is called while the object is active. Start
 * builds one paused, non-auto-killed DOTween sequence that each shake restarts, and OnDestroy
 * kills it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ButtonShake : MonoBehaviour, IPointerDownHandler
{
    private static readonly float duration = 0.1f;
    private static readonly float angle = 15f;
    private static readonly float scaleFactor = 1.1f;

    private Button _button;
    private Sequence _shakeSequence;
    private float _shakeProgress;
    private Vector3 _minRotate;
    private Vector3 _maxRotate;
    private Vector3 _originalScale;

    public Transform targetTransform;

    private void Start()
    {
        if (targetTransform == null)
            targetTransform = transform;

        _originalScale = targetTransform.localScale;

        _minRotate = new Vector3(0, 0, -angle);
        _maxRotate = new Vector3(0, 0, angle);
        _button = GetComponent<Button>();

        _shakeSequence = DOTween.Sequence();
        _shakeSequence.Append(targetTransform.DOLocalRotate(_minRotate, duration));
        targetTransform.localEulerAngles = new Vector3(0, 0, -angle);
        // The five yoyo loops of 0.1 s move _shakeProgress 0→1→0→1→0→1, and UpdateRotateButton
        // maps that onto -15..+15 degrees, so the swing lasts 0.5 s and ends at +15 before the
        // final rotation back to zero.
        var tween = DOTween.To(() => _shakeProgress, x => _shakeProgress = x, 1, duration).OnUpdate(UpdateRotateButton).SetLoops(5, LoopType.Yoyo);
        _shakeSequence.Append(tween);
        // Joined with the swing, the scale grows to 1.1 times the original over 0.25 s and returns
        // over another 0.25 s, matching the swing's 0.5 s.
        _shakeSequence.Join(targetTransform.DOScale(_originalScale * scaleFactor, duration * 2.5f).SetLoops(2, LoopType.Yoyo));
        _shakeSequence.Append(targetTransform.DOLocalRotate(Vector3.zero, duration));
        _shakeSequence.SetAutoKill(false).Pause();
        targetTransform.localEulerAngles = Vector3.zero;
    }

    private void UpdateRotateButton()
    {
        targetTransform.localEulerAngles = Vector3.Lerp(_minRotate, _maxRotate, _shakeProgress);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (!_button.interactable)
        {
            SoundManager.PlaySound(SoundID.ButtonLock);
            _shakeSequence.Restart();
            _shakeSequence.Play();
        }
    }

    public void ManualShake()
    {
        if (gameObject.activeInHierarchy)
        {
            SoundManager.PlaySound(SoundID.ButtonLock);
            _shakeSequence.Restart();
            _shakeSequence.Play();
        }
    }

    private void OnDestroy()
    {
        _shakeSequence.SafeKill();
    }
}
