/*
 * Builds a solid platform from up to four tiled sprite parts (a body, a side border, a bottom
 * strip and a top plane) and keeps their layout in serialized fields. OnAwake finds unassigned
 * parts by child name and copies their current settings into the fields. OnSync writes the fields
 * back into each part present, offsets the sorting orders by layer and sizes the collider.
 * Construct copies the layout fields from another HardPlatform.
 */
using System;
using UnityEngine;

//硬板平台
public class HardPlatform : Platform
{
    [SerializeField]
    [Header("Tiling")]
    [InspectorName("Row Odd")]
    private bool _isRowOdd;
    [SerializeField]
    [InspectorName("Column Odd")]
    private bool _isColumnOdd;

    [SerializeField]
    [Header("Sprites")]
    private TiledSprite2 _platform;
    [SerializeField]
    private IITiledBorder2 _border;
    [SerializeField]
    private HTiledBorderSprite _bottom;
    [SerializeField]
    private PlaneSprite _top;
    [SerializeField]
    [Header("Border")]
    [InspectorName("Left")]
    private int _borderRow1 = -1;
    [InspectorName("Right")]
    [SerializeField]
    private int _borderRow2 = -1;

    [Header("Top")]
    [InspectorName("Plane Type")]
    [SerializeField]
    private PlaneType _topPlaneType = PlaneType.All;

    [InspectorName("Left")]
    [SerializeField]
    private bool _topLeft = true;
    [InspectorName("Right")]
    [SerializeField]
    private bool _topRight = true;
    [Header("Bottom")]
    [SerializeField]
    [InspectorName("Left")]
    private bool _bottomLeft = true;
    [SerializeField]
    [InspectorName("Right")]
    private bool _bottomRight = true;
    [InspectorName("Column 1")]
    [SerializeField]
    private int _topColumn1;
    [InspectorName("Column 2")]
    [SerializeField]
    private int _topColumn2;
    [SerializeField]
    [InspectorName("Show")]
    private bool _hasBottom;

    public override void Construct(TiledBehaviour other)
    {
        base.Construct(other);
        // The explicit cast throws if other is a different type; a null other passes through as
        // null and returns after the base copy.
        HardPlatform behaviour = (HardPlatform)other;
        if (behaviour == null)
        {
            return;
        }

        _isRowOdd = behaviour._isRowOdd;
        _isColumnOdd = behaviour._isColumnOdd;
        _borderRow1 = behaviour._borderRow1;
        _borderRow2 = behaviour._borderRow2;
        _bottomLeft = behaviour._bottomLeft;
        _bottomRight = behaviour._bottomRight;
        _hasBottom = behaviour._hasBottom;
        _topPlaneType = behaviour._topPlaneType;
        _topColumn1 = behaviour._topColumn1;
        _topColumn2 = behaviour._topColumn2;
        _topLeft = behaviour._topLeft;
        _topRight = behaviour._topRight;
    }

    protected override void OnAwake()
    {
        if (_platform == null)
        {
            _platform = transform.GetComponentInRootChild<TiledSprite2>("Platform");
        }
        if (_border == null)
        {
            _border = transform.GetComponentInRootChild<IITiledBorder2>("Border");
        }
        if (_bottom == null)
        {
            _bottom = transform.GetComponentInRootChild<HTiledBorderSprite>("Bottom");
        }
        if (_top == null)
        {
            _top = transform.GetComponentInRootChild<PlaneSprite>("Top");
        }

        // The body is the preferred source of size and odd flags. Without it, the row comes from
        // the border and the column from the top, bottom or border, whichever is found first;
        // values not found keep their serialized settings.
        if (_platform != null)
        {
            _row = _platform.Row;
            _column = _platform.Column;
            _isRowOdd = _platform.IsRowOdd;
            _isColumnOdd = _platform.IsColumnOdd;
        }
        else
        {
            //获取行数
            if (_border != null)
            {
                _row = _border.Row;
            }

            //获取列数
            if (_top != null)
            {
                _column = _top.Column;
            }
            else if (_bottom != null)
            {
                _column = _bottom.Count;
            }
            else if (_border != null)
            {
                _column = _border.Column;
            }
        }


        if (_border != null)
        {
            _borderRow1 = _border.Row1;
            _borderRow2 = _border.Row2;
        }

        if (_bottom != null)
        {
            _bottomLeft = _bottom.BorderLeft;
            _bottomRight = _bottom.BorderRight;
            // An empty bottom strip reads as hidden, and OnSync later gives it 0 tiles instead of
            // the column count.
            _hasBottom = _bottom.Count > 0;
        }

        if (_top != null)
        {
            _topPlaneType = _top.PlaneType;
            _topColumn1 = _top.Column1;
            _topColumn2 = _top.Column2;
            _topLeft = _top.BorderLeft;
            _topRight = _top.BorderRight;
        }
    }

    protected override void OnSync()
    {
        // Every part is shifted by the same layer offset, so a platform on layer 2 draws all its
        // parts 2 * PlatformLayerStep above a layer 0 platform.
        int layerOrder = _layer * SortingOrder.PlatformLayerStep;

        if (_platform != null)
        {
            _platform.Row = _row;
            _platform.Column = _column;
            _platform.IsRowOdd = _isRowOdd;
            _platform.IsColumnOdd = _isColumnOdd;
            _platform.SortingOrder = SortingOrder.Platform + layerOrder;
            _platform.Pivot = Pivot.TopLeft;
        }

        if (_border != null)
        {
            _border.Row = _row;
            _border.Column = _column;
            // The border takes its odd flag from the row parity, while the bottom and top take the
            // column parity.
            _border.Odd = _isRowOdd;
            _border.Row1 = _borderRow1;
            _border.Row2 = _borderRow2;
            _border.SortingOrder = SortingOrder.PlatformBorder + layerOrder;
        }

        if (_bottom != null)
        {
            _bottom.Count = (_hasBottom ? _column : 0);
            _bottom.Odd = _isColumnOdd;
            _bottom.BorderLeft = _bottomLeft;
            _bottom.BorderRight = _bottomRight;
            _bottom.SortingOrder = SortingOrder.PlatformBottom + layerOrder;
            // The bottom strip moves below the body, which hangs down from a top-left pivot; with
            // 3 rows it sits at y = -3 * TileHeight.
            _bottom.transform.localPosition = new Vector3(0, -_row * Configs.TileHeight, 0);
        }

        if (_top != null)
        {
            _top.Column = _column;
            _top.Odd = _isColumnOdd;
            _top.PlaneType = _topPlaneType;
            _top.Column1 = _topColumn1;
            _top.Column2 = _topColumn2;
            _top.BorderLeft = _topLeft;
            _top.BorderRight = _topRight;
            _top.SortingOrder = SortingOrder.PlatformTop + layerOrder;
        }
        // Unlike the one-way platforms, this collider covers the full row height.
        SetCollider(_column * Configs.TileWidth, _row * Configs.TileHeight);
    }
}
