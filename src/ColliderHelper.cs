/*
 * Gives 2D colliders edge, size, relative-position, tag and collision queries as extension
 * methods, plus a few setters for box colliders. The edge getters use the physics bounds while a
 * collider is enabled; when it is disabled they rebuild the edges of a BoxCollider2D from
 * transform position, size and offset. Most other queries (AABB packing, overlap, collision
 * direction and position) build on those edge getters, so the disabled fallback reaches them too.
 * Collision direction works either by projecting a centre-to-centre movement line onto the other
 * box, or by comparing swept entry times.
 */
using UnityEngine;

/// <summary>
/// Extension methods to help to calculate the bound of a given collider.
/// </summary>
public static class ColliderHelper
{
    /// <summary>
    /// Tolerance used only by the collider-against-collider IsOverlap, so boxes that touch or miss
    /// by up to one millionth still count as overlapping.
    /// </summary>
    private static readonly float Epsilon = 0.000001f;

    #region Properties

    public static float Width(this Collider2D col)
    {
        return col.bounds.size.x;
    }

    public static float Height(this Collider2D col)
    {
        // A disabled collider's bounds are not used here; only a BoxCollider2D can report a height
        // then, and any other disabled shape gives 0.
        if (col.enabled)
        {
            return col.bounds.size.y;
        }
        else
        {
            var boxCol = col as BoxCollider2D;
            if (boxCol != null)
            {
                return boxCol.size.y;
            }
            return 0;
        }
    }

    public static float Left(this Collider2D col)
    {
        if (col.enabled)
        {
            return col.bounds.min.x;
        }
        else
        {
            // With the collider disabled, the edge comes from the transform; a non-box collider
            // gets the bare position x.
            var left = col.transform.position.x;
            var boxCol = col as BoxCollider2D;
            if (boxCol != null)
            {
                // Example: position 5, size 2, offset 0.5 gives 5 - 1 + 0.5 = 4.5.
                left = left - boxCol.size.x * 0.5f + boxCol.offset.x;
            }
            return left;
        }
    }

    public static float Center(this Collider2D col)
    {
        if (col.enabled)
        {
            return col.bounds.center.x;
        }
        else
        {
            var center = col.transform.position.x;
            var boxCol = col as BoxCollider2D;
            if (boxCol != null)
            {
                center += boxCol.offset.x;
            }
            return center;
        }
    }

    public static float Right(this Collider2D col)
    {
        if (col.enabled)
        {
            return col.bounds.max.x;
        }
        else
        {
            var right = col.transform.position.x;
            var boxCol = col as BoxCollider2D;
            if (boxCol != null)
            {
                // Example: position 5, size 2, offset 0.5 gives 5 + 1 + 0.5 = 6.5, which matches
                // Left's 4.5 plus the width.
                right += boxCol.size.x * 0.5f + boxCol.offset.x;
            }
            return right;
        }
    }

    public static float Bottom(this Collider2D col)
    {
        if (col.enabled)
        {
            return col.bounds.min.y;
        }
        else
        {
            var bottom = col.transform.position.y;
            var boxCol = col as BoxCollider2D;
            if (boxCol != null)
            {
                bottom = bottom - boxCol.size.y * 0.5f + boxCol.offset.y;
            }
            return bottom;
        }
    }

    public static float Top(this Collider2D col)
    {
        if (col.enabled)
        {
            return col.bounds.max.y;
        }
        else
        {
            var top = col.transform.position.y;
            var boxCol = col as BoxCollider2D;
            if (boxCol != null)
            {
                top += boxCol.size.y * 0.5f + boxCol.offset.y;
            }
            return top;
        }
    }

    public static float AdjacentLeft(this Collider2D col)
    {
        // Widens the left edge outward by the shared padding from Configs, so probes start just
        // outside the collider.
        return col.Left() - Configs.CollisionPadding;
    }

    public static float AdjacentRight(this Collider2D col)
    {
        return col.Right() + Configs.CollisionPadding;
    }
    #endregion

    #region Position

    public static bool IsAbove(this Collider2D col, Collider2D other)
    {
        var bounds = col.bounds;
        var otherBounds = other.bounds;
        // Touching edges count as above, because the comparison is not strict.
        return bounds.min.y >= otherBounds.max.y;
    }

