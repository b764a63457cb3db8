/// <summary>
/// PlayerType.SetPurchased lives in ExtensionMethods. Ownership is the bit 1 &lt;&lt; (int)type of
/// GamePrefs.CharacterTypeFlags (the PlayerTypeFlag values).
/// </summary>
public static class PlayerTypeExtensions
{
    /// <summary>
    /// Clex and Dlex are the heroes; Alex is the starting character.
    /// </summary>
    public static bool IsHero(this PlayerType type)
    {
        return type != PlayerType.Alex;
    }

    /// <summary>
    /// Alex is always owned; a hero is owned once its PlayerTypeFlag bit is set.
    /// </summary>
    public static bool IsPurchased(this PlayerType type)
    {
        if (!type.IsHero())
        {
            return true;
        }

        PlayerTypeFlag flag = (PlayerTypeFlag)(1 << (int)type);
        return (GamePrefs.CharacterTypeFlags & flag) != 0;
    }
}
