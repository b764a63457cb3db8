/// <summary>
/// Conditions for a wave: Immediate, Trigger or Follow; Immediate is the default value.
/// </summary>
public enum WaveCondition
{
    Immediate,
    Trigger,
    Follow
}