    public static bool IsBelow(this Collider2D col, Collider2D other)
    {
        var bounds = col.bounds;
        var otherBounds = other.bounds;
        return bounds.max.y <= otherBounds.min.y;
    }

    /// <summary>
    /// True when col's horizontal span lies fully within other's span; if other is a disabled box,
    /// its span is rebuilt from its transform, and any other disabled shape gives false.
    /// </summary>
    public static bool IsHInside(this Collider2D col, Collider2D other)
    {
        if (other.enabled)
        {
            var bounds = col.bounds;
            var otherBounds = other.bounds;
            return bounds.min.x >= otherBounds.min.x && bounds.max.x <= otherBounds.max.x;
        }
        else
        {
            var boxCol = other as BoxCollider2D;
            if (boxCol != null)
            {
                var bounds = col.bounds;
                var size = boxCol.size;
                var offset = boxCol.offset;
                // The value stored in center is the disabled box's left edge (position minus half
                // width plus offset), so center + size.x is its right edge.
                var center = other.transform.position.x - size.x * 0.5f + offset.x;
                return bounds.min.x >= center && bounds.max.x <= center + size.x;
            }
        }
        return false;
    }

    public static bool IsHOutside(this Collider2D col, Collider2D other)
    {
        if (other.enabled)
        {
            var bounds = col.bounds;
            var otherBounds = other.bounds;
            // Strict comparisons, so spans that only touch are neither inside nor outside.
            return bounds.min.x > otherBounds.max.x || bounds.max.x < otherBounds.min.x;
        }
        else
        {
            var boxCol = other as BoxCollider2D;
            if (boxCol != null)
            {
                var bounds = col.bounds;
                var size = boxCol.size;
                var offset = boxCol.offset;
                var center = other.transform.position.x - size.x * 0.5f + offset.x;
                return bounds.min.x > center + size.x || bounds.max.x < center;
            }
        }
        return false;
    }
    #endregion

    #region Category

    public static bool IsTag(this Collider2D col, string tag)
    {
        return col.tag == tag;
    }

    public static bool IsPlatform(this Collider2D col)
    {
        var collidable = col.GetComponent<ICollidable>();
        // A component whose top is collidable counts as a platform unless it is tagged as an
        // obstacle; otherwise only the Platform tag decides.
        if (collidable != null && collidable.IsCollidableTop() && !col.IsObstacle())
        {
            return true;
        }
        return col.tag == Constants.Platform;
    }

    public static bool IsPlayer(this Collider2D col)
    {
        return col.tag == Constants.Player;
    }

    public static bool IsEnemy(this Collider2D col)
    {
        return col.tag == Constants.Enemy;
    }

    public static bool IsObstacle(this Collider2D col)
    {
        return col.tag == Constants.Obstacle;
    }

    public static bool IsItem(this Collider2D col)
    {
        return col.tag == Constants.Item;
    }

    public static bool IsBlock(this Collider2D col)
    {
        return col.tag == Constants.Block;
    }

    public static bool IsOnewayPlatform(this Collider2D col)
    {
        // Normal platform.
        var platform = col.GetComponent<Platform>();
        if (platform != null)
        {
            return platform.IsOneway();
        }
        return false;
    }

    public static bool IsOneway(this Collider2D col)
    {
        // Normal platform.
        var platform = col.GetComponent<Platform>();
        // A Platform component takes precedence; only without one is an ICollidable checked, which
        // is one-way when just its top collides and neither side does.
        if (platform != null)
        {
            return platform.IsOneway();
        }
        // Collidable block or obstacle.
        var collidable = col.GetComponent<ICollidable>();
        if (collidable != null)
        {
            return collidable.IsCollidableTop() && !collidable.IsCollidableLeft() && !collidable.IsCollidableRight();
        }
        return false;
    }
    #endregion

    #region Box2D Collider

    public static float GetWidth(this BoxCollider2D collider)
    {
        return collider.size.x;
    }

    public static void SetWidth(this BoxCollider2D collider, float width)
    {
        var size = collider.size;
        size.x = width;
        collider.size = size;
    }

    public static float GetHeight(this BoxCollider2D collider)
    {
        return collider.size.y;
    }

