/// <summary>
/// HDirection.IsLeft and Sign live in ExtensionMethods.
/// </summary>
public static class HDirectionExtensions
{
    public static bool IsRight(this HDirection direction)
    {
        return direction == HDirection.Right;
    }

    public static bool IsNone(this HDirection direction)
    {
        return direction == HDirection.None;
    }

    /// <summary>
    /// Left and Right swap; None stays None.
    /// </summary>
    public static HDirection Reverse(this HDirection direction)
    {
        switch (direction)
        {
            case HDirection.Left:
                return HDirection.Right;
            case HDirection.Right:
                return HDirection.Left;
            default:
                return HDirection.None;
        }
    }

    /// <summary>
    /// -1 for Left, 1 for Right, 0 for None: a multiplier for x offsets and scales.
    /// </summary>
    public static int ToValue(this HDirection direction)
    {
        switch (direction)
        {
            case HDirection.Left:
                return -1;
            case HDirection.Right:
                return 1;
            default:
                return 0;
        }
    }

    public static Direction ToDirection(this HDirection direction)
    {
        switch (direction)
        {
            case HDirection.Left:
                return Direction.Left;
            case HDirection.Right:
                return Direction.Right;
            default:
                return Direction.None;
        }
    }

    /// <summary>
    /// The direction of a horizontal offset: Right when positive, Left when negative, None when 0.
    /// </summary>
    public static HDirection ToHDirection(this float deltaX)
    {
        if (deltaX > 0)
        {
            return HDirection.Right;
        }
        if (deltaX < 0)
        {
            return HDirection.Left;
        }
        return HDirection.None;
    }
}
