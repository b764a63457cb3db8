/*
 * Draws debug shapes with Debug.DrawLine: outlines and filled rectangles, collider boxes and
 * edges, circles, points, line groups, a parabola and a cross. Collider shapes read their edges
 * through the ColliderHelper getters, so disabled box colliders are drawn at their rebuilt
 * positions. Fills are built from many parallel lines or spokes, and every line stays visible for
 * the given duration.
 */
using UnityEngine;

public static class DebugHelper
{
    private static readonly float DoublePI = Mathf.PI * 2f;

    /// <summary>
    /// The four corners are joined in order, so either corner order of the arguments draws the same
    /// rectangle.
    /// </summary>
    public static void DrawRect(float x1, float y1, float x2, float y2, Color color, float duration = 0)
    {
        var left_bottom = new Vector3(x1, y1);
        var left_top = new Vector3(x1, y2);
        var right_top = new Vector3(x2, y2);
        var right_bottom = new Vector3(x2, y1);
        Debug.DrawLine(left_bottom, left_top, color, duration);
        Debug.DrawLine(left_top, right_top, color, duration);
        Debug.DrawLine(right_top, right_bottom, color, duration);
        Debug.DrawLine(right_bottom, left_bottom, color, duration);
    }

    public static void FillRect(float x1, float y1, float x2, float y2, Color color, float duration = 0)
    {
        // Swapping lets callers pass top before bottom, as FillCollider does; x needs no swap
        // because each line simply spans x1 to x2.
        if (y1 > y2)
        {
            var temp = y1;
            y1 = y2;
            y2 = temp;
        }

        var left = new Vector3(x1, 0);
        var right = new Vector3(x2, 0);
        // Draws one horizontal line every 0.01 world units. The last line is drawn at y2 itself so
        // that the top edge is never missed.
        for (var y = y1; y < y2; y += 0.01f)
        {
            left.y = right.y = y;
            Debug.DrawLine(left, right, color, duration);
        }
        left.y = right.y = y2;
        Debug.DrawLine(left, right, color, duration);
    }

    public static void DrawBounds(Bounds bounds, Color color, float duration = 0)
    {
        var min = bounds.min;
        var max = bounds.max;
        DrawRect(min.x, max.y, max.x, min.y, color, duration);
    }

    public static void DrawCollider(Collider2D collider, Color color, float duration = 0)
    {
        DrawRect(collider.Left(), collider.Top(), collider.Right(), collider.Bottom(), color, duration);
    }

    public static void DrawCollider(Collider2D collider, Vector3 position, Color color, float duration = 0)
    {
        var left = collider.Left();
        var top = collider.Top();
        var right = collider.Right();
        var bottom = collider.Bottom();
        // Moves the collider's current edges by the gap between position and its transform, so the
        // box is drawn as if the collider stood at position.
        var offset = position - collider.transform.position;
        left += offset.x;
        right += offset.x;
        bottom += offset.y;
        top += offset.y;
        DrawRect(left, bottom, right, top, color, duration);
    }

    public static void DrawEdge(Collider2D collider, Edge edge, Color color, float duration = 0)
    {
        if (edge == Edge.Left)
        {
            DrawVLines(collider.Left(), collider.Bottom(), collider.Top(), 3, color, duration);
        }
        else if (edge == Edge.Right)
        {
            DrawVLines(collider.Right(), collider.Bottom(), collider.Top(), 3, color, duration);
        }
        else if (edge == Edge.Bottom)
        {
            DrawHLines(collider.Bottom(), collider.Left(), collider.Right(), 3, color, duration);
        }
        else if (edge == Edge.Top)
        {
            DrawHLines(collider.Top(), collider.Left(), collider.Right(), 3, color, duration);
        }
    }

    public static void FillCollider(Collider2D collider, Color color, float duration = 0)
    {
        FillRect(collider.Left(), collider.Top(), collider.Right(), collider.Bottom(), color, duration);
    }

    public static void DrawCircle(Vector3 center, float radius, float angleStep, Color color, float duration = 0)
    {
        angleStep *= Mathf.Deg2Rad;
        var pos = new Vector3(center.x + radius, center.y, center.z);
        var end = Vector3.zero;
        // Draws one chord per angleStep degrees, starting from the point at angle zero.
        for (var angle = angleStep; angle < DoublePI; angle += angleStep)
        {
            end.x = center.x + Mathf.Cos(angle) * radius;
            end.y = center.y + Mathf.Sin(angle) * radius;
            Debug.DrawLine(pos, end, color, duration);
            pos = end;
        }
        // 描かれてない部分を描く。
		end.x = center.x + radius;
		end.y = center.y;
        Debug.DrawLine(pos, end, color, duration);
    }

