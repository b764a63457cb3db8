/*
 * Horizontal segment at height Y from X1 to X2, fixed at construction. Its Prev and Next links let
 * HSegmentList chain segments into a doubly linked list, and only those links change afterwards.
 */
using UnityEngine;

public class HSegmentData
{
    #region Fields

    private float _y;
    private float _x1;
    private float _x2;

    /// <summary>
    /// Set by HSegmentList.Add and walked by its GetY, Traverse and OnDrawGizmos; null marks either
    /// end of the chain.
    /// </summary>
    private HSegmentData _prev;
    private HSegmentData _next;

    #endregion Fields

    #region Constructor

    public HSegmentData(float y, float x1, float x2)
    {
        _y = y;
        _x1 = x1;
        _x2 = x2;
    }

    #endregion Constructor

    #region Properties

    public float Y
    {
        get { return _y; }
    }

    public float X1
    {
        get { return _x1; }
    }

    public float X2
    {
        get { return _x2; }
    }

    public HSegmentData Prev
    {
        get { return _prev; }
        set { _prev = value; }
    }

    public HSegmentData Next
    {
        get { return _next; }
        set { _next = value; }
    }

    #endregion Properties

    public void OnDrawGizmos(Color color)
    {
        GizmosHelper.DrawHLine(_y + 0.01f, _x1, _x2, color);
        GizmosHelper.DrawHLine(_y, _x1, _x2, color);
        GizmosHelper.DrawHLine(_y - 0.01f, _x1, _x2, color);
    }
}
