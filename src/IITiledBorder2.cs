/*
 * Draws two vertical columns of a border sprite, one at the left edge and one at the right edge of
 * a grid that is Column configured tiles wide. Each side's height in tiles comes from Row1 and
 * Row2, which fall back to Row when negative or larger than Row. OnUpdate counts the quads,
 * reallocates the shared buffers only when the count changes, clears them, and fills the left
 * column before the right. The grid is anchored at the origin plus the border offset.
 */
using UnityEngine;

public class IITiledBorder2 : MeshBehaviour2
{
    /// <summary>
    /// Tile size is captured once, when the class is first used.
    /// </summary>
    static readonly float TileWidth = Configs.TileWidth;
    static readonly float TileHeight = Configs.TileHeight;

    [InspectorName("Sprite")]
    [Header("Border")]
    [SerializeField] Sprite _border;
    [SerializeField] [InspectorName("Offset")] Vector2 _borderOffset;
    [SerializeField] [InspectorName("2x")] bool _is2x;
    [SerializeField] [InspectorName("Odd")] bool _isOdd;

    /// <summary>
    /// Quad count the current buffers were sized for; OnUpdate compares against it to decide
    /// whether to reallocate.
    /// </summary>
    int _totalQuad;

    [Header("Grid")]
    [SerializeField] int _row = 1;

    [SerializeField] int _column = 1;

    /// <summary>
    /// A negative value means Row is used, and 0 hides that side.
    /// </summary>
    [SerializeField] int _row1 = -1;

    [SerializeField] int _row2 = -1;

    public int Row
    {
        get => _row;
        set => Set(ref _row, value);
    }

    public int Column
    {
        get => _column;
        set => Set(ref _column, value);
    }

    public Sprite Sprite
    {
        get => _border;
        set => Set(ref _border, value);
    }

    public Vector2 BorderOffset
    {
        get => _borderOffset;
        set => Set(ref _borderOffset, value);
    }

    public bool Odd
    {
        get => _isOdd;
        set => Set(ref _isOdd, value);
    }

    public int Row1
    {
        get => _row1;
        set => Set(ref _row1, value);
    }

    public int Row2
    {
        get => _row2;
        set => Set(ref _row2, value);
    }

    protected override Texture2D MainTexture
    {
        get
        {
            if (_border != null) return _border.texture;
            return null;
        }
    }

    protected override void OnValidate()
    {
        base.OnValidate();

        // Clamped only on validation; OnUpdate still rejects values below 1 on its own.
        if (_row < 1) _row = 1;
        if (_column < 1) _column = 1;
    }

    protected override bool OnUpdate()
    {
        // 非法数量
        if (_row < 1 || _column < 1) return false;

        // For example, with Row 3: a Row1 of -1 or 5 gives 3, a Row1 of 2 gives 2, and a Row1 of 0
        // gives 0, which skips the left column.
        var row1 = _row1 < 0 || _row1 > _row ? _row : _row1;
        var row2 = _row2 < 0 || _row2 > _row ? _row : _row2;
        var totalQuad = 0;
        if (_border != null)
        {
            if (row1 > 0)
                totalQuad += GetQuadCount(row1, _is2x, _isOdd); // 左侧四边形的数量

            if (row2 > 0)
                totalQuad += GetQuadCount(row2, _is2x, _isOdd); // 右侧四边形的数量
        }

        // 为0顶点数不需要更新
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

        var pivotX = 0f;
        var pivotY = 0f;
        // Right edge of the grid; the right column is measured inward from here.
        var right = pivotX + _column * TileWidth;

        if (_border != null)
        {
            if (row1 > 0 || row2 > 0)
            {
                var width = _border.GetWidth();
                // Shift of each column from its edge: the X offset minus the sprite's left extent,
                // added on the left and subtracted on the right.
                var extent = _borderOffset.x - _border.GetLeftExtent();
                var left1 = pivotX + extent;
                var right1 = right - extent;
                var y = pivotY + _borderOffset.y;

                _border.GetUVs(out _uv0, out _uv1, out _uv2, out _uv3);

                if (row1 > 0)
                {
                    if (_is2x)
                    {
                        AddVTiled2x(left1, y, width, TileHeight, row1, _isOdd);
                    }
                    else
                    {
                        AddVTiled(left1, y, width, TileHeight, row1);
                    }
                }

                if (row2 > 0)
                {
                    if (_is2x)
                    {
                        // A negative width mirrors the quads, so the right column faces the grid
                        // the same way the left one does.
                        AddVTiled2x(right1, y, -width, TileHeight, row2, _isOdd);
                    }
                    else
                    {
                        AddVTiled(right1, y, -width, TileHeight, row2);
                    }
                }
            }
        }

        return true;
    }
}
