/*
 * Map decoration like MapItem, except the sprite goes onto its TiledSprite component if one is
 * present.
 */
using UnityEngine;

[RequireComponent(typeof(TiledSprite))]
public class TiledMapItem : BaseMapItem
{
    protected override void SetSprite(Sprite sprite)
    {
        var tiledSprite = GetComponent<TiledSprite>();
        if (tiledSprite != null)
        {
            tiledSprite.Sprite = sprite;
        }
    }


}
