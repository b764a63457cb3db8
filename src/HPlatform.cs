/*
 * Sizes a horizontal tiled sprite to the column count and gives it the layer's top sorting order
 * when layering is on. It also sets a horizontal collider as wide as the columns.
 */
using UnityEngine;


public class HPlatform : Platform
{
    [SerializeField]
    protected HTiledBorderSprite2 _sprite;

    [RuntimeEnum("GetPlatformNames")]
    [SerializeField]
    private int _platformType;

    protected override void OnSync()
    {
        if (_sprite != null)
        {
            _sprite.Count = _column;
            if (_layerEnabled)
            {
                _sprite.SortingOrder = SortingOrder.PlatformTop + _layer * SortingOrder.PlatformLayerStep;
            }
        }

        SetHCollider(_column * Configs.TileWidth, 0);
    }

}
