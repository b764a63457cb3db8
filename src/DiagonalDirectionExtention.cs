/// <summary>
/// Returns the opposite DiagonalDirection: Up becomes Down, Down becomes Up, and any other value
/// gives Up.
/// </summary>
public static class DiagonalDirectionExtention
{
    public static DiagonalDirection Revense(this DiagonalDirection direction)
    {
        if (direction == DiagonalDirection.Up)
        {
            return DiagonalDirection.Down;
        }
        else if (direction == DiagonalDirection.Down)
        {
            return DiagonalDirection.Up;
        }
        return DiagonalDirection.Up;
    }
}
