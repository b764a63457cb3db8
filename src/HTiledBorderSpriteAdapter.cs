/*
 * Takes a body and border sprite pair from a shared factory, chosen by the serialized type index,
 * and assigns it once to the sibling HTiledBorderSprite2.
 */
using UnityEngine;

[RequireComponent(typeof(HTiledBorderSprite2))]
public class HTiledBorderSpriteAdapter : MonoBehaviour
{
    [RuntimeEnum("GetSpriteNames")] [SerializeField]
    int _spriteType; // 中间图的类型

    void Awake()
    {
        UpdateSprite();
        // Destroyed after one use. A missing component, factory or entry leaves the sprites
        // unchanged.
        Destroy(this);
    }

    void UpdateSprite()
    {
        var spriteBehaviour = GetComponent<HTiledBorderSprite2>();
        if (spriteBehaviour == null) return;

        var factory = SingletonScriptableObject<SpriteAdapterFactory>.Instance;
        if (factory == null) return;

        var spriteData = factory.GetHTiledBorderSprite(_spriteType);
        if (spriteData == null) return;

        spriteBehaviour.Body = spriteData.Sprite1;
        spriteBehaviour.Border = spriteData.Sprite2;
    }
}
