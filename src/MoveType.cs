/// <summary>
/// Three move directions; Horizontal is zero, the default when unset.
/// </summary>
public enum MoveType
{
    Horizontal,
    Vertical,
    Diagonal
}
