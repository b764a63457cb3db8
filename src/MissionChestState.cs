/// <summary>
/// Three mission chest states; Locked is zero, the default when unset.
/// </summary>
public enum MissionChestState
{
    Locked,
    Progressing,
    Ready
}
