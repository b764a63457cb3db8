/*
 * Chain of HSegmentData in the order they are added, answering height lookups along x with BaseY
 * as the fallback. GetY keeps a cursor on the last segment it reached and walks left or right from
 * there. Queries with nearby x therefore take few steps. The walk stops at the first gap, so it
 * relies on segments having been added left to right without overlap.
 */
using System;
using UnityEngine;

public class HSegmentList
{
    #region Fields

    private HSegmentData _head;
    private HSegmentData _tail;
    private HSegmentData _current;

    private float _baseY;

    #endregion Fields

    #region Constructor

    public HSegmentList()
    {
    }

    #endregion Constructor

    #region Properties

    public float BaseY
    {
        get
        {
            return _baseY;
        }
        set
        {
            _baseY = value;
        }
    }

    #endregion Properties

    #region API

    /// <summary>
    /// 将线段添加到DistanceSegments链表中并按x值从小到大排序
    /// </summary>
    public void Add(HSegmentData segment)
    {
        // The first segment becomes both head and tail.
        if (_head == null)
        {
            _head = segment;
            _tail = _head;
        }
        else if (_head == _tail)
        {
            _tail = segment;
            _head.Next = _tail;
            _tail.Prev = _head;
        }
        else
        {
            // Appends at the tail without comparing x, so the left-to-right order that GetY walks
            // comes only from the order of calls.
            _tail.Next = segment;
            segment.Prev = _tail;
            _tail = segment;
        }
    }

    /// <summary>
    /// 根据传入的x值获取最靠近该点的YPos，如果不存在该点则返回BaseY
    /// </summary>
    /// <param name="x"></param>
    /// <returns></returns>
    public float GetY(float x)
    {
        // With no segments added, every x gets BaseY.
        if (_head == null)
        {
            return _baseY;
        }

        // The cursor persists across calls, and the first query starts it at the head.
        if (_current == null)
        {
            _current = _head;
        }

        // Left walk. Example: segments [0,2] and [4,6] with the cursor on the second. For x = 3, 3
        // > 2 returns BaseY and the cursor stays. For x = 1 the cursor moves to [0,2] and its Y is
        // returned.
        if (x < _current.X1)
        {
            while (true)
            {
                var prev = _current.Prev;
                if (prev != null)
                {
                    if (x > prev.X2)
                        return _baseY;

                    _current = prev;
                    // If x is still left of this segment, the loop moves on to the next one
                    // leftward.
                    if (x >= _current.X1)
                        return _current.Y;
                }
                else
                {
                    return _baseY;
                }
            }
        }
        else if (x > _current.X2)
        {
            while (true)
            {
                var next = _current.Next;
                if (next != null)
                {
                    if (x < next.X1)
                        return _baseY;

                    _current = next;
                    if (x <= _current.X2)
                        return _current.Y;
                }
                else
                {
                    return _baseY;
                }
            }
        }
        else
        {
            // x within the cursor segment's inclusive range needs no walk.
            return _current.Y;
        }
    }

    public void Traverse(Action<HSegmentData> callback)
    {
        var current = _head;
        while (current != null)
        {
            callback.Invoke(current);
            current = current.Next;
        }
    }

    public void OnDrawGizmos(Color color)
    {
        var segment = _head;
        while (segment != null)
        {
            segment.OnDrawGizmos(color);
            segment = segment.Next;
        }

        // The base line is drawn across a fixed span from -100 to 100 world units.
        GizmosHelper.DrawHLine(_baseY, -100, 100, color);
    }

    #endregion API
}
