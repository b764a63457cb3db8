using UnityEngine;

/// <summary>
/// Where a block of the given size lies relative to its pivot (the transform origin). Anchors are
/// fractions of the block measured from its left and bottom edges: TopLeft is (0, 1), Center
/// (0.5, 0.5), BottomRight (1, 0). Offsets are in local units with y up.
/// </summary>
public static class PivotHelper
{
    public static float GetAnchorX(this Pivot pivot)
    {
        switch (pivot)
        {
            case Pivot.TopLeft:
            case Pivot.Left:
            case Pivot.BottomLeft:
                return 0f;
            case Pivot.TopRight:
            case Pivot.Right:
            case Pivot.BottomRight:
                return 1f;
            default:
                return 0.5f;
        }
    }

    public static float GetAnchorY(this Pivot pivot)
    {
        switch (pivot)
        {
            case Pivot.TopLeft:
            case Pivot.Top:
            case Pivot.TopRight:
                return 1f;
            case Pivot.BottomLeft:
            case Pivot.Bottom:
            case Pivot.BottomRight:
                return 0f;
            default:
                return 0.5f;
        }
    }

    /// <summary>
    /// The left edge relative to the pivot, for example -width / 2 for a centred pivot.
    /// </summary>
    public static float GetLeft(this Pivot pivot, float width)
    {
        return -pivot.GetAnchorX() * width;
    }

    /// <summary>
    /// The top edge relative to the pivot, for example height for a bottom pivot.
    /// </summary>
    public static float GetTop(this Pivot pivot, float height)
    {
        return (1f - pivot.GetAnchorY()) * height;
    }

    public static void GetTopLeft(this Pivot pivot, float width, float height, out float left, out float top)
    {
        left = pivot.GetLeft(width);
        top = pivot.GetTop(height);
    }

    public static void GetVertices(this Pivot pivot, float width, float height, out float left, out float top,
        out float right, out float bottom)
    {
        left = pivot.GetLeft(width);
        top = pivot.GetTop(height);
        right = left + width;
        bottom = top - height;
    }

    /// <summary>
    /// Moves the box collider's offset so that a box of its size lies where the pivot puts it.
    /// </summary>
    public static void SetOffset(this Pivot pivot, BoxCollider2D collider)
    {
        Vector2 size = collider.size;
        float left, top, right, bottom;
        pivot.GetVertices(size.x, size.y, out left, out top, out right, out bottom);
        collider.offset = new Vector2((left + right) * 0.5f, (top + bottom) * 0.5f);
    }

    /// <summary>
    /// Keeps only the horizontal part of the pivot: Left, Center or Right.
    /// </summary>
    public static Pivot ToHorizontal(this Pivot pivot)
    {
        float anchorX = pivot.GetAnchorX();
        if (anchorX == 0f)
        {
            return Pivot.Left;
        }
        return anchorX == 1f ? Pivot.Right : Pivot.Center;
    }

    /// <summary>
    /// Keeps only the vertical part of the pivot: Top, Center or Bottom.
    /// </summary>
    public static Pivot ToVertical(this Pivot pivot)
    {
        float anchorY = pivot.GetAnchorY();
        if (anchorY == 1f)
        {
            return Pivot.Top;
        }
        return anchorY == 0f ? Pivot.Bottom : Pivot.Center;
    }
}
