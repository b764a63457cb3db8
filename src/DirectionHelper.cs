/// <summary>
/// Extension methods of Direction.
/// </summary>
public static class DirectionHelper
{
    /// <summary>
    /// None is the enum's first value, 0, so a Direction left at its default reads as None here.
    /// </summary>
    public static bool IsNone(this Direction direction)
    {
        return direction == Direction.None;
    }

    /// <summary>
    /// Also true for Direction.LEFT, because both names hold the same value; the same goes for
    /// RIGHT in IsRight.
    /// </summary>
    public static bool IsLeft(this Direction direction)
    {
        return direction == Direction.Left;
    }

    public static bool IsRight(this Direction direction)
    {
        return direction == Direction.Right;
    }

    public static bool IsUp(this Direction direction)
    {
        return direction == Direction.Up;
    }

    public static bool IsDown(this Direction direction)
    {
        return direction == Direction.Down;
    }

    /// <summary>
    /// Left and Right swap, Up and Down swap, None stays None.
    /// </summary>
    public static Direction Reverse(this Direction direction)
    {
        // For each named value, reversing twice gives back the value you started with; for
        // example, Up becomes Down and then Up again.
        switch (direction)
        {
            case Direction.Left:
                return Direction.Right;
            case Direction.Right:
                return Direction.Left;
            case Direction.Up:
                return Direction.Down;
            case Direction.Down:
                return Direction.Up;
            default:
                // This branch covers None and any int cast to Direction outside the named values,
                // such as (Direction)7.
                return Direction.None;
        }
    }

    /// <summary>
    /// The horizontal part: Up, Down and None give HDirection.None.
    /// </summary>
    public static HDirection ToHDirection(this Direction direction)
    {
        switch (direction)
        {
            case Direction.Left:
                return HDirection.Left;
            case Direction.Right:
                return HDirection.Right;
            default:
                return HDirection.None;
        }
    }
}
