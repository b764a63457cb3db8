/// <summary>
/// Two diagonal directions, Up and Down, valued 0 and 1.
/// </summary>
public enum DiagonalDirection
{
    Up,
    Down
}
