/// <summary>
/// Four move activation modes; Always is zero, the default when unset.
/// </summary>
public enum MoveActiveType
{
    Always,
    Stand,
    Time,
    Trigger
}
