/// <summary>
/// Plain sequential values 0..5, not flags: LeftRight is not Left | Right.
/// </summary>
public enum PlaneType
{
    None,
    Left,
    Center,
    Right,
    LeftRight,
    All
}
