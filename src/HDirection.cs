/// <summary>
/// Left is 0 and Right is 1: Slip builds a direction with (HDirection)(isRight ? 1 : 0).
/// </summary>
public enum HDirection
{
    Left,
    Right,
    None
}
