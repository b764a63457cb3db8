/*
 * Builds a vertical column of _count body tiles, with optional top and bottom caps made from a
 * border sprite. In 2x mode each step is half the body height. OnUpdate counts quads and resizes
 * the arrays on change. It then clears them and adds the body tiles before the caps, loading the
 * body UVs and then the border UVs into the shared _uv fields. Both caps are positioned from the
 * body's top extent and offset, so they move with the body.
 */
using UnityEngine;

public class VTiledBorderSprite : MeshBehaviour2
{
    [SerializeField]
    [Header("Body")]
    [InspectorName("Sprite")]
    private Sprite _body;

    [InspectorName("Offset")]
    [SerializeField]
    private Vector2 _bodyOffset;

    [InspectorName("2x")]
    [SerializeField]
    private bool _is2x;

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
    /// Quad count the arrays were last sized for; reallocation happens only when this changes.
    /// </summary>
    private int _totalQuad;

    [SerializeField]
    private int _count = 1;

    [InspectorName("Top")]
    [SerializeField]
    private bool _borderTop = true;

    [InspectorName("Bottom")]
    [SerializeField]
    private bool _borderBottom = true;

    public int Count
    {
        get { return _count; }
        set { Set(ref _count, value); }
    }

    public bool Odd
    {
        get { return _isOdd; }
        set { Set(ref _isOdd, value); }
    }

    public bool BorderTop
    {
        get { return _borderTop; }
        set { Set(ref _borderTop, value); }
    }
    public bool BorderBottom
    {
        get { return _borderBottom; }
        set { Set(ref _borderBottom, value); }
    }

    #region Implementation of MeshBehaviour2

    protected override Texture2D MainTexture
    {
        get
        {
            if (_body != null)
                return _body.texture;
            if (_border != null)
                return _border.texture;
            return null;
        }
    }

    protected override bool OnUpdate()
    {
        // A count below 1 draws nothing, so a border alone is not drawn in that case either.
        if (_count < 1)
            return false;

        int totalQuad = 0;
        if (_body != null)
            totalQuad += GetQuadCount(_count, _is2x, _isOdd);
        if (_border != null)
        {
            if (_borderTop)
                totalQuad += 1;
            if (_borderBottom)
                totalQuad += 1;
        }

        if (totalQuad < 1)
            return false;
        
        if (totalQuad != _totalQuad)
        {
            _totalQuad = totalQuad;
            // 4 vertices, 6 triangle indices and 4 UVs per quad; 3 quads give 12, 18 and 12.
            _vertices = new Vector3[totalQuad * 4];
            _triangles = new int[totalQuad * 6];
            _uvs = new Vector2[totalQuad * 4];
        }

        ClearQuads();

        // Without a body, height stays 0, so the far cap is placed from top.
        float height = 0;
        float bodyTopExtent = 0;
        float left = 0;
        float top = 0;
        if (_body != null)
        {
            float width = SpriteHelper.GetWidth(_body);

            float x = left + _bodyOffset.x;
            bodyTopExtent = SpriteHelper.GetTopExtent(_body);
            // The body is raised by its top extent so its top edge sits at top plus the offset.
            float y = top + _bodyOffset.y + bodyTopExtent;

            SpriteHelper.GetUVs(_body, out _uv0, out _uv1, out _uv2, out _uv3);
            if (_is2x)
            {
                // The 2x step is half the sprite height, so the run's end at top - _count * height
                // follows the halved step.
                height = SpriteHelper.GetHeight(_body)*0.5f;
                AddVTiled2x(x, y, width, height, _count, _isOdd);
            }
            else
            {
                height = SpriteHelper.GetHeight(_body);
                AddVTiled(x, y, width, height, _count);
            }
        }
        if (_border != null)
        {
            if (_borderTop || _borderBottom)
            {
                // Far end of the run. For example, 3 tiles of step 1 put it at top - 3.
                float end = top - _count*height;
                var width = SpriteHelper.GetWidth(_border);
                var borderHeight = SpriteHelper.GetHeight(_border);
                // The cap's horizontal position comes from the border offset and the border's left
                // extent.
                var x = _borderOffset.x - SpriteHelper.GetLeftExtent(_border);
                var leftPos = left + x + _bodyOffset.x;
                // The body offset is added to both caps so they follow the body.
                var bottomPos = end + 2 * bodyTopExtent - _borderOffset.y - SpriteHelper.GetTopExtent(_border) + _bodyOffset.y;
                var topPos = top + _borderOffset.y + SpriteHelper.GetTopExtent(_border) + _bodyOffset.y;
                // Lower edge of the top cap, one border height below topPos.
                var bottom = topPos - borderHeight;

                SpriteHelper.GetUVs(_border, out _uv0, out _uv1, out _uv2, out _uv3);
                if (_borderTop)
                    AddQuad(leftPos, topPos, leftPos + width, bottom);
                // The bottom cap is built from bottomPos back toward the top, mirroring the top
                // cap.
                if (_borderBottom)
                    AddQuad(leftPos, bottomPos, leftPos + width, bottomPos + borderHeight);
            }
        }
        
        return true;
    }

    #endregion
}
