/*
 * Reports which sides of an object take collisions by testing single bits of a CollisionSide flags
 * value, which defaults to All and can be changed at runtime.
 */
using UnityEngine;

public class CollidableObject : MonoBehaviour, ICollidable
{
    [EnumFlags, SerializeField]
    private CollisionSide _collideSide = CollisionSide.All;
    public CollisionSide CollisionSide
    {
        get { return _collideSide; }
        set { _collideSide = value; }
    }

    public bool IsCollidableTop()
    {
        // Nonzero means the Top bit is set, whatever other bits are also set.
        return (_collideSide & CollisionSide.Top) != 0;
    }

    public bool IsCollidableBottom()
    {
        return (_collideSide & CollisionSide.Bottom) != 0;
    }

    public bool IsCollidableRight()
    {
        return (_collideSide & CollisionSide.Right) != 0;
    }

    public bool IsCollidableLeft()
    {
        return (_collideSide & CollisionSide.Left) != 0;
    }
}
