/*
 * Sizes a tiled block as _row and _column times the configured tile size. Awake runs the OnAwake
 * hook once for subclasses and then removes this component.
 */
using UnityEngine;

public class TileBehaviour2 : MonoBehaviour
{
    [SerializeField]
    protected int _row = 1;

    [SerializeField]
    protected int _column = 1;

    protected virtual float Width
    {
        get { return _column * Configs.TileWidth; }
    }

    protected virtual float Height
    {
        get { return _row * Configs.TileHeight; }
    }

    private void Awake()
    {
        OnAwake();     
        Destroy(this);
    }

    protected virtual void OnAwake()
    {
    }
}
