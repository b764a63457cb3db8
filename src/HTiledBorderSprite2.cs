/*
 * Lays out a horizontal strip of a tiled body sprite with optional left and right border caps,
 * using the base class's QuadCount and OnRender split. QuadCount reports how many quads the
 * current settings need, and OnRender emits them through AddHTiled and AddQuad. On validation the
 * pivot is converted with PivotHelper.ToHorizontal. The body's top is placed at its top extent
 * above y = 0, and the border caps are positioned from the body's vertical middle.
 */
using UnityEngine;

public class HTiledBorderSprite2 : MeshBehaviour2
{
    [InspectorName("Sprite")]
    [Header("Body")]
    [SerializeField] Sprite _body;

    [Show(nameof(_body), "2x")] [SerializeField]
    bool _is2x;

    [SerializeField] [ShowAttribute2(nameof(_body), nameof(_is2x), "Odd")]
    bool _isOdd;

    [InspectorName("Sprite")]
    [Header("Border")]
    [SerializeField] Sprite _border;

    [SerializeField] int _count = 1;

    [Show(nameof(_border), "Left")] [SerializeField]
    bool _borderLeft = true;

    [Show(nameof(_border), "Right")] [SerializeField]
    bool _borderRight = true;

    public int Count
    {
        get => _count;
        set => Set(ref _count, value);
    }

    public bool Is2x
    {
        get => _is2x;
        set => Set(ref _is2x, value);
    }

    public bool IsOdd
    {
        get => _isOdd;
        set => Set(ref _isOdd, value);
    }

    public Sprite Body
    {
        get => _body;
        set => Set(ref _body, value);
    }

    public Sprite Border
    {
        get => _border;
        set => Set(ref _border, value);
    }

    public bool BorderLeft
    {
        get => _borderLeft;
        set => Set(ref _borderLeft, value);
    }

    public bool BorderRight
    {
        get => _borderRight;
        set => Set(ref _borderRight, value);
    }

    /// <summary>
    /// The body sprite's bottom extent, or 0 when there is no body; the border sprite is never
    /// consulted.
    /// </summary>
    public float BottomExtent
    {
        get
        {
            if (_body != null)
                return _body.GetBottomExtent();
            return 0;
        }
    }

    protected override Texture2D MainTexture
    {
        get
        {
            if (_body != null) return _body.texture;
            if (_border != null) return _border.texture;
            return null;
        }
    }

    /// <summary>
    /// Must match the quads OnRender adds: the body columns from GetQuadCount plus one quad for
    /// each enabled border side.
    /// </summary>
    protected override int QuadCount
    {
        get
        {
            // 非法数量
            if (_count < 1) return 0;

            var quadCount = 0;

            if (_body != null)
            {
                quadCount += GetQuadCount(_count, _is2x, _isOdd); // 四边形的数量
            }

            if (_border != null)
            {
                if (_borderLeft) quadCount++;
                if (_borderRight) quadCount++;
            }

            return quadCount;
        }
    }

    protected override void OnValidate()
    {
        // The pivot is converted before the base validation runs, so the base sees the horizontal
        // value.
        _pivot = PivotHelper.ToHorizontal(_pivot);
        base.OnValidate();
    }

    protected override void OnRender()
    {
        // These are the defaults when there is no body. A body replaces them, and in 2x mode each
        // column is half the body's width.
        var width = Configs.TileWidth;
        var height = Configs.TileHeight;
        if (_body != null)
        {
            width = _is2x ? _body.GetWidth() * 0.5f : _body.GetWidth();
            height = _body.GetHeight();
        }

        var totalWidth = width * _count;
        var left = _pivot.GetLeft(totalWidth);
        var y = 0f;
        if (_body != null)
        {
            SetUVs(_body);
            var y1 = y + _body.GetTopExtent();

            AddHTiled(left, y1, width, height, _count, _is2x, _isOdd);
            // y moves to the body's vertical middle, so the borders below are placed relative to
            // it; without a body, y stays 0.
            y = y1 - _body.GetHeight() * 0.5f;
        }

        if (_border != null)
        {
            if (_borderLeft || _borderRight)
            {
                SetUVs(_border);
                var width1 = _border.GetWidth();
                var extent = _border.GetLeftExtent();
                var y1 = y + _border.GetTopExtent();
                var y2 = y1 - _border.GetHeight();

                if (_borderLeft)
                {
                    // The left cap sits outside the strip by the border's left extent.
                    var x1 = left - extent;
                    AddQuad(x1, y1, x1 + width1, y2);
                }

                if (_borderRight)
                {
                    // The right cap mirrors the left: it sits the same distance beyond the right
                    // edge and is drawn toward the strip with a negative width.
                    var x1 = left + totalWidth + extent;
                    AddQuad(x1, y1, x1 - width1, y2);
                }
            }
        }
    }
}
