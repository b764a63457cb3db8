/// <summary>
/// Groups of enemy types as PrefabFactory lists them: soldiers (Wolf, Monkey, Puss, Fox, RedBull,
/// configured through SoldierConfig), the Bird, bosses (Rhino, Gorilla, Cat, RhinoKnight) and
/// animals (Snail, Worm, Chicken, Egg).
/// </summary>
public static class EnemyTypeExtensions
{
    public static bool IsSoldier(this EnemyType type)
    {
        switch (type)
        {
            case EnemyType.Wolf:
            case EnemyType.Monkey:
            case EnemyType.Puss:
            case EnemyType.Fox:
            case EnemyType.RedBull:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The enemies at the end of each zone: Rhino, Gorilla, Cat and RhinoKnight.
    /// </summary>
    public static bool IsBoss(this EnemyType type)
    {
        switch (type)
        {
            case EnemyType.Rhino:
            case EnemyType.Gorilla:
            case EnemyType.Cat:
            case EnemyType.RhinoKnight:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Animals are spawned with a wave but are not counted as its enemies.
    /// </summary>
    public static bool IsAnimal(this EnemyType type)
    {
        switch (type)
        {
            case EnemyType.Snail:
            case EnemyType.Worm:
            case EnemyType.Chicken:
            case EnemyType.Egg:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Types whose spawn takes a facing (soldiers, Snail, Chicken), so their entrance copy is
    /// mirrored when they face left. Worms face up or down, and the Bird, Egg and bosses ignore it.
    /// </summary>
    public static bool Flipable(this EnemyType type)
    {
        return type.IsSoldier() || type == EnemyType.Snail || type == EnemyType.Chicken;
    }

    /// <summary>
    /// Soldier rule: the RedBull cannot be grabbed, the other soldiers can.
    /// </summary>
    public static bool CanBeGrabbed(this EnemyType type)
    {
        return type.IsSoldier() && type != EnemyType.RedBull;
    }

    /// <summary>
    /// Soldier rule: the RedBull cannot be stunned, the other soldiers can.
    /// </summary>
    public static bool CanBeStunned(this EnemyType type)
    {
        return type.IsSoldier() && type != EnemyType.RedBull;
    }

    /// <summary>
    /// Soldier rule: a strong enough hit knocks a soldier down, except the RedBull.
    /// </summary>
    public static bool Fallable(this EnemyType type)
    {
        return type.IsSoldier() && type != EnemyType.RedBull;
    }
}
