/*
 * Vertical platform that, on each sync, sets its bordered sprite's segment count to _row and its
 * sorting order by layer, then fits the collider width to the sprite, centred on the pivot.
 */
using UnityEngine;

public class VPlatform : Platform
{
    [SerializeField]
    protected VTiledBorderSprite2 _sprite;

    [SerializeField]
    [RuntimeEnum("GetPlatformNames")]
    private int _platformType;

    protected override void OnSync()
    {
        // Without a sprite, the collider width becomes 0.
        float width = 0;
            
        if(_sprite != null)
        {
            _sprite.Count = _row;
            _sprite.SortingOrder = SortingOrder.PlatformTop + _layer * SortingOrder.PlatformLayerStep;

            width = _sprite.Width;
        }

        SetHCollider(width, 0.5f);
    }
}
