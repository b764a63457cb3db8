/*
 * Builds a horizontal strip mesh: a body sprite is repeated over _column tiles of
 * Configs.TileWidth, optionally with border caps, and only one part of the strip may be drawn
 * (left part, center, right part, both ends or the whole). OnUpdate asks GetQuadCount how many
 * quads the chosen part needs. It resizes the vertex, triangle and UV arrays only when that number
 * changes, clears them, and then lets RenderPlane add the quads. GetQuadCount and RenderPlane
 * branch on the same plane types and must stay in step. The _uv fields are shared state: body UVs
 * are loaded before body tiles, and border UVs before caps.
 */
using UnityEngine;

public class PlaneSprite : MeshBehaviour2 
{
    private static readonly float TileWidth = Configs.TileWidth;

    [SerializeField]
    [Header("Body")]
    [InspectorName("Sprite")]
    private Sprite _body;

    [InspectorName("Offset")]
    [SerializeField]
    private Vector2 _bodyOffset;

    /// <summary>
    /// Odd flag for runs that start at the plane's left edge (Left, the left part of LeftRight, and
    /// All); Center and Right runs always pass false.
    /// </summary>
    [InspectorName("Odd")]
    [SerializeField]
    private bool _isOdd;

    [SerializeField]
    [Header("Border")]
    [InspectorName("Sprite")]
    private Sprite _border;
    
    [InspectorName("Offset")]
    [SerializeField]
    private Vector2 _borderOffset;

    /// <summary>
    /// Quad count the mesh arrays were last sized for; the arrays are reallocated only when a new
    /// count differs.
    /// </summary>
    private int _totalQuad;

    [SerializeField]
    [Header("Grid")]
    private int _column = 1;

    [SerializeField]
    [Header("Plane")]
    private PlaneType _planeType = PlaneType.All;

    [InspectorName("Left")]
    [SerializeField]
    private bool _borderLeft = true;

    [InspectorName("Right")]
    [SerializeField]
    private bool _borderRight = true;

    /// <summary>
    /// Tile count of the left part; Center skips this many tiles from the left.
    /// </summary>
    [SerializeField]
    private int _column1;

    /// <summary>
    /// Tile count of the right part; Center also leaves this many tiles off the right end.
    /// </summary>
    [SerializeField]
    private int _column2;

    public int Column
    {
        get { return _column; }
        set { Set(ref _column, value); }
    }
    public bool Odd
    {
        get { return _isOdd; }
        set { Set(ref _isOdd, value); }
    }

    public bool BorderLeft
    {
        get { return _borderLeft; }
        set { Set(ref _borderLeft, value); }
    }
    public bool BorderRight
    {
        get { return _borderRight; }
        set { Set(ref _borderRight, value); }
    }

    public PlaneType PlaneType
    {
        get { return _planeType; }
        set { Set(ref _planeType, value); }
    }

    public int Column1
    {
        get { return _column1; }
        set { Set(ref _column1, value); }
    }

    public int Column2
    {
        get { return _column2; }
        set { Set(ref _column2, value); }
    }

    #region Implementation of MeshBehaviour2

    protected override Texture2D MainTexture
    {
        get
        {
            // Falls back to the border's texture when no body is set.
            if (_body != null)
                return _body.texture;
            if (_border != null)
                return _border.texture;
            return null;
        }
    }

    /// <summary>
    /// Keeps _column at least 1 and keeps part sizes usable per plane type: Left, Right and
    /// LeftRight need at least one tile in each end part, and Center keeps both skip counts within
    /// 0.._column-1, so _column 4 with _column1 9 becomes 3.
    /// </summary>
    protected override void OnValidate()
    {
        base.OnValidate();
        if (_column < 1)
            _column = 1;
        if (_planeType == PlaneType.Left)
        {
            if (_column1 < 1)
                _column1 = 1;
        }
        else if (_planeType == PlaneType.Center)
        {
            if (_column1 < 0)
                _column1 = 0;
            else if (_column1 >= _column)
                _column1 = _column -1;
            if (_column2 < 0)
                _column2 = 0;
            else if (_column2 >= _column)
                _column2 = _column -1;
        }
        else if (_planeType == PlaneType.Right)
        {
            if (_column2 < 1)
                _column2 = 1;
        }
        else if (_planeType == PlaneType.LeftRight)
        {
            if (_column1 < 1)
                _column1 = 1;
            if (_column2 < 1)
                _column2 = 1;
        }
    }

