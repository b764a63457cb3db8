/// <summary>
/// Mission target ids are stored as ints (MissionData, Mission.Serialize) and are the enum values.
/// </summary>
public static class MiscTargetExtensions
{
    public static MiscTarget ToMiscTarget(this int targetId)
    {
        return (MiscTarget)targetId;
    }
}
