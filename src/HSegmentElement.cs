/*
 * Fixed horizontal segment at height Y spanning X1 to X2. HSegmentGroup collects these, orders
 * them by Y and uses Contains to test whether a segment covers a point's x.
 */
using UnityEngine;

public class HSegmentElement
{
    #region Fields

    private float _y;
    private float _x1;
    private float _x2;

    #endregion Fields

    #region Constructor

    public HSegmentElement(float y, float x1, float x2)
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

    #endregion Properties

    /// <summary>
    /// 判断是否包含x坐标
    /// </summary>
    public bool Contains(float x)
    {
        // Both ends are inclusive: with X1 = 2 and X2 = 5, x = 2 and x = 5 both count and 5.01
        // does not.
        return x >= _x1 && x <= _x2;
    }

    public void OnDrawGizmos(Color color)
    {
        GizmosHelper.DrawHLine(_y + 0.01f, _x1, _x2, color);
        GizmosHelper.DrawHLine(_y, _x1, _x2, color);
        GizmosHelper.DrawHLine(_y - 0.01f, _x1, _x2, color);
    }
}
