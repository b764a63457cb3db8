/// <summary>
/// Vertical direction; Up is the first member, so it is the default value.
/// </summary>
public enum VDirection
{
    Up,
    Down
}