    public static void SetHeight(this BoxCollider2D collider, float height)
    {
        var size = collider.size;
        size.y = height;
        collider.size = size;
    }

    public static void Set(this BoxCollider2D collider, float width, float height, float offsetX, float offsetY)
    {
        collider.size = new Vector2(width, height);
        collider.offset = new Vector2(offsetX, offsetY);
    }

    public static void TranslateOffsetX(this BoxCollider2D collider, float deltaX)
    {
        var offset = collider.offset;
        offset.x += deltaX;
        collider.offset = offset;
    }

    public static void TranslateOffsetY(this BoxCollider2D collider, float deltaY)
    {
        var offset = collider.offset;
        offset.y += deltaY;
        collider.offset = offset;
    }

    /// <summary>
    /// Resizes the box while its bottom edge stays put. Example: size.y 2 and offset.y 0 put the
    /// bottom at -1; a new height of 3 moves offset.y to -1 + 1.5 = 0.5.
    /// </summary>
    public static void SetHeightByBottom(this BoxCollider2D collider, float height)
    {
        var size = collider.size;
        var offset = collider.offset;
        var bottom = offset.y - size.y * 0.5f;
        size.y = height;
        offset.y = bottom + height * 0.5f;
        collider.size = size;
        collider.offset = offset;
    }
    #endregion

    #region Bounding Box

    /// <summary>
    /// Same enabled and disabled rules as the single-edge getters; a disabled collider that is not
    /// a box yields all four edges as 0.
    /// </summary>
    public static void GetAABB(this Collider2D col, out float left, out float top, out float right, out float bottom)
    {
        if (col.enabled)
        {
            var bounds = col.bounds;
            left = bounds.min.x;
            top = bounds.max.y;
            right = bounds.max.x;
            bottom = bounds.min.y;
        }
        else
        {
            var position = col.transform.position;
            var boxCol = col as BoxCollider2D;
            if (boxCol != null)
            {
                left = position.x - boxCol.size.x * 0.5f + boxCol.offset.x;
                right = left + boxCol.size.x;
                bottom = position.y - boxCol.size.y * 0.5f + boxCol.offset.y;
                top = bottom + boxCol.size.y;
            }
            else
            {
                left = top = right = bottom = 0;
            }
        }
    }

    /// <summary>
    /// Returns the box shifted back to where it was at lastPosition, with the velocity that moved
    /// it over one fixed step. The exact float comparisons against zero choose the axis-only or
    /// oblique case.
    /// </summary>
    public static void GetSweptAABB(this Collider2D col, Vector3 lastPosition, out float left, out float top, out float right, out float bottom, out float vx, out float vy)
    {
        col.GetAABB(out left, out top, out right, out bottom);

        var position = col.transform.position;
        // The delta movement of x and y.
        var dx = position.x - lastPosition.x;
        var dy = position.y - lastPosition.y;
        // The delta time of last fixed-step.
        var dt = Time.fixedDeltaTime;

        if (dx == 0)
        {
            // Vertical movement.
            vx = 0;
            if (dy == 0)
            {
                vy = 0;
            }
            else
            {
                top -= dy;
                bottom -= dy;
                // Example: dy 0.1 with a fixed step of 0.02 gives vy 5.
                vy = dy / dt;
            }
        }
        else
        {
            left -= dx;
            right -= dx;

            if (dy == 0)
            {
                // Horizontal movement.
                vx = dx / dt;
                vy = 0;
            }
            else
            {
                top -= dy;
                bottom -= dy;

                // Oblique..
                var angle = Mathf.Sqrt(dx * dx + dy * dy);
                var angleInRad = Mathf.Atan2(dy, dx);
                var v = angle / dt;
                vx = v * Mathf.Cos(angleInRad);//衝突箇所の移動量(左or右)
                vy = v * Mathf.Sin(angleInRad);//衝突箇所の移動量(上or下)
            }
        }
    }

    /// <summary>
    /// Reads bounds directly, so unlike the four-edge overload it has no disabled-box fallback.
    /// </summary>
    public static void GetAABB(this Collider2D col, out float left, out float top, out float right)
    {
        var bounds = col.bounds;
        left = bounds.min.x;
        top = bounds.max.y;
        right = bounds.max.x;
    }

