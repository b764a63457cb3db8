/*
 * Builds a horizontal strip of ground tiles as one quad mesh, `_column` tiles wide, each TileWidth
 * apart. PlaneType chooses what is drawn: the leftmost `_column1` tiles, the rightmost `_column2`,
 * the middle between them, both outer ranges, or the whole strip. Each drawn range can get a pair
 * of border pieces, one at each end. OnUpdate first counts quads with GetQuadCount and resizes the
 * buffers when the count changes, then clears them and lets RenderPlane add the quads.
 * GetQuadCount and RenderPlane must therefore agree branch by branch. The shared `_uv0`..`_uv3`
 * fields hold the UVs that the next AddQuad or AddHTiled2x call uses.
 */
using UnityEngine;

public class GroundMesh : MeshBehaviour2 {
    public int Column {
        get { return _column; }
        set { Set(ref _column, value); }
    }
    public bool ColumnOdd {
        get { return _columnOdd; }
        set { Set(ref _columnOdd, value); }
    }
    public PlaneType PlaneType {
        get { return _planeType; }
        set { Set(ref _planeType, value); }
    }

    public int Column1 {
        get { return _column1; }
        set { Set(ref _column1, value); }
    }
    public int Column2 {
        get { return _column2; }
        set { Set(ref _column2, value); }
    }

    [SerializeField]
    private Sprite _sprite;

    [SerializeField]
    private Vector2 _offset;

    [SerializeField]
    private Sprite _border;

    [SerializeField]
    private Vector2 _borderOffset;

    [SerializeField]
    private int _column = 1;

    [SerializeField]
    private bool _columnOdd = false;
    [SerializeField]
    private PlaneType _planeType = PlaneType.All;
    [SerializeField]
    private int _column1 = 0;
    [SerializeField]
    private int _column2 = 0;
    private static readonly float TileWidth = Configs.TileWidth;
    /// <summary>
    /// This is the quad count the current buffers were sized for. OnUpdate compares against it so
    /// that the arrays are only reallocated when the count changes.
    /// </summary>
    private int _totalQuad = 0;

    /// <summary>
    /// The mesh has a single texture. Border UVs are read from `_border` but sampled from this
    /// texture.
    /// </summary>
    protected override Texture2D MainTexture {
        get {
            if (_sprite != null) return _sprite.texture;
            if (_border != null) return _border.texture;
            return null;
        }
    }

    /// <summary>
    /// Clamps inspector values for each plane type. Left and Right need at least one tile on their
    /// side, and LeftRight needs both. Center keeps both counts in 0.._column-1; for example, with
    /// `_column` at 5, a `_column1` of 7 becomes 4.
    /// </summary>
    protected override void OnValidate() {
        base.OnValidate();
        if (_column < 1) _column = 1;
        if (_planeType == PlaneType.Left) {
            if (_column1 < 1) _column1 = 1;
        }
        else if (_planeType == PlaneType.Center) {
            if (_column1 < 0) _column1 = 0;
            else if (_column1 >= _column) _column1 = _column - 1;
            if (_column2 < 0) _column2 = 0;
            else if (_column2 >= _column) _column2 = _column - 1;
        }
        else if (_planeType == PlaneType.Right) {
            if (_column2 < 1) _column2 = 1;
        }
        else if (_planeType == PlaneType.LeftRight) {
            if (_column1 < 1) _column1 = 1;
            if (_column2 < 1) _column2 = 1;
        }
    }

    /// <summary>
    /// Each drawn range adds its tile quads plus 2 for its border pair when a border sprite is set.
    /// The branches match RenderPlane one for one.
    /// </summary>
    private int GetQuadCount(PlaneType planeType, int column1, int column2, Sprite border) {
        int quadCount = 0;
        if (planeType == PlaneType.Left) {
            if (column1 > 0) {
                quadCount += GetQuadCount(column1, _columnOdd);
                if (border != null) quadCount += 2;
            }
        }
        else if (planeType == PlaneType.Center) {
            // The middle range is whatever is left between the two outer ranges. With 5 columns, a
            // left count of 3 and a right count of 2, it is 0 and nothing is drawn.
            int column = _column - (column1 + column2);
            if (column > 0) {
                quadCount += GetQuadCount(column, false);
                if (border != null) quadCount += 2;
            }
        }
        else if (planeType == PlaneType.Right) {
            if (column2 > 0) {
                quadCount += GetQuadCount(column2, false);
                if (border != null) quadCount += 2;
            }
        }
        else if (planeType == PlaneType.LeftRight) {
            if (column1 > 0) {
                quadCount += GetQuadCount(column1, _columnOdd);
                if (border != null) quadCount += 2;
            }
            if (column2 > 0) {
                quadCount += GetQuadCount(column2, false);
                if (border != null) quadCount += 2;
            }
        }
        else if (planeType == PlaneType.All) {
            quadCount += GetQuadCount(_column, _columnOdd);
            if (border != null) quadCount += 2;
        }
        return quadCount;
    }

