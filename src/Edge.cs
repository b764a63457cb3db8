/// <summary>
/// The four sides Left, Right, Top and Bottom, valued 0 to 3.
/// </summary>
public enum Edge
{
    Left,
    Right,
    Top,
    Bottom
}
