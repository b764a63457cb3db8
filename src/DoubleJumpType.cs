/// <summary>
/// Double-jump modes: None, Normal or Attack, valued 0 to 2.
/// </summary>
public enum DoubleJumpType
{
    None,
    Normal,
    Attack
}
