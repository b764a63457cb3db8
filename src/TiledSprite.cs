/*
 * Builds a grid mesh that repeats one sprite _row by _column times. Tile origins advance by
 * _tileWidth and _tileHeight, while each quad keeps the sprite's own size, so tiles may overlap or
 * leave gaps. QuadCount gives row × column, and OnRender adds one quad per cell.
 */
using UnityEngine;

public class TiledSprite : MeshBehaviour2 
{
    [SerializeField]
    private Sprite _sprite;

    [SerializeField]
    [Header("Grid")]
    private int _row = 1;

    [SerializeField]
    private int _column = 1;

    [SerializeField]
    private float _tileWidth = Configs.TileWidth;
    
    [SerializeField]
    private float _tileHeight = Configs.TileHeight;

    public int Row
    {
        get { return _row; }
        set { Set(ref _row, value); }
    }

    public int Column
    {
        get { return _column; }
        set { Set(ref _column, value); }
    }

    public Sprite Sprite
    {
        get { return _sprite; }
        set { Set(ref _sprite, value); }
    }

    #region Implementation of MeshBehaviour

    protected override Texture2D MainTexture
    {
        get
        {
            if (_sprite != null)
                return _sprite.texture;
            return null;
        }
    }

    protected override int QuadCount
    {
        get
        {
            if (_sprite == null)
                return 0;
            // Zero when either dimension is below 1, so nothing is drawn.
            if (_row < 1 || _column < 1)
                return 0;
            return _row * _column;
        }
    }

    protected override void OnRender()
    {
        float width = SpriteHelper.GetWidth(_sprite);
        float height = SpriteHelper.GetHeight(_sprite);

        float left;
        float top;
        // The pivot is applied to the span between the first and last tile origins, (column - 1)
        // steps wide; 3 columns of step 1 span 2.
        PivotHelper.GetTopLeft(_pivot,
            _tileWidth*(_column - 1), _tileHeight*(_row - 1), out left, out top);

        // Moves from the pivot-placed origin to the sprite's top-left corner, using its extents.
        left -= SpriteHelper.GetLeftExtent(_sprite);
        top += SpriteHelper.GetTopExtent(_sprite);

        SetUVs(_sprite);

        float x1;
        float x2;
        float y2;
        for (int i = 0; i < _row; i++)
        {
            x1 = left;
            y2 = top - height;
            for (int j = 0; j < _column; j++)
            {
                // The quad keeps the sprite's full width while x1 advances by _tileWidth.
                x2 = x1 + width;
                AddQuad(x1, top, x2, y2);
                x1 += _tileWidth;
            }
            top -= _tileHeight;
        }
    }

    #endregion
}
