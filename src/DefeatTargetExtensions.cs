/// <summary>
/// Mission target ids are stored as ints (MissionData, Mission.Serialize) and are the enum values.
/// </summary>
public static class DefeatTargetExtensions
{
    /// <summary>
    /// The cast does no range check, so an id with no DefeatTarget member comes back as an unnamed
    /// enum value rather than failing; ToEnemyType then gives EnemyType.None for it and GetName
    /// gives "enemy" or "enemies".
    /// </summary>
    public static DefeatTarget ToDefeatTarget(this int targetId)
    {
        return (DefeatTarget)targetId;
    }

    /// <summary>
    /// The enemy type of the same name; None gives EnemyType.None.
    /// </summary>
    public static EnemyType ToEnemyType(this DefeatTarget target)
    {
        // Each case names its pair explicitly instead of casting across, because the two enums
        // need not share numbers; EnemyType.Monkey is 1, for instance.
        switch (target)
        {
            case DefeatTarget.Monkey:
                return EnemyType.Monkey;
            case DefeatTarget.Puss:
                return EnemyType.Puss;
            case DefeatTarget.Fox:
                return EnemyType.Fox;
            case DefeatTarget.RedBull:
                return EnemyType.RedBull;
            case DefeatTarget.Bird:
                return EnemyType.Bird;
            case DefeatTarget.Rhino:
                return EnemyType.Rhino;
            case DefeatTarget.Gorilla:
                return EnemyType.Gorilla;
            case DefeatTarget.Cat:
                return EnemyType.Cat;
            case DefeatTarget.RhinoKnight:
                return EnemyType.RhinoKnight;
            case DefeatTarget.Snail:
                return EnemyType.Snail;
            case DefeatTarget.Worm:
                return EnemyType.Worm;
            case DefeatTarget.Egg:
                return EnemyType.Egg;
            case DefeatTarget.Chicken:
                return EnemyType.Chicken;
            // Any target without a case, including None and unnamed values from ToDefeatTarget,
            // maps to EnemyType.None.
            default:
                return EnemyType.None;
        }
    }

    /// <summary>
    /// Lower-case name for mission text, singular when count is 1 and plural otherwise, e.g.
    /// "Defeat 3 foxes".
    /// </summary>
    public static string GetName(this DefeatTarget target, int count)
    {
        // Only a count of exactly 1 takes the singular, so 0 and negative counts read as plural,
        // e.g. "Defeat 0 foxes".
        bool one = count == 1;
        switch (target)
        {
            case DefeatTarget.Monkey:
                return one ? "monkey" : "monkeys";
            case DefeatTarget.Puss:
                // Plurals are written out per case because some are irregular, as with puss to
                // pusses and fox to foxes.
                return one ? "puss" : "pusses";
            case DefeatTarget.Fox:
                return one ? "fox" : "foxes";
            case DefeatTarget.RedBull:
                return one ? "red bull" : "red bulls";
            case DefeatTarget.Bird:
                return one ? "bird" : "birds";
            case DefeatTarget.Rhino:
                return one ? "rhino" : "rhinos";
            case DefeatTarget.Gorilla:
                return one ? "gorilla" : "gorillas";
            case DefeatTarget.Cat:
                return one ? "cat" : "cats";
            case DefeatTarget.RhinoKnight:
                return one ? "rhino knight" : "rhino knights";
            case DefeatTarget.Snail:
                return one ? "snail" : "snails";
            case DefeatTarget.Worm:
                return one ? "worm" : "worms";
            case DefeatTarget.Egg:
                return one ? "egg" : "eggs";
            case DefeatTarget.Chicken:
                return one ? "chicken" : "chickens";
            // Targets without a case fall back to the generic word, e.g. a count of 2 gives
            // "enemies".
            default:
                return one ? "enemy" : "enemies";
        }
    }
}
