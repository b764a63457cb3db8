/*
 * Keeps one shared cursor object, created under the main canvas on first use, that highlights one
 * shop item at a time. FocusTo places the cursor behind the target, scales the target up and can
 * bob a second transform up and down. Every call first runs LazyInit, which undoes the previous
 * focus by killing its tweens and restoring scale and float height. Unfocus only undoes the
 * previous focus and hides the cursor.
 */
using DG.Tweening;
using UnityEngine;

public static class ShopCursorObj
{
    private static readonly float ScaleSize = 1.05F;
    private static readonly float ScaleDuration = 0.2F;
    private static readonly float FloatHeight = 20;
    private static readonly float FloatDuration = 0.75F;

    private static GameObject _cursor;

    private static Transform _focusTransform;
    private static Transform _floatTransform;

    public static void FocusTo(Transform target, Transform floatTransform = null)
    {
        LazyInit();

        _cursor.SetActive(true);
        _cursor.transform.SetParent(target);
        // As the first child, the cursor draws beneath the target's other children.
        _cursor.transform.SetAsFirstSibling();
        _cursor.transform.SetLocalPositionXY(0, 0);
        _cursor.transform.localScale = Vector3.one;
        _focusTransform = target;
        _focusTransform.DOScale(ScaleSize, ScaleDuration);
        if (floatTransform != null)
        {
            _floatTransform = floatTransform;
            floatTransform.DOLocalMoveY(floatTransform.localPosition.y + FloatHeight, FloatDuration)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.Linear);
        }
    }

    public static void Unfocus()
    {
        LazyInit();
        _cursor.SetActive(false);
    }

    private static void LazyInit()
    {
        if (_cursor == null)
        {
            _cursor = SingletonScriptableObject<PrefabFactory>.Instance.ShopCursorObj.Create(GameManager.MainCanvas.transform, false);
        }

        if (_focusTransform != null)
        {
            DOTween.Kill(_focusTransform);
            _focusTransform.SetScaleXY(1);
            _focusTransform = null;
        }

        if (_floatTransform != null)
        {
            // Restart returns the bobbing transform to its starting height before Kill, so it does
            // not stay at a mid-float position.
            DOTween.Restart(_floatTransform);
            DOTween.Kill(_floatTransform);
            _floatTransform = null;
        }
    }
}
