/// <summary>
/// Mission target ids are stored as ints (MissionData, Mission.Serialize) and are the enum values.
/// </summary>
public static class CollectionTargetExtensions
{
    public static CollectionTarget ToCollectionTarget(this int targetId)
    {
        return (CollectionTarget)targetId;
    }

    /// <summary>
    /// The item picked up for this target. Stars are not items and, like None, give ItemType.None.
    /// </summary>
    public static ItemType ToItemType(this CollectionTarget target)
    {
        switch (target)
        {
            case CollectionTarget.Coin:
                return ItemType.Coin;
            case CollectionTarget.Gem:
                return ItemType.Gem;
            case CollectionTarget.Hp:
                return ItemType.Hp;
            case CollectionTarget.Mana:
                return ItemType.Mana;
            case CollectionTarget.Gun:
                return ItemType.Gun;
            default:
                return ItemType.None;
        }
    }

    /// <summary>
    /// Lower-case name for mission text, singular when count is 1 and plural otherwise, e.g.
    /// "Collect 5 coins".
    /// </summary>
    public static string GetName(this CollectionTarget target, int count)
    {
        bool one = count == 1;
        switch (target)
        {
            case CollectionTarget.Hp:
                return "HP";
            case CollectionTarget.Star:
                return one ? "star" : "stars";
            case CollectionTarget.Gem:
                return one ? "gem" : "gems";
            case CollectionTarget.Mana:
                return "mana";
            case CollectionTarget.Gun:
                return "ammo";
            case CollectionTarget.Coin:
                return one ? "coin" : "coins";
            default:
                return one ? "item" : "items";
        }
    }
}
