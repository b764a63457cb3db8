/*
 * Builds a vertical stack of _count body tiles with a cap sprite above and below, each piece
 * optional. QuadCount counts one quad per body tile plus one per cap, and OnRender adds them as
 * body, then top cap, then bottom cap. Without a body, the tile size falls back to
 * Configs.TileWidth and TileHeight, so the caps are still spaced as if _count tiles were present.
 */
using UnityEngine;

public class VTiledBorderSprite2 : MeshBehaviour2 
{
    [SerializeField]
    [Header("Body")]
    [InspectorName("Sprite")]
    private Sprite _body;

    [SerializeField]
    [Header("Border")]
    private Sprite _top;

    [SerializeField]
    private Sprite _bottom;

    [SerializeField]
    private int _count = 1;

    public int Count
    {
        get { return _count; }
        set { Set(ref _count, value); }
    }

    public Sprite Body
    {
        get { return _body; }
        set { Set(ref _body, value); }
    }
    public Sprite Top
    {
        get { return _top; }
        set { Set(ref _top, value); }
    }
    public Sprite Bottom
    {
        get { return _bottom; }
        set { Set(ref _bottom, value); }
    }

    public float Width
    {
        // Zero when there is no body.
        get { return _body != null ? SpriteHelper.GetWidth(_body) : 0; }
    }

    protected override Texture2D MainTexture
    {
        get
        {
            if (_body != null)
                return _body.texture;
            if (_top != null)
                return _top.texture;
            if (_bottom != null)
                return _bottom.texture;
            return null;
        }
    }

    protected override int QuadCount
    {
        get
        {
            // A count below 1 gives zero quads, so the caps are not drawn in that case either.
            if (_count < 1)
                return 0;

            int quadCount = 0;
            if (_body != null)
                quadCount += _count;
            if (_top != null)
                quadCount += 1;
            if (_bottom != null)
                quadCount += 1;
            return quadCount;
        }
    }

    protected override void OnValidate()
    {
        // The pivot is made vertical before base validation runs, so the base sees the converted
        // value.
        _pivot = PivotHelper.ToVertical(_pivot);
        base.OnValidate();
    }

    protected override void OnRender()
    {
        float width = Configs.TileWidth;
        float height = Configs.TileHeight;

        if (_body != null)
        {
            width = SpriteHelper.GetWidth(_body);
            height = SpriteHelper.GetHeight(_body);
        }                

        // Total stack height used for both the pivot and the bottom cap; 3 tiles of 0.5 give 1.5.
        float bodyHeight = height*_count;

        float top = PivotHelper.GetTop(_pivot, bodyHeight);
        var left = 0f;

        if (_body != null)
        {
            SetUVs(_body);

            float x = left - SpriteHelper.GetLeftExtent(_body);
            AddVTiled(x, top, width, height, _count);

            // left moves to the body's horizontal middle, and each cap is placed from there by its
            // own left extent; without a body, the caps are placed from 0.
            left = x + SpriteHelper.GetWidth(_body)*0.5f;
        }
        if (_top != null)
        {
            SetUVs(_top);

            float x = left - SpriteHelper.GetLeftExtent(_top);
            float topPos = top + SpriteHelper.GetTopExtent(_top);
            AddQuad(x, topPos, x + SpriteHelper.GetWidth(_top), topPos - SpriteHelper.GetHeight(_top));
        }
        if (_bottom != null)
        {
            SetUVs(_bottom);

            float x = left - SpriteHelper.GetLeftExtent(_bottom);
            // The bottom cap hangs from the stack's lower end, raised by its own top extent.
            float topPos = top - bodyHeight + SpriteHelper.GetTopExtent(_bottom);
            AddQuad(x, topPos, x + SpriteHelper.GetWidth(_bottom), topPos - SpriteHelper.GetHeight(_bottom));
        }
    }
}
