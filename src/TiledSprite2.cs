/*
 * Tiles one sprite over a _row by _column grid. In 2x mode each tile uses half the sprite's width
 * and height, and the base's GetQuadCount and AddTiled handle the odd row and column flags.
 * QuadCount and OnRender both branch on _is2x, so the quad count always follows the mode that is
 * drawn.
 */
using UnityEngine;

public class TiledSprite2 : MeshBehaviour2 
{
    [SerializeField]
    [Header("Sprite")]
    private Sprite _sprite;
    
    [Show("_sprite", "2x")]
    [SerializeField]
    private bool _is2x;

    [ShowAttribute2("_sprite", "_is2x", "Row Odd")]
    [SerializeField]
    private bool _isRowOdd;

    [ShowAttribute2("_sprite", "_is2x", "Column Odd")]
    [SerializeField]
    private bool _isColumnOdd;

    [SerializeField]
    [Header("Grid")]
    private int _row = 1;

    [SerializeField]
    private int _column = 1;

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

    public bool Is2x
    {
        get { return _is2x; }
        set { Set(ref _is2x, value); }
    }

    public bool IsRowOdd
    {
        get { return _isRowOdd; }
        set { Set(ref _isRowOdd, value); }
    }

    public bool IsColumnOdd
    {
        get { return _isColumnOdd; }
        set { Set(ref _isColumnOdd, value); }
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
            if (_row < 1 || _column < 1)
                return 0;
            // In 2x mode the count is the product of the per-axis counts that the base computes
            // with each axis's odd flag.
            if (_is2x)
                return GetQuadCount(_row, _isRowOdd)*GetQuadCount(_column, _isColumnOdd);
            return _row * _column;
        }
    }

    protected override void OnRender()
    {
        float width = SpriteHelper.GetWidth(_sprite);
        float height = SpriteHelper.GetHeight(_sprite);

        if (_is2x)
        {
            // The halved size serves both as the tile step and for the pivot span.
            width *= 0.5f;
            height *= 0.5f;
        }

        float left;
        float top;
        // The pivot spans the whole grid; 4 columns of half-width 0.5 give 2.
        PivotHelper.GetTopLeft(_pivot, width*_column, height*_row, out left, out top);

        SetUVs(_sprite);

        AddTiled(left, top, width, height, _row, _column, _is2x, _isRowOdd, _isColumnOdd);
    }

    #endregion
}