    /// <summary>
    /// Grows the bounds by a separate padding on each side; y1 and x1 are the low edges and y2 and
    /// x2 the high ones.
    /// </summary>
    public static void GetAABB(this Collider2D col, float paddingLeft, float paddingTop, float paddingRight, float paddingBottom, out float x1, out float y1, out float x2, out float y2)
    {
        var bounds = col.bounds;
        x1 = bounds.min.x - paddingLeft;
        x2 = bounds.max.x + paddingRight;
        y1 = bounds.min.y - paddingBottom;
        y2 = bounds.max.y + paddingTop;
    }

    /// <summary>
    /// Describes a strip of width range beginning padding to the left of the collider, so x2 is
    /// less than x1; the x-order handling in IsOverlap accepts this order.
    /// </summary>
    public static void GetAABBLeft(this Collider2D col, float padding, float range, out float x1, out float x2, out float y1, out float y2)
    {
        x1 = col.bounds.min.x - padding;
        x2 = x1 - range;
        y1 = col.bounds.min.y;
        y2 = col.bounds.max.y;
    }

    public static void GetAABBRight(this Collider2D col, float padding, float range, out float x1, out float x2, out float y1, out float y2)
    {
        x1 = col.bounds.max.x + padding;
        x2 = x1 + range;
        y1 = col.bounds.min.y;
        y2 = col.bounds.max.y;
    }
    #endregion

    #region Collision

