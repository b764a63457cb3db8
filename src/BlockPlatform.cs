using UnityEngine;

/// <summary>
/// A solid map block: it stops movement from every side and can be stood on.
/// </summary>
public class BlockPlatform : MonoBehaviour, ICollidable
{
    public bool IsCollidableLeft()
    {
        return true;
    }

    public bool IsCollidableTop()
    {
        return true;
    }

    public bool IsCollidableRight()
    {
        return true;
    }

    public bool IsCollidableBottom()
    {
        return true;
    }
}
