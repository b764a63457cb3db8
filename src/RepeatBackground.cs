/*
 * Scrolls a rect continuously at moveSpeed and pulls it back once it drifts too far, while a flare
 * spins at a constant rate. FadeIn fades the CanvasGroup on this object up from zero.
 */
using DG.Tweening;
using UnityEngine;

public class RepeatBackground : MonoBehaviour {
    private static readonly float Offset = 425;

    public Vector2 moveSpeed;
    [SerializeField] private RectTransform _moveTransform;
    [SerializeField] private Transform _flareTransform;
    public float flareRotateSpeed = 40;

    public void FadeIn(float duration) {
        var cg = GetComponent<CanvasGroup>();
        cg.alpha = 0;
        cg.DOFade(1, duration).SetEase(Ease.Linear);
    }

    void Update() {
        _moveTransform.TranslateLocalXY(moveSpeed.x * Time.deltaTime, moveSpeed.y * Time.deltaTime);

        // Once the distance from the anchor origin exceeds 425, the rect jumps back 425 units
        // against its direction of motion, so it keeps scrolling within a fixed range.
        if (Mathf.Pow(_moveTransform.anchoredPosition.x, 2f) + Mathf.Pow(_moveTransform.anchoredPosition.y, 2f) > Offset * Offset) {
            _moveTransform.anchoredPosition -= moveSpeed.normalized * Offset;
        }
        _flareTransform.Rotate(0, 0, flareRotateSpeed * Time.deltaTime);
    }

    void OnDestroy() {
        DOTween.Kill(gameObject);
    }
}