    /// <summary>
    /// Guesses which side col hit collider on when moving from from to col's current position. Pure
    /// horizontal or vertical moves decide directly; oblique moves test a point on the movement
    /// line.
    /// </summary>
    public static Direction GetCollisionDirection(this Collider2D col, Collider2D collider, Vector3 from)
    {
        var to = col.transform.position;
        var result = Direction.None;
        float x1 = from.x;
        float y1 = from.y;
        float x2 = to.x;
        float y2 = to.y;

        if (y1 == y2)
        {
            if (x2 > x1)
            {
                result = Direction.Right;
            }
            else if (x2 < x1)
            {
                result = Direction.Left;
            }
        }
        else if (x1 == x2)
        {
            if (y2 > y1)
            {
                result = Direction.Up;
            }
            else if (y2 < y1)
            {
                result = Direction.Down;
            }
        }
        else
        {
            // These edges are read at the current position, after the move.
            var left = col.Left();
            var top = col.Top();
            var right = col.Right();
            var bottom = col.Bottom();
            var otherLeft = collider.Left();
            var otherTop = collider.Top();
            var otherRight = collider.Right();
            var otherBottom = collider.Bottom();

            // the slope of two central points is a = (y2 - y1) / (x2 - x1).
            var slope = (y2 - y1) / (x2 - x1);
            // and the formula of the line = a * x + b.
            // y1 = a * x1 + b.
            var constant = y1 - slope * x1;

            // Slides x2 by the gap between collider's left edge and col's right edge, so x is
            // col's centre x when its right edge meets collider's left. The line then gives col's
            // centre y at that moment; the move is Up only if col's top is still below collider's
            // bottom there.
            if (x1 < x2)
            {
                result = Direction.Right;
                var x = x2 + otherLeft - right;
                var y = slope * x + constant;

                if (y1 < y2)
                {
                    var temp = y + (top - y2);
                    if (temp < otherBottom)
                    {
                        result = Direction.Up;
                    }
                }
                else
                {
                    var temp = y + (bottom - y2);
                    if (temp > otherTop)
                    {
                        result = Direction.Down;
                    }
                }
            }
            else
            {
                result = Direction.Left;
                // Mirror of the rightward case: col's left edge is placed on collider's right
                // edge.
                var x = x2 + otherRight - left;
                var y = slope * x + constant;

                if (y1 < y2)
                {
                    var temp = y + (top - y2);
                    if (temp < otherBottom)
                    {
                        result = Direction.Up;
                    }
                }
                else
                {
                    var temp = y + (bottom - y2);
                    if (temp > otherTop)
                    {
                        result = Direction.Down;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Both colliders are rewound to their last positions with their per-step velocities, and the
    /// entry-time comparison decides the side.
    /// </summary>
    public static Direction GetCollisionDirection(this Collider2D col, Vector3 lastPos, Collider2D other, Vector3 otherLastPos)
    {
        float left, top, right, bottom, vx, vy;
        col.GetSweptAABB(lastPos, out left, out top, out right, out bottom, out vx, out vy);
        float otherLeft, otherTop, otherRight, otherBottom, otherVX, otherVY;
        other.GetSweptAABB(otherLastPos, out otherLeft, out otherTop, out otherRight, out otherBottom, out otherVX, out otherVY);
        return GetCollisionDirection(left, top, right, bottom, vx, vy, otherLeft, otherTop, otherRight, otherBottom, otherVX, otherVY);
    }

    /// <summary>
    /// Gets the collision direction on a collider with a start point and end point.
    /// </summary>
    /// <returns>The collision direction.</returns>
    /// <param name="left">Left of a collider.</param>
    /// <param name="top">Top of a collider.</param>
    /// <param name="right">Right of a collider.</param>
    /// <param name="bottom">Bottom of a collider.</param>
    /// <param name="vx">Vector x.</param>
    /// <param name="vy">Vector y.</param>
    /// <param name="otherLeft">Other left of another collider.</param>
    /// <param name="otherTop">Other top of another collider.</param>
    /// <param name="otherRight">Other right of another collider.</param>
    /// <param name="otherBottom">Other bottom of another collider.</param>
    /// <param name="otherVx">Other vector x of another collider.</param>
    /// <param name="otherVy">Other vector y of another collider.</param>
    private static Direction GetCollisionDirection(float left, float top, float right, float bottom, float vx, float vy, float otherLeft, float otherTop, float otherRight, float otherBottom, float otherVx, float otherVy)
    {
        // The first collider does not move.
        if (vx == 0 && vy == 0)
        {
            if (otherVx != 0 || otherVy != 0)
            {
                return GetCollisionDirection(otherLeft, otherTop, otherRight, otherBottom, otherVx, otherVy, left, top, right, bottom, vx, vy).Reverse();
            }
            return Direction.None;
        }

        // The gap each box must close along each axis in its direction of travel; each gap is
        // divided by that axis's velocity to give an entry time.
        var dx = vx > 0 ? otherLeft - right : otherRight - left;
        var dy = vy > 0 ? otherBottom - top : otherTop - bottom;
        // A still axis gets float.MinValue so that it never wins; the axis with the later entry
        // time is taken as the side of contact, and a tie goes to the vertical axis.
        var tx = vx == 0 ? float.MinValue : dx / vx;
        var ty = vy == 0 ? float.MinValue : dy / vy;
        // Example: vx 5, right 1, otherLeft 1.5 give tx 0.1; vy -5, bottom 2, otherTop 1.8 give ty
        // 0.04, so the result is Right.
        if (tx > ty)
        {
            return dx > 0 ? Direction.Right : Direction.Left;
        }
        else
        {
            return dy > 0 ? Direction.Up : Direction.Down;
        }
    }

    /// <summary>
    /// Gets x where the to is after collision was handled.
    /// </summary>
    /// <returns>The position where to is after collision.</returns>
    /// <param name="col">Collider col.</param>
    /// <param name="collider">Collider col.</param>
    public static Vector3 GetCollisionPosition(this Collider2D col, Collider2D collider, HDirection direction, float padding = 0)
    {
        var position = col.transform.position;

        switch (direction)
        {
            case HDirection.Left:
                // Moves col so that its left edge sits on collider's right edge plus padding.
                // Example: collider.Right 3.2, col.Left 3, padding 0.01 give x += 0.21.
                position.x += collider.Right() - col.Left() + padding;
                break;

            case HDirection.Right:
                position.x += collider.Left() - col.Right() - padding;
                break;
        }

        return position;
    }
    
    public static Vector3 GetCollisionPosition(this Collider2D col, Collider2D collider, Direction direction, float padding = 0)
    {
        var position = col.transform.position;

        switch (direction)
        {
            case Direction.Left:
                position.x += collider.Right() - col.Left() + padding;
                break;

            case Direction.Right:
                position.x += collider.Left() - col.Right() - padding;
                break;

            case Direction.Up:
                // Up means col hit collider from below, so col's top is placed padding below
                // collider's bottom.
                position.y += collider.Bottom() - col.Top() - padding;
                break;

            case Direction.Down:
                position.y += collider.Top() - col.Bottom() + padding;
                break;
        }
        return position;
    }

    /// <summary>
    /// Here collider is the mover whose target is to, and col is what it hit: each branch shifts to
    /// so that one of collider's edges lands on the opposite edge of col. The direction reports
    /// which way collider was moving into col.
    /// </summary>
    public static Vector3 GetCollisionPosition(this Collider2D col, Vector3 from, Vector3 to, Collider2D collider, out Direction direction)
    {
        direction = Direction.None;

        /* 移動によって、相手の他のものに接触することがあるので、toPositionだけだと、足りない情報がある。
         * fromPostionで、どの方向で、to positionに移動したかを検出して、正しい位置を求めるため。
         * 
         * 例１、toPositionに壁など移動できないところはないので、手前に押し出す。
         *              to           collider
         *  [ col ]     [ col ]     [    ]
         *      >>>
         *  
         * 
         * 例２、斜め移動した時、相手の他の部分も触ってしまうため、toPositionを修正する必要である。
         * 例２－ａ、後ろに押し出すと、落ちる場合は、上に押し出す。
         *        to      collider
         *      [ col ] [      ]
         *      from     
         *      [ col ] [      ]
         *  [      ] [      ]
         *  
         *      >>>のように、２回押し出すと、位置が変わるので、
         *      direction = Direction.Up; toPosition.y = collider.top - collider.height
         *      
         * 例２−ｂ、落ちるとき、
         *  [ col ] [      ]
         *      >>>
         *          to     
         *   [  col   ]  [      ]
         *  こんなケースも考えられるので、向きを考慮して処理する必要である。 
         */

        var result = to;
        float x1 = from.x;
        float y1 = from.y;
        float x2 = to.x;
        float y2 = to.y;

        if (y1 == y2)
        {
            if (x2 > x1)
            {
                // Moving right: shifts x so collider's right edge meets col's left edge.
                result.x += col.Left() - collider.Right();
                direction = Direction.Right;
            }
            else if (x2 < x1)
            {
                result.x += col.Right() - collider.Left();
                direction = Direction.Left;
            }
        }
        else if (x1 == x2)
        {
            if (y2 > y1)
            {
                // Moving up: shifts y so collider's top meets col's bottom.
                result.y += col.Bottom() - collider.Top();
                direction = Direction.Up;
            }
            else if (y2 < y1)
            {
                result.y += col.Top() - collider.Bottom();
                direction = Direction.Down;
            }
        }
        else
        {
            var left = col.Left();
            var top = col.Top();
            var right = col.Right();
            var bottom = col.Bottom();
            var otherLeft = collider.Left();
            var otherTop = collider.Top();
            var otherRight = collider.Right();
            var otherBottom = collider.Bottom();

            // the slope of two central points is a = (y2 - y1) / (x2 - x1).
            var slope = (y2 - y1) / (x2 - x1);
            // and the formula of the line = a * x + b.
            // y1 = a * x1 + b.
            var constant = y1 - slope * x1;

            var x = x2;
            var y = y2;
            if (x1 < x2)
            {
                // Centre x at which collider's right edge touches col's left edge; y follows from
                // the movement line.
                x = x2 + left - otherRight;
                y = slope * x + constant;
                direction = Direction.Right;

                if (y1 < y2)
                {
                    var temp = y + (otherTop - y2);
                    // If collider's top is still below col's bottom at that x, it cannot have hit
                    // the side. The point is recomputed along the same line where the top meets
                    // the bottom, and x is solved back from y.
                    if (temp < bottom)
                    {
                        // 移動後の衝突が再チェックが必要。
                        y = y2 + bottom - otherTop;
                        x = (y - constant) / slope;
                        direction = Direction.Up;
                    }
                }
                else
                {
                    var temp = y + (otherBottom - y2);
                    if (temp > top)
                    {
                        y = y2 + top - otherBottom;
                        x = (y - constant) / slope;
                        direction = Direction.Down;
                    }
                }
            }
            else
            {
                // Leftward mirror: collider's left edge is placed on col's right edge before the
                // same vertical tests.
                x = x2 + right - otherLeft;
                y = slope * x + constant;
                direction = Direction.Left;

                if (y1 < y2)
                {
                    var temp = y + (otherTop - y2);
                    if (temp < bottom)
                    {
                        // 移動後の衝突が再チェックが必要。
                        y = y2 + bottom - otherTop;
                        x = (y - constant) / slope;
                        direction = Direction.Up;
                    }
                }
                else
                {
                    var temp = y + (otherBottom - y2);
                    if (temp > top)
                    {
                        y = y2 + top - otherBottom;
                        x = (y - constant) / slope;
                        direction = Direction.Down;
                    }
                }
            }
            
            result.x = x;
            result.y = y;
        }

        return result;
    }

    /// <summary>
    /// Region test in which y1 must be the lower bound; x1 and x2 may come in either order, so
    /// strips from GetAABBLeft work too. Touching counts as overlap.
    /// </summary>
    public static bool IsOverlap(this Collider2D col, float x1, float y1, float x2, float y2)
    {
        if (col.Top() < y1)
        {
            return false;
        }
        if (col.Bottom() > y2)
        {
            return false;
        }
        if (x1 < x2)
        {
            if (col.Right() < x1)
            {
                return false;
            }
            if (col.Left() > x2)
            {
                return false;
            }
        }
        else
        {
            if (col.Right() < x2)
            {
                return false;
            }
            if (col.Left() > x1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Same test with the region shrunk inward by hPadding on each side and vPadding top and
    /// bottom, so a collider has to reach that far in to count.
    /// </summary>
    public static bool IsOverlap(this Collider2D col, float x1, float y1, float x2, float y2, float hPadding, float vPadding)
    {
        if (col.Top() < y1 + vPadding)
        {
            return false;
        }
        if (col.Bottom() > y2 - vPadding)
        {
            return false;
        }
        if (x1 < x2)
        {
            if (col.Right() < x1 + hPadding)
            {
                return false;
            }
            if (col.Left() > x2 - hPadding)
            {
                return false;
            }
        }
        else
        {
            if (col.Right() < x2 + hPadding)
            {
                return false;
            }
            if (col.Left() > x1 - hPadding)
            {
                return false;
            }
        }
        return true;
    }
    
    public static bool IsOverlap(this Collider2D col, Collider2D other)
    {
        float left, top, right, bottom;
        col.GetAABB(out left, out top, out right, out bottom);
        float otherLeft, otherTop, otherRight, otherBottom;
        other.GetAABB(out otherLeft, out otherTop, out otherRight, out otherBottom);
        // Boxes are separate only if a gap wider than Epsilon exists on some axis.
        if (left > otherRight + Epsilon || right + Epsilon < otherLeft || bottom > otherTop + Epsilon || top + Epsilon < otherBottom)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Tells whether a move by (deltaX, deltaY) brought collider's bottom down onto other's top.
    /// Subtracting the deltas rebuilds the edges from before the move.
    /// </summary>
    public static bool IsCollideBottom(this Collider2D collider, Collider2D other, float deltaX, float deltaY)
    {
        // Top of two colliders, no collside.
        if (collider.Bottom() - deltaY < other.Top())
        {
            return false;
        }

        if (deltaX > 0)
        {
            var right = collider.Right();
            var otherLeft = other.Left();
            // If the leading right edge already reached other's left before the move, it came down
            // from straight above.
            if (right - deltaX >= otherLeft)
            {
                return true;
            }

            var distY = other.Top() - collider.Bottom();
            // Otherwise it extrapolates where the right edge was when the bottom crossed other's
            // top. Example: deltaX 0.2, deltaY -0.4, bottom 0.9, top of other 1.0, right 2.0: 2.0
            // + 0.1 * 0.2 / -0.4 = 1.95, which reaches an otherLeft of 1.85.
            return right + distY * deltaX / deltaY >= otherLeft;
        }
        else
        {
            // Also covers deltaX of zero, using the left edge against other's right.
            var left = collider.Left();
            var otherRight = other.Right();
            if (left - deltaX <= otherRight)
            {
                return true;
            }
            
            var distY = other.Top() - collider.Bottom();
            return left + distY * deltaX / deltaY <= otherRight;
        }
    }
    #endregion
}
