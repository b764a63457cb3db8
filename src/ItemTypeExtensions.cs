public static class ItemTypeExtensions
{
    /// <summary>
    /// Coins and gems are the items with a sprite animation (AnimationItemConfig); they also blink
    /// before they disappear.
    /// </summary>
    public static bool HasAnimation(this ItemType type)
    {
        return type == ItemType.Coin || type == ItemType.Gem;
    }

    /// <summary>
    /// Coins, HP and mana come in levels (one prefab and pool per level); gems and ammo have one.
    /// </summary>
    public static bool HasLevel(this ItemType type)
    {
        return type == ItemType.Coin || type == ItemType.Hp || type == ItemType.Mana;
    }
}
