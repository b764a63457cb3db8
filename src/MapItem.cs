/*
 * Map decoration whose SetSprite puts the sprite on its SpriteRenderer, skipping the assignment if
 * the renderer is missing.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class MapItem : BaseMapItem
{
    protected override void SetSprite(Sprite sprite)
    {
        var spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = sprite;
        }     
    }

}
