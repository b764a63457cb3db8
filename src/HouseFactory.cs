/*
 * Singleton asset of house sprite tables: body and border sprites are fetched by index, and bottom
 * or top sprite pairs are written into two ref arguments.
 */
using UnityEngine;

public class HouseFactory : SingletonScriptableObject<HouseFactory>
{
    [SerializeField]
    [Element]
    private Sprite[] _bodies;
    [SerializeField]
    [Element]
    private Sprite[] _borders;
    [SerializeField]
    private SpritePair[] _bottoms;
    [SerializeField]
    private SpritePair[] _tops;

    public Sprite GetBody(int index)
    {
        return _bodies.HardGet(index);
    }

    public Sprite GetBorder(int index)
    {
        return _borders.HardGet(index);
    }

    public void GetBottom(int index, ref Sprite sprite1, ref Sprite sprite2)
    {
        SpritePair behaviour = _bottoms.HardGet(index);
        if (behaviour != null)
        {
            sprite1 = behaviour.Sprite1;
            sprite2 = behaviour.Sprite2;
        }
        else
        {
            // When HardGet gives no pair for the index, both outputs are set to null rather than
            // left holding the caller's earlier sprites.
            sprite1 = sprite2 = null;
        }
    }

    public void GetTop(int index, ref Sprite sprite1, ref Sprite sprite2)
    {
        SpritePair behaviour = _tops.HardGet(index);
        if (behaviour != null)
        {
            sprite1 = behaviour.Sprite1;
            sprite2 = behaviour.Sprite2;
        }
        else
        {
            sprite1 = sprite2 = null;
        }
    }
}
