/// <summary>
/// Reverse maps Up to Down, and Down or any other value to Up.
/// </summary>
public static class VDirectionExtensions
{
    public static VDirection Reverse(this VDirection direction)
    {
        return direction == VDirection.Up ? VDirection.Down : VDirection.Up;
    }
}
