using UnityEngine;

/// <summary>
/// Collider2D helpers that build on ColliderHelper's edges (Left, Right, Top, Bottom): corners,
/// extents from the pivot, snapping against another collider and category tests.
/// </summary>
public static class Collider2DExtensions
{
    #region Corners and extents

    public static Vector2 TopLeft(this Collider2D col)
    {
        return new Vector2(col.Left(), col.Top());
    }

    public static Vector2 TopRight(this Collider2D col)
    {
        return new Vector2(col.Right(), col.Top());
    }

    public static Vector2 BottomLeft(this Collider2D col)
    {
        return new Vector2(col.Left(), col.Bottom());
    }

    public static Vector2 BottomRight(this Collider2D col)
    {
        return new Vector2(col.Right(), col.Bottom());
    }

    /// <summary>
    /// The corner pushed outward: padding.x to the side and padding.y up.
    /// </summary>
    public static Vector3 TopLeftPoint(this Collider2D col, Vector3 padding)
    {
        return new Vector3(col.Left() - padding.x, col.Top() + padding.y, 0f);
    }

    public static Vector3 TopRightPoint(this Collider2D col, Vector3 padding)
    {
        return new Vector3(col.Right() + padding.x, col.Top() + padding.y, 0f);
    }

    /// <summary>
    /// The corner pushed outward: padding.x to the side and padding.y down.
    /// </summary>
    public static Vector3 BottomLeftPoint(this Collider2D col, Vector3 padding)
    {
        return new Vector3(col.Left() - padding.x, col.Bottom() - padding.y, 0f);
    }

    public static Vector3 BottomRightPoint(this Collider2D col, Vector3 padding)
    {
        return new Vector3(col.Right() + padding.x, col.Bottom() - padding.y, 0f);
    }

    /// <summary>
    /// Distance from the transform's x to the collider's left edge.
    /// </summary>
    public static float ExtentLeft(this Collider2D col)
    {
        return col.transform.position.x - col.Left();
    }

    /// <summary>
    /// Distance from the transform's x to the collider's right edge.
    /// </summary>
    public static float ExtentRight(this Collider2D col)
    {
        return col.Right() - col.transform.position.x;
    }

    public static void GetLBWH(this Collider2D col, out float left, out float bottom, out float width, out float height)
    {
        float top, right;
        col.GetAABB(out left, out top, out right, out bottom);
        width = right - left;
        height = top - bottom;
    }

    #endregion

    #region Contact

    /// <summary>
    /// The side of col that touches other: the one with the least overlap, leaving out the sides in
    /// excluded (the handler excludes the sides that cannot have hit given the motion). Returns 0
    /// when every side is excluded.
    /// </summary>
    public static CollisionSide GetClosestSide(this Collider2D col, Collider2D other, CollisionSide excluded)
    {
        float left, top, right, bottom;
        col.GetAABB(out left, out top, out right, out bottom);
        float otherLeft, otherTop, otherRight, otherBottom;
        other.GetAABB(out otherLeft, out otherTop, out otherRight, out otherBottom);

        CollisionSide result = 0;
        var best = float.MaxValue;
        Consider(CollisionSide.Left, otherRight - left, excluded, ref result, ref best);
        Consider(CollisionSide.Right, right - otherLeft, excluded, ref result, ref best);
        Consider(CollisionSide.Bottom, otherTop - bottom, excluded, ref result, ref best);
        Consider(CollisionSide.Top, top - otherBottom, excluded, ref result, ref best);
        return result;
    }

    private static void Consider(CollisionSide side, float overlap, CollisionSide excluded, ref CollisionSide result, ref float best)
    {
        if ((excluded & side) == side)
        {
            return;
        }
        if (overlap < best)
        {
            best = overlap;
            result = side;
        }
    }

    /// <summary>
    /// Moves col's transform so that its bottom rests padding above other's top.
    /// </summary>
    public static void SnapTop(this Collider2D col, Collider2D other, float padding)
    {
        TranslateY(col, other.Top() + padding - col.Bottom());
    }

    /// <summary>
    /// Moves col's transform so that its top sits padding below other's bottom.
    /// </summary>
    public static void SnapBottom(this Collider2D col, Collider2D other, float padding)
    {
        TranslateY(col, other.Bottom() - padding - col.Top());
    }

    /// <summary>
    /// Moves col's transform so that its left edge sits padding right of other's right edge.
    /// </summary>
    public static void SnapRight(this Collider2D col, Collider2D other, float padding)
    {
        TranslateX(col, other.Right() + padding - col.Left());
    }

    /// <summary>
    /// Moves col's transform so that its right edge sits padding left of other's left edge.
    /// </summary>
    public static void SnapLeft(this Collider2D col, Collider2D other, float padding)
    {
        TranslateX(col, other.Left() - padding - col.Right());
    }

    private static void TranslateX(Collider2D col, float dx)
    {
        var transform = col.transform;
        var position = transform.position;
        position.x += dx;
        transform.position = position;
    }

    private static void TranslateY(Collider2D col, float dy)
    {
        var transform = col.transform;
        var position = transform.position;
        position.y += dy;
        transform.position = position;
    }

    /// <summary>
    /// Whether the segment from start to end crosses the collider's box (x and y only).
    /// </summary>
    public static bool IsIntersect(this Collider2D col, Vector3 start, Vector3 end)
    {
        float left, top, right, bottom;
        col.GetAABB(out left, out top, out right, out bottom);
        var t0 = 0f;
        var t1 = 1f;
        var dx = end.x - start.x;
        var dy = end.y - start.y;
        return Clip(-dx, start.x - left, ref t0, ref t1)
            && Clip(dx, right - start.x, ref t0, ref t1)
            && Clip(-dy, start.y - bottom, ref t0, ref t1)
            && Clip(dy, top - start.y, ref t0, ref t1);
    }

    /// <summary>
    /// One Liang-Barsky step: narrows the segment's parameter range [t0, t1] against one edge.
    /// </summary>
    private static bool Clip(float p, float q, ref float t0, ref float t1)
    {
        if (p == 0f)
        {
            return q >= 0f;
        }
        var t = q / p;
        if (p < 0f)
        {
            if (t > t1)
            {
                return false;
            }
            if (t > t0)
            {
                t0 = t;
            }
        }
        else
        {
            if (t < t0)
            {
                return false;
            }
            if (t < t1)
            {
                t1 = t;
            }
        }
        return true;
    }

    #endregion

    #region Category

    /// <summary>
    /// A collider is moved by a mover component (a Linear path or a MoveScript) on it or above it.
    /// </summary>
    public static bool IsMoveable(this Collider2D col)
    {
        return col.GetComponentInParent<Linear>() != null || col.GetComponentInParent<MoveScript>() != null;
    }

    /// <summary>
    /// Still ground: no physics body and no mover.
    /// </summary>
    public static bool IsStatic(this Collider2D col)
    {
        return col.GetComponent<Rigidbody2D>() == null && !col.IsMoveable();
    }

    /// <summary>
    /// Something that can be stood on: a solid top that does not hurt (see ColliderHelper.IsPlatform).
    /// </summary>
    public static bool IsStandable(this Collider2D col)
    {
        return col.IsPlatform();
    }

    #endregion
}
