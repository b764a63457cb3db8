/// <summary>
/// Plain sequential values, not flags; Down is 0, the default.
/// </summary>
public enum PointerType
{
    Down,
    Up,
    Enter,
    Exit,
    Cancel
}
