/*
 * Places a sprite in two vertical columns just outside the left and right edges of a grid that is
 * Column tiles wide and Row rows tall. QuadCount returns 0 when there is no sprite, when Row or
 * Column is below 1, or when Row1 and Row2 are both 0; otherwise it sums the tile counts of the
 * two sides. OnRender positions both columns from the pivot.
 */
using UnityEngine;

public class IITiledSprite : MeshBehaviour2
{
    [SerializeField] [Header("Sprite")] Sprite _sprite;

    [SerializeField] [Show(nameof(_sprite), "2x")]
    bool _is2x;

    [ShowAttribute2(nameof(_sprite), nameof(_is2x), "Odd")] [SerializeField]
    bool _isOdd;

    [SerializeField] [Header("Grid")] int _row = 1;

    [SerializeField] int _row1 = -1;

    [SerializeField] int _row2 = -1;

    [SerializeField] int _column = 1;

    public int Row
    {
        get => _row;
        set => Set(ref _row, value);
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

    public int Column
    {
        get => _column;
        set => Set(ref _column, value);
    }

    public Sprite Sprite
    {
        get => _sprite;
        set => Set(ref _sprite, value);
    }

    public bool Odd
    {
        get => _isOdd;
        set => Set(ref _isOdd, value);
    }

    protected override Texture2D MainTexture
    {
        get { return _sprite != null ? _sprite.texture : null; }
    }

    protected override int QuadCount
    {
        get
        {
            if (_sprite == null) return 0;
            if (_row < 1 || _column < 1 || _row1 == 0 && _row2 == 0) return 0;

            var quadCount = 0;
            var row1 = _row1 < 0 || _row1 > _row ? _row : _row1;
            var row2 = _row2 < 0 || _row2 > _row ? _row : _row2;
            if (row1 > 0) quadCount += GetQuadCount(row1, _is2x, _isOdd);
            if (row2 > 0) quadCount += GetQuadCount(row2, _is2x, _isOdd);
            return quadCount;
        }
    }

    protected override void OnRender()
    {
        // Same fallback as in QuadCount: a value that is negative or larger than Row means Row.
        var row1 = _row1 < 0 || _row1 > _row ? _row : _row1;
        var row2 = _row2 < 0 || _row2 > _row ? _row : _row2;
        var width = Configs.TileWidth;
        var height = _sprite.GetHeight();
        // In 2x mode each row is half the sprite height.
        if (_is2x) height *= 0.5f;
        var totalWidth = width * _column;
        var totalHeight = height * _row;
        var left = 0f;
        var top = 0f;
        // The pivot is resolved over the whole grid box, which is Column tiles wide and Row rows
        // tall.
        this._pivot.GetTopLeft(totalWidth, totalHeight, out left, out top);

        SetUVs(_sprite);
        var width1 = _sprite.GetWidth();
        var extent = _sprite.GetLeftExtent();
        var y = top + _sprite.GetTopExtent();

        if (row1 > 0)
        {
            // The left column sits outside the grid by the sprite's left extent.
            var x1 = left - extent;
            AddVTiled(x1, y, width1, height, row1, _is2x, _isOdd);
        }

        if (row2 > 0)
        {
            // The right column mirrors the left beyond the right edge and is drawn with a negative
            // width.
            var x1 = left + totalWidth + extent;
            AddVTiled(x1, y, -width1, height, row2, _is2x, _isOdd);
        }
    }
}
