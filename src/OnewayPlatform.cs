/*
 * A one-way platform made of body, border and top tiled sprites. OnAwake finds unassigned parts by
 * child name and takes the row and column from the body, or else the row from the border and the
 * column from the top. OnSync writes them back with layer-based sorting orders.
 */
using UnityEngine;

// 单向平台
public class OnewayPlatform : Platform
{
    [SerializeField]
    [Header("Sprites")]
    private TiledSprite2 _platform;
    [SerializeField]
    private IITiledBorder2 _border;
    [SerializeField]
    private HTiledBorderSprite _top;

    public override bool IsOneway()
    {
        return true;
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
        if (_top == null)
        {
            _top = transform.GetComponentInRootChild<HTiledBorderSprite>("Top");
        }
        if (_platform != null)
        {
            _row = _platform.Row;
            _column = _platform.Column;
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
                // Without a body or a top, _column keeps its serialized value.
                _column = _top.Count;
            }
        }
    }

    protected override void OnSync()
    {
        int layerOrder = _layer * SortingOrder.PlatformLayerStep;

        if (_platform != null)
        {
            _platform.Row = _row;
            _platform.Column = _column;
            _platform.SortingOrder = SortingOrder.Platform + layerOrder;
            _platform.Pivot = Pivot.TopLeft;
        }

        if (_border != null)
        {
            _border.Row = _row;
            _border.Column = _column;
            _border.SortingOrder = SortingOrder.PlatformBorder + layerOrder;
        }

        if (_top != null)
        {
            _top.Count = _column;
            _top.SortingOrder = SortingOrder.PlatformTop + layerOrder;
        }
        // The collider is a quarter tile tall for any row count, and IsOneway makes Platform
        // report only its top as collidable.
        SetCollider(_column * Configs.TileWidth, Configs.TileHeight * 0.25f);
    }
}
