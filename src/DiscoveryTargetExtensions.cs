/// <summary>
/// Mission target ids are stored as ints (MissionData, Mission.Serialize) and are the enum values.
/// </summary>
public static class DiscoveryTargetExtensions
{
    public static DiscoveryTarget ToDiscoveryTarget(this int targetId)
    {
        return (DiscoveryTarget)targetId;
    }

    /// <summary>
    /// Lower-case name for mission text, e.g. "Discover secret area 2 times".
    /// </summary>
    public static string GetName(this DiscoveryTarget target)
    {
        switch (target)
        {
            case DiscoveryTarget.SecretArea:
                return "secret area";
            case DiscoveryTarget.SecretItem:
                return "secret item";
            default:
                return "secret";
        }
    }
}