    /// <summary>
    /// Adds base body-tile counts per drawn part plus border quads. A part touching an outer edge
    /// adds 2 when that edge's flag is set and 1 otherwise, because its inner cap is always drawn.
    /// Center always adds 2, and All adds one per enabled side.
    /// </summary>
    private int GetQuadCount(PlaneType planeType, int column1, int column2, Sprite border, bool borderLeft, bool borderRight)
    {
        int result = 0;
        if (planeType == PlaneType.Left)
        {
            if (column1 > 0)
            {
                result += GetQuadCount(column1, _isOdd);
                if (border != null)
                    result += borderLeft ? 2 : 1;
            }
        }
        else if (planeType == PlaneType.Center)
        {
            // Center width is what remains after both end parts; _column 6 with column1 2 and
            // column2 1 gives 3 tiles, and 0 or less draws nothing.
            var column = _column - (column1 + column2);
            if (column > 0)
            {
                result += GetQuadCount(column, false);
                if (border != null)
                    result += 2;
            }
        }
        else if (planeType == PlaneType.Right)
        {
            if (column2 > 0)
            {
                result += GetQuadCount(column2, false);
                if (border != null)
                    result += borderRight ? 2 : 1;
            }
        }
        else if (planeType == PlaneType.LeftRight)
        {
            if (column1 > 0)
            {
                result += GetQuadCount(column1, _isOdd);
                if (border != null)
                    result += borderLeft ? 2 : 1;
            }
            if (column2 > 0)
            {
                result += GetQuadCount(column2, false);
                if (border != null)
                    result += borderRight ? 2 : 1;
            }
        }
        else if (planeType == PlaneType.All)
        {
            result += GetQuadCount(_column, _isOdd);
            if (border != null)
            {
                if (borderLeft)
                    result += 1;
                if (borderRight)
                    result += 1;
            }
        }

        return result;
    }

    private void RenderPlane(float left, float top, Sprite sprite, Vector2 offset, PlaneType planeType, int column1, int column2, Sprite border, Vector2 borderOffset, bool borderLeft, bool borderRight)
    {
        // None also yields a count of 0 in GetQuadCount, so OnUpdate returns before reaching here.
        if (planeType == PlaneType.None)
            return;

        float x = offset.x;
        // The body is moved by its offset and raised by the sprite's top extent, so its top edge
        // sits at top.
        float y = offset.y + SpriteHelper.GetTopExtent(sprite);

        // Loads the body UVs into the shared _uv fields before body tiles are added; RenderBorder
        // later replaces them with the border's.
        SpriteHelper.GetUVs(sprite, out _uv0, out _uv1, out _uv2, out _uv3);

        float height = SpriteHelper.GetHeight(sprite);
        if (planeType == PlaneType.Left)
        {
            if (column1 > 0)
            {
                AddHTiled2x(left + x, top + y, TileWidth, height, column1, _isOdd);
                RenderBorder(left, top, border, borderOffset, column1, borderLeft, true);
            }
        }
        else if (planeType == PlaneType.Center)
        {
            var column = _column - (column1 + column2);
            if (column > 0)
            {
                // The center part starts after column1 tiles; column1 2 with a TileWidth of 1
                // shifts it right by 2.
                left += column1 * TileWidth;
                AddHTiled2x(left + x, top + y, TileWidth, height, column, false);
                RenderBorder(left, top, border, borderOffset, column, true, true);
            }
        }
        else if (planeType == PlaneType.Right)
        {
            if (column2 > 0)
            {
                // The right part is aligned to end at the strip's right edge, so it starts
                // (_column - column2) tiles in.
                left += (_column - column2) * TileWidth;
                AddHTiled2x(left + x, top + y, TileWidth, height, column2, false);
                RenderBorder(left, top, border, borderOffset, column2, true, borderRight);
            }
        }
        else if (planeType == PlaneType.LeftRight)
        {
            if (column1 > 0)
            {
                AddHTiled2x(left + x, top + y, TileWidth, height, column1, _isOdd);
                RenderBorder(left, top, border, borderOffset, column1, borderLeft, true);
                // RenderBorder has just loaded border UVs, so the body UVs are restored before the
                // right part's tiles.
                SpriteHelper.GetUVs(sprite, out _uv0, out _uv1, out _uv2, out _uv3);
            }
            if (column2 > 0)
            {
                // left has not been moved by the left-part branch, so this offset is still
                // measured from the strip's left edge.
                left += (_column - column2) * TileWidth;
                AddHTiled2x(left + x, top + y, TileWidth, height, column2, false);
                RenderBorder(left, top, border, borderOffset, column2, true, borderRight);
            }
        }
        else if (planeType == PlaneType.All)
        {
            AddHTiled2x(left + x, top + y, TileWidth, height, _column, _isOdd);
            RenderBorder(left, top, border, borderOffset, _column, borderLeft, borderRight);
        }    
    }

