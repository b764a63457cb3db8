/*
 * Builds the open animations for popups: a scale-in of the popup itself, and a fading background
 * placed behind it that blocks and reports taps. Both background methods create a full-screen
 * sibling under the popup's parent at the popup's sibling index, so it draws beneath the popup.
 * Taps stay disabled until the fade completes, and rewinding the returned tween destroys the
 * background. AddCanvasOverrideSorting gives an object its own canvas with a fixed sorting order.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

/// <summary>
/// Set a panel transition.
/// </summary>
public static class PopupTransition
{
    private static readonly float StartScaleFactor = 0.5f;
    private static readonly float ScaleDuration = 0.3f;

    public static Tween ScalePopup(Transform transform)
    {
        Vector3 v = transform.localScale;
        // Example: a localScale of (1,1,1) starts at (0.5,0.5,0.5) and tweens back to (1,1,1) over
        // 0.3s, with OutBack overshooting slightly before settling.
        var start = v * StartScaleFactor;

        transform.localScale = start;

        var scaleTween = transform.DOScale(v, ScaleDuration)
            .SetEase(Ease.OutBack);

        return scaleTween;
    }

    public static Tween FadeBackground(Transform parent, Callback touchBackgroundCallback = null, float duration = 0.2f,
        float alpha = 0.8f)
    {
        var bg = new GameObject("BG");

        var rect = bg.AddComponent<RectTransform>();
        // The argument is the popup, so the background is attached to the popup's parent rather
        // than inside the popup.
        rect.SetParent(parent.parent, false);

        // Anchors 0 to 1 with zero offsets stretch the background over the whole parent rect.
        rect.anchorMax = Vector2.one;
        rect.anchorMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
        rect.offsetMin = Vector2.zero;

        // Inserting at the popup's index pushes the popup one slot later, so the background
        // renders just behind it.
        rect.SetSiblingIndex(parent.GetSiblingIndex());

        var image = bg.AddComponent<Image>();
        image.sprite = SingletonScriptableObject<SpriteFactory>.Instance.Pixel;
        image.color = Color.clear;

        var panel = bg.AddComponent<TouchPanel>();
        panel.OnClick += touchBackgroundCallback;
        // Disabled until the fade finishes, so a tap during the animation does not fire the
        // callback.
        panel.Enabled = false;

        var tween = image.DOFade(alpha, duration);

        tween.OnComplete(() => panel.Enabled = true);
        // Rewinding the tween, for example when playing the fade backwards, removes the background
        // object.
        tween.OnRewind(() => Object.Destroy(bg));
        // Runs on unscaled time, so the fade still plays while Time.timeScale is 0.
        tween.SetUpdate(true);

        return tween;
    }

    public static Tween FadeRepeatBackground(Transform parent, Callback touchBackgroundCallback = null,
        float duration = 0.2f)
    {
        var bg = SingletonScriptableObject<PrefabFactory>.Instance.RepeatBG.Create(parent.parent, false)
            .GetComponent<RepeatBackground>();

        bg.transform.SetSiblingIndex(parent.GetSiblingIndex());

        TouchPanel panel = bg.GetComponentInChildren<TouchPanel>();
        panel.OnClick += touchBackgroundCallback;
        panel.Enabled = false;

        CanvasGroup group = bg.GetComponent<CanvasGroup>();
        group.alpha = 0f;

        // Fades the whole CanvasGroup to full opacity; unlike FadeBackground there is no alpha
        // parameter.
        var tween = group.DOFade(1, duration);
        tween.OnComplete(() => panel.Enabled = true);
        tween.OnRewind(() => Object.Destroy(bg.gameObject));
        tween.SetUpdate(true);

        return tween;
    }

    public static void AddCanvasOverrideSorting(GameObject g, int sortingOrder)
    {
        var canvas = g.AddComponent<Canvas>();
        canvas.overrideSorting = true;
        // The "UI" sorting layer must exist in the project settings.
        canvas.sortingLayerName = "UI";
        canvas.sortingOrder = sortingOrder;
        // A nested Canvas needs its own GraphicRaycaster, or its children stop receiving clicks.
        g.AddComponent<GraphicRaycaster>();
    }
}
