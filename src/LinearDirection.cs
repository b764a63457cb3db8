/// <summary>
/// Two horizontal directions; unlike HDirection, it has no None value.
/// </summary>
public enum LinearDirection
{
    Left,
    Right
}
