using UnityEngine;

/// <summary>
/// RectTransform layout helpers for the UI (canvas units).
/// </summary>
public static class RectTransformExtensions
{
    public static void SetAnchoredPositionY(this RectTransform rectTransform, float y)
    {
        var position = rectTransform.anchoredPosition;
        position.y = y;
        rectTransform.anchoredPosition = position;
    }

    public static void SetWidth(this RectTransform rectTransform, float width)
    {
        var size = rectTransform.sizeDelta;
        size.x = width;
        rectTransform.sizeDelta = size;
    }

    /// <summary>
    /// Sets the on-screen width whatever the anchors are. Does nothing for a plain Transform.
    /// </summary>
    public static void SetUIWidth(this Transform transform, float width)
    {
        var rectTransform = transform as RectTransform;
        if (rectTransform != null)
        {
            rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
        }
    }

    /// <summary>
    /// The rect's width, times the x scale when withScale is true.
    /// </summary>
    public static float GetUIWidth(this RectTransform rectTransform, bool withScale)
    {
        var width = rectTransform.rect.width;
        return withScale ? width * rectTransform.localScale.x : width;
    }

    /// <summary>
    /// Anchors and pivots the rect at the parent's bottom-left corner, its bottom-left corner x and
    /// y from there.
    /// </summary>
    public static void SetBottomLeft(this RectTransform rectTransform, float x, float y)
    {
        var corner = new Vector2(0f, 0f);
        rectTransform.anchorMin = corner;
        rectTransform.anchorMax = corner;
        rectTransform.pivot = corner;
        rectTransform.anchoredPosition = new Vector2(x, y);
    }

    /// <summary>
    /// Anchors and pivots the rect at the parent's bottom-right corner; x is usually negative
    /// (leftward from that corner).
    /// </summary>
    public static void SetBottomRight(this RectTransform rectTransform, float x, float y)
    {
        var corner = new Vector2(1f, 0f);
        rectTransform.anchorMin = corner;
        rectTransform.anchorMax = corner;
        rectTransform.pivot = corner;
        rectTransform.anchoredPosition = new Vector2(x, y);
    }

    /// <summary>
    /// The y of the rect's top edge in its anchor frame (anchored y plus the height above the
    /// pivot).
    /// </summary>
    public static float GetTop(this RectTransform rectTransform)
    {
        return rectTransform.anchoredPosition.y + rectTransform.sizeDelta.y * (1f - rectTransform.pivot.y);
    }

    /// <summary>
    /// Grows the button's touch area, its child named "Touch" (else its first child), past the
    /// button's edges by the given amounts.
    /// </summary>
    public static void SetTouch(this RectTransform rectTransform, float left, float top, float right, float bottom)
    {
        var touch = rectTransform.GetChild("Touch");
        if (touch == null && rectTransform.childCount > 0)
        {
            touch = rectTransform.GetChild(0);
        }
        var touchRect = touch as RectTransform;
        if (touchRect == null)
        {
            return;
        }
        touchRect.anchorMin = Vector2.zero;
        touchRect.anchorMax = Vector2.one;
        touchRect.offsetMin = new Vector2(-left, -bottom);
        touchRect.offsetMax = new Vector2(right, top);
    }
}
