/// <summary>
/// Three laser states, with implicit values On 0, Off 1 and Auto 2.
/// </summary>
public enum LaserState
{
    On,
    Off,
    Auto
}
