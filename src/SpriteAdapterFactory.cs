/*
 * Singleton asset that holds body and border sprite pairs, looked up by index through HardGet.
 */
using UnityEngine;

public class SpriteAdapterFactory : SingletonScriptableObject<SpriteAdapterFactory>
{
    [SerializeField]
    [Tooltip("Body|Border")]
    private DoubleSprite[] _hTiledBorderSprites;

    public DoubleSprite GetHTiledBorderSprite(int index)
    {
        return _hTiledBorderSprites.HardGet(index);
    }
}