    /// <summary>
    /// Turns a tile count into a right edge: left 0 with 3 columns gives 3 * TileWidth. Nothing is
    /// drawn without a border or when neither side is enabled.
    /// </summary>
    private void RenderBorder(float left, float top, Sprite border, Vector2 offset, int column, bool borderLeft, bool borderRight)
    {
        if (border != null)
        {
            if (borderLeft || borderRight)
            {
                RenderBorder(left, top, border, offset, left + column * TileWidth, borderLeft, borderRight);
            }
        }
    }

    private void RenderBorder(float left, float top, Sprite border, Vector2 offset, float right, bool borderLeft, bool borderRight)
    {
        var width = SpriteHelper.GetWidth(border);
        var height = SpriteHelper.GetHeight(border);
        // This horizontal shift is added on the left and subtracted on the right, so both caps sit
        // symmetrically about the run.
        var x = offset.x - SpriteHelper.GetLeftExtent(border);
        var y = offset.y + SpriteHelper.GetTopExtent(border);
        var leftPos = left + x;
        var rightPos = right - x;
        var topPos = top + y;
        var bottom = topPos - height;

        SpriteHelper.GetUVs(border, out _uv0, out _uv1, out _uv2, out _uv3);
        if (borderLeft)
            AddQuad(leftPos, topPos, leftPos + width, bottom);
        if (borderRight)
            AddQuad(rightPos, topPos, rightPos - width, bottom);
    }

    protected override bool OnUpdate()
    {
        int totalQuad = 0;
        // Without a body the count stays 0 and the method returns false before touching the mesh
        // arrays, even when a border is set.
        if (_body != null)
            totalQuad += GetQuadCount(_planeType, _column1, _column2, _border, _borderLeft, _borderRight);

        if (totalQuad < 1)
            return false;
        
        if (totalQuad != _totalQuad)
        {
            _totalQuad = totalQuad;
            // Each quad takes 4 vertices, 6 triangle indices and 4 UVs; 5 quads give arrays of 20,
            // 30 and 20.
            _vertices = new Vector3[totalQuad * 4];
            _triangles = new int[totalQuad * 6];
            _uvs = new Vector2[totalQuad * 4];
        }

        ClearQuads();

        float left = 0;
        float top = 0;
        if (_body != null)
        {
            RenderPlane(left, top, _body, _bodyOffset, _planeType, _column1, _column2, _border, _borderOffset, _borderLeft, _borderRight);
        }
        
        return true;
    }

    #endregion
}
