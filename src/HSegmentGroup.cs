/*
 * Keeps horizontal segments sorted by Y, ascending or descending as chosen at construction, along
 * with the combined x extent of all of them. Add widens that extent and inserts each segment at
 * its sorted place. GetY then looks for the first segment in sort order at or past the point's y
 * that covers its x, and returns the caller's default when none does.
 */
using System.Collections.Generic;
using UnityEngine;

public class HSegmentGroup
{
    #region Fields

    private List<HSegmentElement> _segments;
    private bool _isAscending = false;

    private float _x1;
    private float _x2;

    #endregion Fields

    #region Constructor

    public HSegmentGroup(int capacity, bool ascending)
    {
        _segments = new List<HSegmentElement>(capacity);
        _isAscending = ascending;

        // Starts inverted so the first Add sets both ends. Before any Add, every finite x fails
        // GetY's range test, which also keeps GetY from indexing an empty list.
        _x1 = float.MaxValue;
        _x2 = float.MinValue;
    }

    #endregion Constructor

    #region Properties

    public float X1
    {
        get { return _x1; }
    }

    public float X2
    {
        get { return _x2; }
    }

    public HSegmentGroup Prev { get; set; }

    public HSegmentGroup Next { get; set; }

    #endregion Properties

    /// <summary>
    /// 将线段添加到FieldGroup中并根据Y值排序
    /// </summary>
    public void Add(HSegmentElement segment)
    {
        // The extent is the hull of all segments, so gaps between segments still fall inside
        // X1..X2.
        if (segment.X1 < _x1)
            _x1 = segment.X1;
        if (segment.X2 > _x2)
            _x2 = segment.X2;

        int count = _segments.Count;
        if (count == 0)
        {
            _segments.Add(segment);
        }
        else
        {
            // 依次将Y值不同的放置在升序或降序的位置上
            float y = segment.Y;
            // Ascending: equal Y values go after the existing ones, so equal heights keep
            // insertion order. Example: with Y 1,3,5, a new 3 reaches the loop and is inserted
            // before 5, giving 1,3,3,5.
            if (_isAscending)
            {
                //在_segments中Y最大的元素的下面
                if (y >= _segments[count - 1].Y)
                {
                    _segments.Add(segment);
                }
                else
                {
                    // The loop always inserts, because this branch runs only when y is below the
                    // last element.
                    for (int i = 0; i < count; ++i)
                    {
                        //在这个元素的上面
                        if (y < _segments[i].Y)
                        {
                            _segments.Insert(i, segment);
                            break;
                        }
                    }
                }
            }
            else
            {
                //在_segments中Y最小的元素的上面
                if (y <= _segments[count - 1].Y)
                {
                    _segments.Add(segment);
                }
                else
                {
                    // Descending mirror: the segment goes before the first element with a smaller
                    // Y. An insert always happens, because y is above the last element here.
                    for (int i = 0; i < count; ++i)
                    {
                        //在这个元素的下面
                        if (y > _segments[i].Y)
                        {
                            _segments.Insert(i, segment);
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 根据传入的位置获取最靠近该位置的Y值，如果不存在该位置则返回defaultY
    /// </summary>
    public float GetY(Vector3 position, float defaultY)
    {
        // 不在本group的X范围内
        var x = position.x;
        // Outside the combined extent no segment can contain x, so no search is needed.
        if (x < _x1 || x > _x2)
            return defaultY;

        var y = position.y;
        int count = _segments.Count;
        if (_isAscending)
        {
            // Y值比最大值还大，不在本group上
            if (y > _segments[count - 1].Y)
            {
                return defaultY;
            }

            // Segments below the point are skipped, so the result is the lowest one at or above y
            // that covers x.
            for (int i = 0; i < count; ++i)
            {
                var seg = _segments[i];
                if (seg.Y < y)
                    continue;

                if (seg.Contains(x))
                {
                    return seg.Y;
                }
            }
        }
        else
        {
            if (y < _segments[count - 1].Y)
            {
                return defaultY;
            }

            // Descending mirror: segments above y are skipped, so the first match is the highest
            // segment at or below y that covers x. Example: with Y 8,5,2 and a point at y 6, 8 is
            // skipped, 5 is returned if it covers x, and otherwise 2.
            for (int i = 0; i < count; ++i)
            {
                var segment = _segments[i];
                if (segment.Y > y)
                    continue;

                if (segment.Contains(x))
                {
                    return segment.Y;
                }
            }
        }

        // Reached when x lies in a gap inside the extent, or when no segment on the right side of
        // y covers it.
        return defaultY;
    }

    public void OnDrawGizmos(Color color)
    {
        int count = _segments == null ? 0 : _segments.Count;
        for (int i = 0; i < count; ++i)
        {
            // Every segment is drawn at its own Y in the one color given.
            _segments[i].OnDrawGizmos(color);
        }
    }
}