    private void RenderPlane(float left, float top, Sprite sprite, Vector2 offset,
						    PlaneType planeType, int column1, int column2,
						    Sprite border, Vector2 borderOffset) {
        // GetQuadCount returns 0 for None, so OnUpdate stops before calling this. The early return
        // covers other callers.
        if (planeType == PlaneType.None) return;
        float offsetX = offset.x;
        float offsetY = offset.y + SpriteHelper.GetTopExtent(sprite);
        SpriteHelper.GetUVs(sprite, out _uv0, out _uv1, out _uv2, out _uv3);
        float height = SpriteHelper.GetHeight(sprite);
        if (planeType == PlaneType.Left) {
            if (column1 > 0) {
                AddHTiled2x(left + offsetX, top + offsetY, TileWidth, height, column1, _columnOdd);
                RenderBorder(left, top, border, borderOffset, column1);
            }
        }
        else if (planeType == PlaneType.Center) {
            int column = _column - (column1 + column2);
            if (column > 0) {
                // The middle range starts after the left range. With `column1` at 2 it starts 2 ×
                // TileWidth from the strip's left edge.
                left += column1 * TileWidth;
                AddHTiled2x(left + offsetX, top + offsetY, TileWidth, height, column, false);
                RenderBorder(left, top, border, borderOffset, column);
            }
        }
        else if (planeType == PlaneType.Right) {
            if (column2 > 0) {
                // The right range is aligned so that it ends at the strip's right edge.
                left += (_column - column2) * TileWidth;
                AddHTiled2x(left + offsetX, top + offsetY, TileWidth, height, column2, false);
                RenderBorder(left, top, border, borderOffset, column2);
            }
        }
        else if (planeType == PlaneType.LeftRight) {
            if (column1 > 0) {
                AddHTiled2x(left + offsetX, top + offsetY, TileWidth, height, column1, _columnOdd);
                RenderBorder(left, top, border, borderOffset, column1);
                // RenderBorder replaced the shared UVs with the border sprite's UVs. Without this
                // reload, the right-hand tiles would be drawn with border UVs.
                SpriteHelper.GetUVs(sprite, out _uv0, out _uv1, out _uv2, out _uv3); // recover uv
            }
            if (column2 > 0) {
                left += (_column - column2) * TileWidth;
                AddHTiled2x(left + offsetX, top + offsetY, TileWidth, height, column2, false);
                RenderBorder(left, top, border, borderOffset, column2);
            }
        }
        else if (planeType == PlaneType.All) {
            AddHTiled2x(left + offsetX, top + offsetY, TileWidth, height, _column, _columnOdd);
            RenderBorder(left, top, border, borderOffset, _column);
        }
    }

    /// <summary>
    /// Turns a tile count into the range's right edge; for example, 3 columns starting at `left`
    /// end at `left` + 3 × TileWidth.
    /// </summary>
    private void RenderBorder(float left, float top, Sprite border, Vector2 offset, int column) {
        if (border != null) {
            RenderBorder(left, top, border, offset, left + column * TileWidth);
        }
    }

    private void RenderBorder(float left, float top, Sprite border, Vector2 offset, float right) {
        float width = SpriteHelper.GetWidth(border);
        float height = SpriteHelper.GetHeight(border);
        float offsetX = offset.x - SpriteHelper.GetLeftExtent(border);
        float offsetY = offset.y + SpriteHelper.GetTopExtent(border);
        float minX = left + offsetX;
        // The right piece is placed mirror-wise: the same x offset is subtracted from the right
        // edge instead of added to the left edge.
        float maxX = right - offsetX;
        float maxY = top + offsetY;
        float minY = maxY - height;
        SpriteHelper.GetUVs(border, out _uv0, out _uv1, out _uv2, out _uv3);
        AddQuad(minX, maxY, minX + width, minY);
        // Here the x arguments run from `maxX` down to `maxX - width`, the reverse of the first
        // quad. The piece therefore extends leftward from the right edge with its image flipped
        // horizontally.
        AddQuad(maxX, maxY, maxX - width, minY);
    }

    protected override bool OnUpdate() {
        int quadCount = 0;
        if (_sprite != null) {
            quadCount += GetQuadCount(_planeType, _column1, _column2, _border);
        }
        // With no sprite or an empty range there is nothing to build, and false is returned.
        if (quadCount < 1) return false;
        if (quadCount != _totalQuad) {
            _totalQuad = quadCount;
            // Each quad uses 4 vertices, 4 UVs and 6 triangle indices for its two triangles.
            _vertices = new Vector3[quadCount * 4];
            _triangles = new int[quadCount * 6];
            _uvs = new Vector2[quadCount * 4];
        }
        // The buffers are reused when the count is unchanged, so the old quads are cleared before
        // RenderPlane writes the new ones.
        ClearQuads();
        if (_sprite != null) {
            RenderPlane(0f, 0f, _sprite, _offset, _planeType, _column1, _column2, _border, _borderOffset);
        }
        return true;
    }
}