    public static void FillCircle(Vector3 center, float radius, float angleStep, Color color, float duration = 0)
    {
        angleStep *= Mathf.Deg2Rad;
        var pos = new Vector3(center.x + radius, center.y, 0);
        // Fills the circle with spokes from the centre, one per angleStep.
        Debug.DrawLine(center, pos, color, duration);
        for (var angle = angleStep; angle < DoublePI; angle += angleStep)
        {
            pos.x = center.x + Mathf.Cos(angle) * radius;
            pos.y = center.y + Mathf.Sin(angle) * radius;
            Debug.DrawLine(center, pos, color, duration);
        }
    }

    public static void DrawPoint(Vector3 position, Color color, float duration = 0)
    {
        // A point is drawn as a circle of radius 0.05 with a chord every 10 degrees.
        DrawCircle(position, 0.05f, 10f, color, duration);
    }

    public static void FillPoint(Vector3 position, Color color, float duration = 0)
    {
        FillCircle(position, 0.05f, 10f, color, duration);
    }

    public static void DrawLine(float x1, float y1, float x2, float y2, Color color, float duration = 0)
    {
        Vector3 from = new Vector3(x1, y1, 0);
        Vector3 to = new Vector3(x2, y2, 0);
        Debug.DrawLine(from, to, color, duration);
    }

    public static void DrawHLine(float y, float x1, float x2, Color color, float duration = 0)
    {
        var from = new Vector3(x1, y);
        var to = new Vector3(x2, y);
        Debug.DrawLine(from, to, color, duration);
    }

    public static void DrawHLine(Vector3 center, float radius, Color color, float duration = 0)
    {
        DrawHLine(center.y, center.x - radius, center.x + radius, color, duration);
    }

    public static void DrawHLines(float y, float x1, float x2, int count, Color color, float duration, float step = 0.01f)
    {
        // Centres the group of lines on y. Example: count 3 and step 0.01 draw at y - 0.01, y and
        // y + 0.01.
        y -= step * (count >> 1);
        var from = new Vector3(x1, y, 0);
        var to = new Vector3(x2, y, 0);
        for (var i = 0; i < count; i++)
        {
            from.y = y;
            to.y = y;
            Debug.DrawLine(from, to, color, duration);
            y += step;
        }
    }

    public static void DrawVLine(float x, float y1, float y2, Color color, float duration = 0)
    {
        var from = new Vector3(x, y1);
        var to = new Vector3(x, y2);
        Debug.DrawLine(from, to, color, duration);
    }

    public static void DrawVLines(float x, float y1, float y2, int count, Color color, float duration, float step = 0.01f)
    {
        // Centres the group on x in the same way as DrawHLines.
        x -= step * (count >> 1);
        var from = new Vector3(x, y1, 0);
        var to = new Vector3(x, y2, 0);
        for (var i = 0; i < count; i++)
        {
            from.x = x;
            to.x = x;
            Debug.DrawLine(from, to, color, duration);
            x += step;
        }
    }

    public static void DrawParabola(Vector3 position, float height, float speedX, float speedY, Color color, float duration = 0)
    {
        var from = position;
        var to = position;
        float dt = 0.02f;
        float totalY = 0;
        float preY = 0;
        // Samples 100 steps of 0.02. t is the share of height covered by the rising speed, so 4 *
        // height * t * (1 - t) peaks at height when t is 0.5 and comes back to 0 at t 1. Only the
        // change since the previous sample is added to y.
        for (var i = 0; i < 100; i++)
        {
            to.x += speedX * dt;
            totalY += speedY * dt;
            float t = totalY / height;
            float dy = height * 4f * t * (1 - t);
            to.y += dy - preY;
            preY = dy;
            Debug.DrawLine(from, to, color, duration);
            from = to;
        }
    }

    public static void DrawCross(Collider2D col, Color color, float duration = 0)
    {
        float left, top, right, bottom;
        col.GetAABB(out left, out top, out right, out bottom);
        // Joins opposite corners of the collider's box, using the same enabled and disabled rules
        // as GetAABB.
        Debug.DrawLine(new Vector3(left, bottom, 0), new Vector3(right, top, 0), color, duration);
        Debug.DrawLine(new Vector3(left, top, 0), new Vector3(right, bottom, 0), color, duration);
    }
}
