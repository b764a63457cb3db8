/*
 * Exposes the sprite of an assigned SpriteRenderer, which must be set before Sprite is used.
 */
using UnityEngine;

public class SpriteAdapter : MonoBehaviour
{
    [SerializeField] private SpriteRenderer _spriteRenderer;

    public Sprite Sprite
    {
        get => _spriteRenderer.sprite;
        set => _spriteRenderer.sprite = value;
    }
}
