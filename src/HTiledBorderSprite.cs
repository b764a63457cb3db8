/*
 * Builds a horizontal strip mesh: a body sprite tiled across Count columns, plus left and right
 * border quads that cap the ends. OnUpdate first counts the quads it needs, reallocates the shared
 * vertex, triangle and UV buffers only when that count changes, then clears them and fills the
 * body before the borders. When a body sprite is set, its size gives the column width and height;
 * otherwise the configured tile size is used. Every property change goes through Set.
 */
using UnityEngine;

public class HTiledBorderSprite : MeshBehaviour2
{
    [Header("Body")]
    [InspectorName("Sprite")] [SerializeField] Sprite _body;
    [InspectorName("Offset")] [SerializeField] Vector2 _bodyOffset;
    [SerializeField] [InspectorName("2x")] bool _is2x;
    [InspectorName("Odd")] [SerializeField] bool _isOdd;

    [Header("Border")]
    [InspectorName("Sprite")] [SerializeField] Sprite _border;
    [InspectorName("Offset")] [SerializeField] Vector2 _borderOffset;

    /// <summary>
    /// Hidden field read by OnValidate: a positive value is copied into _count and then set to 0,
    /// so the copy happens only once.
    /// </summary>
    [SerializeField] [HideInInspector] int _column = 1;

    [SerializeField] int _count = 1;
    [SerializeField] [InspectorName("Left")] bool _borderLeft = true;
    [SerializeField] [InspectorName("Right")] bool _borderRight = true;

    /// <summary>
    /// Quad count the current buffers were sized for; OnUpdate compares against it to decide
    /// whether to reallocate.
    /// </summary>
    int _totalQuad;

    public int Count
    {
        get => _count;
        set => Set(ref _count, value);
    }

    public bool Odd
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

    public Vector2 BorderOffset
    {
        get => _borderOffset;
        set => Set(ref _borderOffset, value);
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
    /// Only one texture is returned, the body's when present, so both sprites draw from that single
    /// texture.
    /// </summary>
    protected override Texture2D MainTexture
    {
        get
        {
            if (_body != null) return _body.texture;
            if (_border != null) return _border.texture;
            return null;
        }
    }

    protected override void OnValidate()
    {
        base.OnValidate();

        // 兼容旧版顺序
        if (_column > 0)
        {
            _count = _column;
            _column = 0;
        }
    }

    protected override bool OnUpdate()
    {
        // 判断总顶点数
        if (_count < 1) return false;

        var totalQuad = 0;
        if (_body != null)
        {
            totalQuad += GetQuadCount(_count, _is2x, _isOdd); // 四边形的数量
        }

        if (_border != null)
        {
            if (_borderLeft) totalQuad++;
            if (_borderRight) totalQuad++;
        }

        // Nothing to draw, for example when there is no body and both border sides are off or no
        // border sprite is set.
        if (totalQuad < 1) return false;

        // 判断是否需要更新Mesh
        if (totalQuad != _totalQuad)
        {
            _totalQuad = totalQuad;
            _vertices = new Vector3[totalQuad * 4];
            _triangles = new int[totalQuad * 6];
            _uvs = new Vector2[totalQuad * 4];
        }

        ClearQuads();

        var width = 0f;
        var height = 0f;
        if (_body != null)
        {
            // In 2x mode each column is half the sprite width. For example, a 64-wide body gives
            // 32 per column, so a Count of 3 spans 96.
            width = _is2x ? _body.GetWidth() * 0.5f : _body.GetWidth();
            height = _body.GetHeight();
        }
        else
        {
            width = Configs.TileWidth;
            height = Configs.TileHeight;
        }

        // 计算基点
        this._pivot.GetTopLeft(width * _count, height, out var pivotX, out var pivotY);

        if (_body != null)
        {
            _body.GetUVs(out _uv0, out _uv1, out _uv2, out _uv3);

            // The body offset is added into the shared pivot, so the border quads below are
            // shifted by it as well.
            pivotX += _bodyOffset.x;
            pivotY += _bodyOffset.y;

            if (_is2x)
            {
                AddHTiled2x(pivotX, pivotY, width, height, _count, _isOdd);
            }
            else
            {
                AddHTiled(pivotX, pivotY, width, height, _count);
            }
        }

        if (_border != null)
        {
            if (_borderLeft || _borderRight)
            {
                _border.GetUVs(out _uv0, out _uv1, out _uv2, out _uv3);
                var width1 = _border.GetWidth();
                var height1 = _border.GetHeight();
                // The border top starts half a body height below the pivot top, then moves by the
                // sprite's top extent and the Y offset; y2 is the border's bottom.
                var y1 = pivotY - height * 0.5f + _border.GetTopExtent() + _borderOffset.y;
                var y2 = y1 - height1;
                // Horizontal shift of each cap from its strip edge: the X offset minus the
                // sprite's left extent.
                var extent = -_border.GetLeftExtent() + _borderOffset.x;
                if (_borderLeft)
                {
                    var x1 = pivotX + extent;
                    AddQuad(x1, y1, x1 + width1, y2);
                }

                if (_borderRight)
                {
                    // The right cap starts at the strip's right edge minus the same extent and is
                    // drawn with x2 less than x1, which mirrors the left cap.
                    var x1 = pivotX + _count * width - extent;
                    AddQuad(x1, y1, x1 - width1, y2);
                }
            }
        }

        return true;
    }
}
