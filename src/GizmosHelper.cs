/*
 * Draws 2D debug shapes with Unity's Gizmos API: lines, dashed lines, rectangles, fills, grids,
 * circles, curves, and boxes taken from colliders, ranges and transforms. Most public overloads
 * pass their work as a lambda to Draw, which swaps Gizmos.color in only for that call and then
 * restores it. Private overloads with the same names do the geometry. A thickness greater than
 * zero is faked by drawing many parallel strokes LineStep apart through the Traverse helpers,
 * while zero or below means one stroke. Dashed lines stretch their gaps so the last dash ends
 * exactly on the endpoint. Everything goes through Gizmos, so calls belong in Unity's gizmo
 * drawing callbacks.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

public static class GizmosHelper {
    private const float DoublePI = Mathf.PI * 2.0f;
    /// <summary>
    /// World-space spacing between the parallel strokes that fake thickness and fill areas, so a
    /// thickness of 0.05 becomes about 6 strokes.
    /// </summary>
    private const float LineStep = 0.01f;
    /// <summary>
    /// Default circle step in degrees, converted to radians inside the private DrawCircle.
    /// </summary>
    private const float AngleStep = 10.0f;
    /// <summary>
    /// Default dash length and the gap after each dash, in world units. Callers that leave out
    /// segment or gap get these values.
    /// </summary>
    private const float DashSegment = 0.4f;
    private const float DashGap = 0.2f;

    private static GUIStyle _textStyle;
    /// <summary>
    /// Built on first access, so GUI.skin is read only when the style is needed; the copy of the
    /// label style is then made bold and cached for later calls.
    /// </summary>
    private static GUIStyle TextStyle {
        get {
            if (_textStyle == null) {
                _textStyle = new GUIStyle(GUI.skin.label);
                _textStyle.fontStyle = FontStyle.Bold;
            }
            return _textStyle;
        }
    }

    /// <summary>
    /// Calls back once for each vertical stroke spread evenly across a band of width thickness
    /// centred on x. numLines + 1 calls cover x - thickness/2 to x + thickness/2. For example,
    /// thickness 0.05 gives numLines 5 and step 0.01, so there are six calls from x - 0.025 to x +
    /// 0.025. A thickness of zero or less gives a single call at x.
    /// </summary>
    private static void TraverseHorizontal(float x, float thickness, Action<float> callback) {
        if (thickness > 0.0f) {
            var numLines = Mathf.RoundToInt(thickness / LineStep);
            var step = thickness / numLines;
            x -= thickness * 0.5f;
            for (var i = 0; i <= numLines; ++i) {
                callback(x);
                x += step;
            }
        } else {
            callback(x);
        }
    }

    /// <summary>
    /// Same as TraverseHorizontal, but it offsets y to fill a horizontal band of height thickness
    /// centred on y.
    /// </summary>
    private static void TraverseVertical(float y, float thickness, Action<float> callback) {
        if (thickness > 0.0f) {
            var numLines = Mathf.RoundToInt(thickness / LineStep);
            var step = thickness / numLines;
            y -= thickness * 0.5f;
            for (var i = 0; i <= numLines; ++i) {
                callback(y);
                y += step;
            }
        } else {
            callback(y);
        }
    }

    /// <summary>
    /// Walks a band of width thickness centred on (x, y) along the direction angle (radians),
    /// calling back with each offset start point. Callers pass the line's angle plus π/2, so the
    /// strokes sit side by side across the line. A thickness of zero or less gives one call at (x,
    /// y).
    /// </summary>
    private static void TraverseDiagonal(float x, float y, float angle, float thickness, Action<float, float> callback) {
        if (thickness > 0.0f) {
            var sin = Mathf.Sin(angle);
            var cos = Mathf.Cos(angle);
            var numSteps = Mathf.RoundToInt(thickness / LineStep);
            var step = thickness / numSteps;
            var stepX = step * cos;
            var stepY = step * sin;
            x -= thickness * 0.5f * cos;
            y -= thickness * 0.5f * sin;
            for (var i = 0; i <= numSteps; ++i) {
                callback(x, y);
                x += stepX;
                y += stepY;
            }
        } else {
            callback(x, y);
        }
    }

    private static void DrawHLine(float y, float x1, float x2) {
        Gizmos.DrawLine(new Vector3(x1, y, 0.0f), new Vector3(x2, y, 0.0f));
    }

    /// <summary>
    /// Thick horizontal line: one full-length stroke per y offset from TraverseVertical.
    /// </summary>
    private static void DrawHLine(float y, float x1, float x2, float thickness) {
        if (thickness > 0.0f) {
            TraverseVertical(y, thickness, (float y2) => {
                Gizmos.DrawLine(new Vector3(x1, y2, 0.0f), new Vector3(x2, y2, 0.0f));
            });
        } else {
            Gizmos.DrawLine(new Vector3(x1, y, 0.0f), new Vector3(x2, y, 0.0f));
        }
    }

    private static void DrawVLine(float x, float y1, float y2) {
        Gizmos.DrawLine(new Vector3(x, y1, 0.0f), new Vector3(x, y2, 0.0f));
    }

    /// <summary>
    /// Thick vertical line: one full-length stroke per x offset from TraverseHorizontal.
    /// </summary>
    private static void DrawVLine(float x, float y1, float y2, float thickness) {
        if (thickness > 0.0f) {
            TraverseHorizontal(x, thickness, (float x2) => {
                Gizmos.DrawLine(new Vector3(x2, y1, 0.0f), new Vector3(x2, y2, 0.0f));
            });
        } else {
            Gizmos.DrawLine(new Vector3(x, y1, 0.0f), new Vector3(x, y2, 0.0f));
        }
    }

    private static void DrawLine(float x1, float y1, float x2, float y2) {
        Gizmos.DrawLine(new Vector3(x1, y1, 0.0f), new Vector3(x2, y2, 0.0f));
    }

    /// <summary>
    /// Exactly vertical or horizontal lines take the H/V paths, which only shift one coordinate.
    /// Any other slope offsets both start and end along the perpendicular and keeps the same delta.
    /// For (0,0) to (1,1), the angle is π/4 + π/2, so strokes shift along about (-0.707, 0.707).
    /// </summary>
    private static void DrawLine(float x1, float y1, float x2, float y2, float thickness) {
        if (thickness > 0.0f) {
            if (x1 == x2) {
                DrawVLine(x1, y1, y2, thickness);
            } else if (y1 == y2) {
                DrawHLine(y1, x1, x2, thickness);
            } else {
                var deltaX = x2 - x1;
                var deltaY = y2 - y1;
                var angle = Mathf.Atan2(deltaY, deltaX) + Mathf.PI * 0.5f;
                TraverseDiagonal(x1, y1, angle, thickness, (float x, float y) => {
                    Gizmos.DrawLine(new Vector3(x, y, 0.0f), new Vector3(x + deltaX, y + deltaY, 0.0f));
                });
            }
        }
        else {
            Gizmos.DrawLine(new Vector3(x1, y1, 0), new Vector3(x2, y2, 0));
        }
    }

    /// <summary>
    /// count is how many dash-plus-gap steps fit before the last dash, truncated toward zero. The
    /// leftover length is spread over the gaps so the last dash lands on x2. For length 2, segment
    /// 0.4 and gap 0.2: step 0.6, count 2, leftover 0.4, gap 0.4. That gives dashes at 0–0.4 and
    /// 0.8–1.2 and a final dash at 1.6–2.0.
    /// </summary>
    private static void DrawHDashLine(float y, float x1, float x2, float segment, float gap, float thickness) {
        var length = Mathf.Abs(x2 - x1);
        var step = segment + gap;
        var count = (int)((length - segment) / step);
        gap += (length - segment - step * count) / count;
        // Negating both lengths makes the same walk run leftward when x1 is to the right of x2.
        if (x1 > x2) {
            segment = -segment;
            gap = -gap;
        }
        TraverseVertical(y, thickness, (float y2) => {
            var to = new Vector3(x1, y2, 0.0f);
            var from = to;
            for (var i = 0; i < count; i++) {
                to.x = from.x + segment;
                Gizmos.DrawLine(from, to);
                from.x = to.x + gap;
            }
            // The final dash is drawn straight to x2 rather than by adding segment, so float drift
            // never leaves the end short or long.
            to.x = x2;
            Gizmos.DrawLine(from, to);
        });
    }

    /// <summary>
    /// Vertical twin of DrawHDashLine: the same count and gap stretching along y, with strokes
    /// repeated across the thickness band along x.
    /// </summary>
    private static void DrawVDashLine(float x, float y1, float y2, float segment, float gap, float thickness) {
        var length = Mathf.Abs(y2 - y1);
        var step = segment + gap;
        var count = (int)((length - segment) / step);
        gap += (length - segment - step * count) / count;
        if (y1 > y2) {
            segment = -segment;
            gap = -gap;
        }
        TraverseHorizontal(x, thickness, (float x2) => {
            var to = new Vector3(x2, y1, 0);
            var from = to;
            for (var i = 0; i < count; i++) {
                to.y = from.y + segment;
                Gizmos.DrawLine(from, to);
                from.y = to.y + gap;
            }
            to.y = y2;
            Gizmos.DrawLine(from, to);
        });
    }

    /// <summary>
    /// General dashed line at any angle. Dash and gap lengths are split into x and y parts from the
    /// line's direction. The whole dash pattern is then repeated at each perpendicular offset from
    /// TraverseDiagonal to give it thickness. Each repeat ends its last dash at its own start plus
    /// the full delta.
    /// </summary>
    private static void DrawDashLine(float x1, float y1, float x2, float y2, float segment, float gap, float thickness) {
        var deltaX = x2 - x1;
        var deltaY = y2 - y1;
        var angle = Mathf.Atan2(deltaY, deltaX);
        var sin = Mathf.Sin(angle);
        var cos = Mathf.Cos(angle);
        var length = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);
        var step = segment + gap;
        var count = (int)((length - segment) / step);
        gap += (length - segment - step * count) / count;
        var segmentX = segment * cos;
        var segmentY = segment * sin;
        var gapX = gap * cos;
        var gapY = gap * sin;
        TraverseDiagonal(x1, y1, angle + Mathf.PI * 0.5f, thickness, (float x, float y) => {
            var from = new Vector3(x, y, 0.0f);
            var to = from;
            for (int i = 0; i < count; i++) {
                to.x = from.x + segmentX;
                to.y = from.y + segmentY;
                Gizmos.DrawLine(from, to);
                from.x = to.x + gapX;
                from.y = to.y + gapY;
            }
            to.x = x + deltaX;
            to.y = y + deltaY;
            Gizmos.DrawLine(from, to);
        });
    }

    /// <summary>
    /// This overload and the matching V, dash and plain variants below pass -1 as thickness, so
    /// only one stroke is drawn.
    /// </summary>
    public static void DrawHLine(float y, float x1, float x2, Color? color = null) {
        Draw(color, () => {
            DrawHLine(y, x1, x2, -1.0f);
        });
    }

    public static void DrawHLine(float y, float x1, float x2, float thickness, Color? color = null) {
        Draw(color, () => {
            DrawHLine(y, x1, x2, thickness);
        });
    }

    public static void DrawVLine(float x, float y1, float y2, Color? color = null) {
        Draw(color, () => {
            DrawVLine(x, y1, y2, -1.0f);
        });
    }

    public static void DrawVLine(float x, float y1, float y2, float thickness, Color? color = null) {
        Draw(color, () => {
            DrawVLine(x, y1, y2, thickness);
        });
    }

    /// <summary>
    /// Draws in the z = 0 plane. The Vector3 overload below keeps the caller's z values instead.
    /// </summary>
    public static void DrawLine(float x1, float y1, float x2, float y2, Color? color = null) {
        Draw(color, () => {
            Gizmos.DrawLine(new Vector3(x1, y1, 0), new Vector3(x2, y2, 0));
        });
    }

    public static void DrawLine(float x1, float y1, float x2, float y2, float thickness, Color? color = null) {
        Draw(color, () => {
            DrawLine(x1, y1, x2, y2, thickness);
        });
    }

    public static void DrawLine(Vector3 from, Vector3 to, Color? color = null) {
        Draw(color, () => {
            Gizmos.DrawLine(from, to);
        });
    }

    /// <summary>
    /// Only x and y of the endpoints are used. The thick line is rebuilt at z = 0.
    /// </summary>
    public static void DrawLine(Vector3 from, Vector3 to, float thickness, Color? color = null) {
        Draw(color, () => {
            DrawLine(from.x, from.y, to.x, to.y, thickness);
        });
    }

    public static void DrawHDashLine(float y, float x1, float x2, Color? color = null) {
        Draw(color, () => {
            DrawHDashLine(y, x1, x2, DashSegment, DashGap, -1.0f);
        });
    }

    public static void DrawHDashLine(float y, float x1, float x2, float thickness, Color? color = null) {
        Draw(color, () => {
            DrawHDashLine(y, x1, x2, DashSegment, DashGap, thickness);
        });
    }

    public static void DrawVDashLine(float x, float y1, float y2, Color? color = null) {
        Draw(color, () => {
            DrawVDashLine(x, y1, y2, DashSegment, DashGap, -1.0f);
        });
    }

    public static void DrawVDashLine(float x, float y1, float y2, float thickness, Color? color = null) {
        Draw(color, () => {
            DrawVDashLine(x, y1, y2, DashSegment, DashGap, thickness);
        });
    }

    public static void DrawDashLine(float x1, float y1, float x2, float y2, Color? color = null) {
        Draw(color, () => {
            DrawDashLine(x1, y1, x2, y2, DashSegment, DashGap, -1.0f);
        });
    }

    public static void DrawDashLine(float x1, float y1, float x2, float y2, float thickness, Color? color = null) {
        Draw(color, () => {
            DrawDashLine(x1, y1, x2, y2, DashSegment, DashGap, thickness);
        });
    }

    /// <summary>
    /// A negative thickness draws a single-stroke outline. Zero or above draws each edge as count
    /// strokes stepping +LineStep from the edge minus half the thickness. For example, thickness
    /// 0.04 gives count 5 and padding 0.02, so strokes run from y - 0.02 to y + 0.02. Horizontal
    /// bands are widened by padding so they cover the corners, and vertical bands are shortened by
    /// it. null is passed as color so the caller's Gizmos.color stays in effect.
    /// </summary>
    private static void DrawRect(float x1, float y1, float x2, float y2, float thickness) {
        if (thickness < 0.0f) {
            var p1 = new Vector3(x1, y1);
            var p2 = new Vector3(x1, y2);
            var p3 = new Vector3(x2, y2);
            var p4 = new Vector3(x2, y1);
            Gizmos.DrawLine(p1, p2);
            Gizmos.DrawLine(p2, p3);
            Gizmos.DrawLine(p3, p4);
            Gizmos.DrawLine(p4, p1);
        } else {
            var count = Mathf.RoundToInt(thickness / LineStep) + 1;
            var padding = thickness * 0.5f;
            DrawHLines(y1 - padding, x1 - padding, x2 + padding, count, null);
            DrawHLines(y2 - padding, x1 - padding, x2 + padding, count, null);
            DrawVLines(x1 - padding, y1 + padding, y2 - padding, count, null);
            DrawVLines(x2 - padding, y1 + padding, y2 - padding, count, null);
        }
    }

    /// <summary>
    /// Fills the rectangle with strokes LineStep apart, sweeping across the shorter side to draw
    /// fewer lines. A 0.5 × 2 box gets about 50 vertical strokes instead of 200 horizontal ones.
    /// The sweep coordinate is swapped into ascending order so the loop runs. A final stroke at the
    /// far edge closes the gap the loop can leave.
    /// </summary>
    private static void FillRect(float x1, float y1, float x2, float y2) {
        if (Mathf.Abs(x2 - x1) < Mathf.Abs(y2 - y1)) {
            if (x1 > x2) {
                var temp = x1;
                x1 = x2;
                x2 = temp;
            }
            var from = new Vector3(0.0f, y1, 0.0f);
            var to = new Vector3(0.0f, y2, 0.0f);
            for (var x = x1; x < x2; x += LineStep) {
                from.x = to.x = x;
                Gizmos.DrawLine(from, to);
            }
            from.x = to.x = x2;
            Gizmos.DrawLine(from, to);
        }
        else {
            if (y1 > y2) {
                var temp = y1;
                y1 = y2;
                y2 = temp;
            }
            var from = new Vector3(x1, 0.0f, 0.0f);
            var to = new Vector3(x2, 0.0f, 0.0f);
            for (var y = y1; y < y2; y += LineStep) {
                from.y = to.y = y;
                Gizmos.DrawLine(from, to);
            }
            from.y = to.y = y2;
            Gizmos.DrawLine(from, to);
        }
    }

    /// <summary>
    /// Draws rows + 1 horizontal and columns + 1 vertical lines, starting from originPos. With rows
    /// 2 and cellHeight 1, the horizontal lines sit at y1, y1 + 1 and y1 + 2. Lines are drawn at z
    /// = 0 whatever originPos.z is.
    /// </summary>
    private static void DrawGrid(Vector3 originPos, int rows, int columns, float cellWidth, float cellHeight) {
        var gridWidth = cellWidth * columns;
        var gridHeight = cellHeight * rows;

        var x1 = originPos.x;
        var x2 = x1 + gridWidth;
        var y1 = originPos.y;
        var y2 = y1 + gridHeight;

        var to = Vector3.zero;
        var from = Vector3.zero;

        from.x = x1;
        to.x = x2;
        var y = y1;
        for (var i = 0; i <= rows; i++) {
            from.y = to.y = y;
            Gizmos.DrawLine(from, to);
            y += cellHeight;
        }
        from.y = y1;
        to.y = y2;
        var x = x1;
        for (var i = 0; i <= columns; i++) {
            from.x = to.x = x;
            Gizmos.DrawLine(from, to);
            x += cellWidth;
        }
    }

    /// <summary>
    /// Approximates the circle with chords from angle 0 counter-clockwise. The last chord snaps
    /// back to the start point so the outline closes. The default 10° step gives about 36 chords.
    /// angleStep must be positive, because the loop only stops once the summed angle reaches 2π.
    /// </summary>
    private static void DrawCircle(Vector3 center, float radius, float angleStep) {
        angleStep *= Mathf.Deg2Rad;
        var from = new Vector3(center.x + radius, center.y, center.z);
        var to = Vector3.zero;
        var vertex = 0.0f;
        while (true) {
            vertex += angleStep;
            if (vertex < DoublePI) {
                to.x = center.x + Mathf.Cos(vertex) * radius;
                to.y = center.y + Mathf.Sin(vertex) * radius;
                Gizmos.DrawLine(from, to);
                from = to;
            } else {
                to.x = center.x + radius;
                to.y = center.y;
                Gizmos.DrawLine(from, to);
                break;
            }
        }
    }

    /// <summary>
    /// Traces a jump arc from transform.position in steps of timeStep. x advances by
    /// SpeedX·timeStep, and "time" is the summed velocity divided by height. The height above the
    /// start is 4·height·time·(1 − time), which is 0 at time 0 and 1 and peaks at height when time
    /// is 0.5. For height 2, time 0.25 gives 1.5. y moves only by the change from the previous
    /// offset.
    /// </summary>
    private static void DrawParabola(Transform transform, Parabola2 parabola, bool isDown, float timeStep) {
        var distance = parabola.Distance;
        var height = parabola.Height;
        // Nothing is drawn for a flat or zero-length arc.
        if (distance <= 0 || height <= 0) {
            return;
        }

        var speedX = parabola.SpeedX;
        var speedY = parabola.SpeedY;
        var srcPos = transform.position;
        var dstPos = srcPos;
        var last = srcPos;
        var current = last;

        // velocity与位移
        var velocity = 0.0f;
        var offset = 0.0f;
        if (isDown) {
            // 从高处落下
            dstPos.y -= height;
            // Starting at time 0.5 with offset equal to height begins at the apex, so only the
            // falling half is drawn. It covers half the distance and ends height below the start.
            velocity = height * 0.5f;
            offset = height;
        }

        // 从左往右运动
        if (transform.localScale.x > 0.0f) {
            dstPos.x += isDown ? (distance * 0.5f) : (distance);
            while (true) {
                current.x += parabola.SpeedX * timeStep;
                if (current.x >= dstPos.x) {
                    // The last chord goes straight to dstPos, so the drawn arc always ends at the
                    // computed destination.
                    Gizmos.DrawLine(last, dstPos);
                    break;
                }
                velocity += speedY * timeStep;
                var time = velocity / height;
                var criticalOffset = height * 4.0f * time * (1 - time);
                current.y += (criticalOffset - offset);
                offset = criticalOffset;
                Gizmos.DrawLine(last, current);
                last = current;
            }
        }
        // 从右往左运动
        else {
            dstPos.x -= isDown ? (distance * 0.5f) : (distance);
            while (true) {
                current.x -= parabola.SpeedX * timeStep;
                if (current.x <= dstPos.x) {
                    Gizmos.DrawLine(last, dstPos);
                    break;
                }
                velocity += speedY * timeStep;
                var time = velocity / height;
                var criticalOffset = height * 4.0f * time * (1 - time);
                current.y += (criticalOffset - offset);
                offset = criticalOffset;
                Gizmos.DrawLine(last, current);
                last = current;
            }
        }

    }

    /// <summary>
    /// With a color, Gizmos.color is saved, replaced for the callback, and then restored. Nested
    /// calls with their own color hand back the outer color. A null color runs the callback with
    /// whatever color is current.
    /// </summary>
    private static void Draw(Color? color, Action callback) {
        if (color.HasValue) {
            var temp = Gizmos.color;
            Gizmos.color = color.Value;
            callback();
            Gizmos.color = temp;
        } else {
            callback();
        }
    }

    /// <summary>
    /// A point is a circle of radius 0.05 at the default step.
    /// </summary>
    public static void DrawPoint(Vector3 position, Color? color = null) {
        DrawCircle(position, 0.05f, AngleStep, color);
    }

    /// <summary>
    /// Converts two points into a start, an angle in degrees and a length for the overload below.
    /// That overload turns the angle back into radians. Thickness is not supported here.
    /// </summary>
    public static void DrawDashLine(Vector3 from, Vector3 to, float segment = DashSegment, float gap = DashGap, Color? color = null) {
        var deltaX = to.x - from.x;
        var deltaY = to.y - from.y;
        var length = Mathf.Sqrt(deltaX * deltaX + deltaY * deltaY);
        DrawDashLine(from, Mathf.Atan2(deltaY, deltaX) * Mathf.Rad2Deg, length, segment, gap, color);
    }

    /// <summary>
    /// Uses the same dash count and gap stretching as the private dashed lines. The last dash is
    /// drawn to start plus direction times length, so it ends exactly there. z is taken from start
    /// for every point.
    /// </summary>
    public static void DrawDashLine(Vector3 start, float angle, float length, float segment = DashSegment, float gap = DashGap, Color? color = null) {
        Draw(color, () => {
            angle *= Mathf.Deg2Rad;
            var sin = Mathf.Sin(angle);
            var cos = Mathf.Cos(angle);
            var step = segment + gap;
            var count = (int)((length - segment) / step);
            gap += (length - segment - step * count) / count;
            var from = start;
            var to = from;
            for (int i = 0; i < count; i++) {
                to.x = from.x + cos * segment;
                to.y = from.y + sin * segment;
                Gizmos.DrawLine(from, to);
                from.x = to.x + cos * gap;
                from.y = to.y + sin * gap;
            }
            to.x = start.x + cos * length;
            to.y = start.y + sin * length;
            Gizmos.DrawLine(from, to);
        });
    }

    /// <summary>
    /// A positive count stacks lines upward from y, LineStep apart: count 3 at y 1 gives 1.00, 1.01
    /// and 1.02. A negative count stacks downward, and zero draws nothing. The inner call matches
    /// the private three-argument overload, so no nested color change happens.
    /// </summary>
    public static void DrawHLines(float y, float x1, float x2, int count, Color? color = null) {
        Draw(color, () => {
            if (count > 0) {
                for (var i = 0; i < count; ++i) {
                    DrawHLine(y, x1, x2);
                    y += LineStep;
                }
            } else if (count < 0) {
                for (var i = 0; i < -count; ++i) {
                    DrawHLine(y, x1, x2);
                    y -= LineStep;
                }
            }
        });
    }

    /// <summary>
    /// Vertical counterpart of DrawHLines: the sign of count picks rightward or leftward stacking
    /// along x.
    /// </summary>
    public static void DrawVLines(float x, float y1, float y2, int count, Color? color = null) {
        Draw(color, () => {
            if (count > 0) {
                for (var i = 0; i < count; ++i) {
                    DrawVLine(x, y1, y2);
                    x += LineStep;
                }
            } else if (count < 0) {
                for (var i = 0; i < -count; ++i) {
                    DrawVLine(x, y1, y2);
                    x -= LineStep;
                }
            }
        });
    }

    /// <summary>
    /// Defaults to arms 0.3 long and 0.05 thick.
    /// </summary>
    public static void DrawCross(Vector3 position, Color? color = null) {
        DrawCross(position, 0.3f, 0.05f, color);
    }

    /// <summary>
    /// Both arms are centred on position and drawn as thick lines, so each arm extends halfLength
    /// either side.
    /// </summary>
    public static void DrawCross(Vector3 position, float length, float thickness, Color? color = null) {
        Draw(color, () => {
            var x = position.x;
            var y = position.y;
            var halfLength = length * 0.5f;
            DrawHLine(y, x - halfLength, x + halfLength, thickness);
            DrawVLine(x, y - halfLength, y + halfLength, thickness);
        });
    }

    public static void DrawRect(float x1, float y1, float x2, float y2, Color? color = null, float thickness = -1.0f) {
        Draw(color, () => {
            DrawRect(x1, y1, x2, y2, thickness);
        });
    }

    /// <summary>
    /// Each edge is dashed on its own with the same stretching, so every edge's dashes end exactly
    /// on the corners.
    /// </summary>
    public static void DrawDashRect(float x1, float y1, float x2, float y2, float segment = DashSegment, float gap = DashGap, Color? color = null) {
        Draw(color, () => {
            DrawHDashLine(y1, x1, x2, segment, gap, -1.0f);
            DrawHDashLine(y2, x1, x2, segment, gap, -1.0f);
            DrawVDashLine(x1, y1, y2, segment, gap, -1.0f);
            DrawVDashLine(x2, y1, y2, segment, gap, -1.0f);
        });
    }

    public static void FillRect(float x1, float y1, float x2, float y2, Color? color = null) {
        Draw(color, () => {
            FillRect(x1, y1, x2, y2);
        });
    }

    public static void DrawGrid(Vector3 originPos, int rows, int columns, float cellWidth, float cellHeight, Color? color = null) {
        Draw(color, () => {
            DrawGrid(originPos, rows, columns, cellWidth, cellHeight);
        });
    }

    /// <summary>
    /// angleStep is in degrees.
    /// </summary>
    public static void DrawCircle(Vector3 center, float radius, float angleStep = AngleStep, Color? color = null) {
        Draw(color, () => {
            DrawCircle(center, radius, angleStep);
        });
    }

    /// <summary>
    /// The default timeStep of 0.02 sets the chord spacing along the arc.
    /// </summary>
    public static void DrawParabola(Transform transform, Parabola2 parabola, bool isDown = false, float timeStep = 0.02f, Color? color = null) {
        Draw(color, () => {
            DrawParabola(transform, parabola, isDown, timeStep);
        });
    }

    /// <summary>
    /// Only the x–y footprint of the bounds is outlined.
    /// </summary>
    public static void DrawBounds(Bounds bounds, Color? color = null) {
        DrawRect(bounds.min.x, bounds.min.y, bounds.max.x, bounds.max.y, color);
    }

    /// <summary>
    /// The corners come from the collider's GetAABB result and go to DrawRect, which also honours
    /// thickness.
    /// </summary>
    public static void DrawCollider(Collider2D collider, Color? color = null, float thickness = -1.0f) {
        float left, bottom, right, top;
        collider.GetAABB(out left, out bottom, out right, out top);
        DrawRect(left, top, right, bottom, color, thickness);
    }

    /// <summary>
    /// Draws the box's two diagonals as an X.
    /// </summary>
    public static void DrawCrossCollider(Collider2D collider, Color? color = null) {
        float left, bottom, right, top;
        collider.GetAABB(out left, out bottom, out right, out top);
        DrawLine(new Vector3(left, top), new Vector3(right, bottom), color);
        DrawLine(new Vector3(left, bottom), new Vector3(right, top), color);
    }

    public static void FillCollider(Collider2D collider, Color? color = null) {
        float left, bottom, right, top;
        collider.GetAABB(out left, out bottom, out right, out top);
        FillRect(left, top, right, bottom, color);
    }

    /// <summary>
    /// Grows the collider's box by padding on every side before outlining it.
    /// </summary>
    public static void DrawCollider(Collider2D collider, float padding, Color? color = null) {
        DrawRect(collider.Left() - padding, collider.Bottom() - padding, collider.Right() + padding, collider.Top() + padding, color);
    }

    /// <summary>
    /// Mirrors the offset when the transform faces left, so the box flips with the sprite. For
    /// position (2,0), size (1,2), offset (0.5,0) and scale x −1, the box spans x 1..2 and y −1..1.
    /// </summary>
    public static void DrawCollider(Transform transform, Vector2 size, Vector2 offset, Color? color = null) {
        var position = transform.position;
        if (transform.localScale.x < 0.0f) {
            offset.x *= -1.0f;
        }
        var left = position.x + offset.x - size.x * 0.5f;
        var bottom = position.y + offset.y - size.y * 0.5f;
        var right = left + size.x;
        var top = bottom + size.y;
        DrawRect(left, bottom, right, top, color);
    }

    public static void DrawDetectRange(Transform transform, DetectRange detectRange, Color? color = null) {
        float xmin, ymin, xmax, ymax;
        detectRange.GetAABB(transform, out xmin, out ymin, out xmax, out ymax);
        DrawRect(xmin, ymin, xmax, ymax, color);
    }

    public static void DrawAttackRange(Transform transform, AttackRange attackRange, Color? color = null) {
        float xmin, ymin, xmax, ymax;
        attackRange.GetAABB(transform, out xmin, out ymin, out xmax, out ymax);
        DrawRect(xmin, ymin, xmax, ymax, color);
    }

    /// <summary>
    /// Fills the range box, then outlines it in the same color. The attack-range version below does
    /// the same.
    /// </summary>
    public static void FillDetectRange(Transform transform, DetectRange detectRange, Color? color = null) {
        float xmin, ymin, xmax, ymax;
        detectRange.GetAABB(transform, out xmin, out ymin, out xmax, out ymax);
        FillRect(xmin, ymin, xmax, ymax, color);
        DrawRect(xmin, ymin, xmax, ymax, color);
    }

    public static void FillAttackRange(Transform transform, AttackRange attackRange, Color? color = null) {
        float xmin, ymin, xmax, ymax;
        attackRange.GetAABB(transform, out xmin, out ymin, out xmax, out ymax);
        FillRect(xmin, ymin, xmax, ymax, color);
        DrawRect(xmin, ymin, xmax, ymax, color);
    }

    /// <summary>
    /// Samples the quadratic Bézier (1−s)²·start + 2s(1−s)·control + s²·end at s = 1/n … (n−1)/n.
    /// It then draws the last chord to end, giving segmentCount chords. With 4 segments, s = 0.5
    /// weighs the points 0.25, 0.5 and 0.25. Interior points are placed at z = 0.
    /// </summary>
    public static void DrawQuadBezier(Vector3 start, Vector3 control, Vector3 end, int segmentCount = 32, Color? color = null) {
        Draw(color, () => {
            var p1 = start;
            var p2 = Vector3.zero;
            var step = 1.0f / segmentCount;
            var s = 0.0f;
            for (int i = 1; i < segmentCount; i++) {
                s += step;
                var s1 = (1 - s) * (1 - s);
                var s2 = 2 * (s - s * s);
                var s3 = s * s;
                p2 = new Vector3(s1 * start.x + s2 * control.x + s3 * end.x, s1 * start.y + s2 * control.y + s3 * end.y);
                Gizmos.DrawLine(p1, p2);
                p1 = p2;
            }
            Gizmos.DrawLine(p1, end);

            float radius = 0.05f;
            // Marks the three defining points in magenta. The nested Draw restores the outer color
            // afterwards.
            var VIPColor = Color.magenta;
            DrawCircle(start, radius, AngleStep, VIPColor);
            DrawCircle(control, radius, AngleStep, VIPColor);
            DrawCircle(end, radius, AngleStep, VIPColor);
        });
    }

    /// <summary>
    /// Returns early when the collider is null. Otherwise it draws in green one edge line of the
    /// collider's box for each side the collidable reports as collidable.
    /// </summary>
    public static void DrawColliable(Collider2D collider, ICollidable collidable) {
        if (collider == null) {
            return;
        }
        Draw(Color.green, () => {
            float left, bottom, right, top;
            collider.GetAABB(out left, out bottom, out right, out top);
            if (collidable.IsCollidableLeft()) {
                DrawVLine(left, top, bottom);
            }
            if (collidable.IsCollidableTop()) {
                DrawHLine(bottom, left, right);
            }
            if (collidable.IsCollidableRight()) {
                DrawVLine(right, top, bottom);
            }
            if (collidable.IsCollidableBottom()) {
                DrawHLine(top, left, right);
            }
        });
    }
}
