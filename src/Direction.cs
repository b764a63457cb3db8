/// <summary>
/// LEFT and RIGHT are the same values as Left and Right under the upper-case names BoxRay uses.
/// </summary>
public enum Direction
{
    None,
    Left,
    Right,
    Up,
    Down,
    LEFT = Left,
    RIGHT = Right
}
