/// <summary>
/// Extension methods of ICollidable.
/// </summary>
public static class CollidableExtensions
{
    /// <summary>
    /// A Platform decides by itself. Any other collidable is one-way when its top is solid and its
    /// sides are not (the rule ColliderHelper.IsOneway uses for colliders), so it is landed on from
    /// above and passed from the sides.
    /// </summary>
    public static bool IsOneway(this ICollidable collidable)
    {
        var platform = collidable as Platform;
        if (platform != null)
        {
            return platform.IsOneway();
        }
        return collidable.IsCollidableTop() && !collidable.IsCollidableLeft() && !collidable.IsCollidableRight();
    }

    /// <summary>
    /// direction is the way the moving body travelled when it met the collidable: moving Down it
    /// meets the top, moving Up the bottom, moving Right the left side and moving Left the right
    /// side. With no direction the contact cannot be refused.
    /// </summary>
    public static bool CanCollideFromDirection(this ICollidable collidable, Direction direction)
    {
        switch (direction)
        {
            case Direction.Down:
                return collidable.IsCollidableTop();
            case Direction.Up:
                return collidable.IsCollidableBottom();
            case Direction.Right:
                return collidable.IsCollidableLeft();
            case Direction.Left:
                return collidable.IsCollidableRight();
            default:
                return true;
        }
    }
}
