/*
 * Defines a three-option HousePillar set and a one-way house platform built from body, border,
 * bottom and top tiled sprites. OnAwake finds unassigned parts by child name and reads the size,
 * border rows and bottom settings from them. OnSync writes these back, offsets the sorting orders
 * by layer and sets a collider a quarter tile tall, whatever the row count.
 */
using UnityEngine;

public enum HousePillar
{
    None,
    Short,
    Long,
}

//房子
public class House : Platform
{
    [SerializeField]
    [Header("Sprites")]
    private TiledSprite2 _body;
    [SerializeField]
    private IITiledBorder2 _border;
    [SerializeField]
    private HTiledBorderSprite _bottom;
    [SerializeField]
    private HTiledBorderSprite _top;
    [SerializeField]
    [InspectorName("Row 1")]
    [Header("Border")]
    private int _borderRow1 = -1;
    [InspectorName("Row 2")]
    [SerializeField]
    private int _borderRow2 = -1;
    [SerializeField]
    [Header("Bottom")]
    [InspectorName("Left")]
    private bool _bottomLeft;
    [SerializeField]
    [InspectorName("Right")]
    private bool _bottomRight;
    [SerializeField]
    [InspectorName("Show")]
    private bool _hasBottom;

    public override bool IsOneway()
    {
        return true;
    }

    public override void Construct(TiledBehaviour other)
    {
        base.Construct(other);
        // A null other returns after the base copy; an other that is not a House makes the cast
        // throw.
        House behaviour = (House)other;
        if (behaviour == null)
        {
            return;
        }
        _borderRow1 = behaviour._borderRow1;
        _borderRow2 = behaviour._borderRow2;
        _bottomLeft = behaviour._bottomLeft;
        _bottomRight = behaviour._bottomRight;
        _hasBottom = behaviour._hasBottom;
    }

    protected override void OnAwake()
    {
        if (_body == null)
        {
            _body = transform.GetComponentInRootChild<TiledSprite2>("Body");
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
            _top = transform.GetComponentInRootChild<HTiledBorderSprite>("Top");
        }


        // Size comes from the body if it is present. Otherwise the row comes from the border and
        // the column from the top count, then the bottom count, then the border.
        if (_body != null)
        {
            _row = _body.Row;
            _column = _body.Column;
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
                _column = _top.Count;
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
            // A bottom with no tiles is read as hidden, and OnSync keeps it at 0 tiles.
            _hasBottom = _bottom.Count > 0;
        }
    }

    protected override void OnSync()
    {
        int layerOrder = _layer * SortingOrder.PlatformLayerStep;

        if (_body != null)
        {
            _body.Row = _row;
            _body.Column = _column;
            _body.SortingOrder = SortingOrder.Platform + layerOrder;
            _body.Pivot = Pivot.TopLeft;
        }

        if (_border != null)
        {
            _border.Row = _row;
            _border.Column = _column;
            _border.Row1 = _borderRow1;
            _border.Row2 = _borderRow2;
            _border.SortingOrder = SortingOrder.PlatformBorder + layerOrder;
        }

        if (_bottom != null)
        {
            _bottom.BorderLeft = _bottomLeft;
            _bottom.BorderRight = _bottomRight;
            _bottom.Count = _hasBottom ? _column : 0;
            _bottom.SortingOrder = SortingOrder.PlatformBottom + layerOrder;
            // Placing the bottom at -_row * TileHeight puts it just under the body, which grows
            // downward from its top-left pivot; 2 rows give y = -2 * TileHeight.
            _bottom.transform.localPosition = new Vector3(0, -_row * Configs.TileHeight, 0);
        }

        if (_top != null)
        {
            _top.Count = _column;
            _top.SortingOrder = SortingOrder.PlatformTop + layerOrder;
        }

        // Only a thin strip collides, and since IsOneway is true, Platform reports just its top as
        // collidable; with 4 columns the box is 4 * TileWidth by 0.25 * TileHeight.
        SetCollider(_column * Configs.TileWidth, Configs.TileHeight * 0.25f);
    }
}
