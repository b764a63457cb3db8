/// <summary>
/// Groups the numbered ObstacleType variants: each check is true for the base kind and its 2 and 3
/// variants, so Blade and Gear match none of them.
/// </summary>
public static class ObstacleTypeExtensions
{
    public static bool IsSpike(this ObstacleType type)
    {
        return type == ObstacleType.Spike || type == ObstacleType.Spike2 || type == ObstacleType.Spike3;
    }

    public static bool IsWater(this ObstacleType type)
    {
        return type == ObstacleType.Water || type == ObstacleType.Water2 || type == ObstacleType.Water3;
    }

    public static bool IsLaser(this ObstacleType type)
    {
        return type == ObstacleType.Laser || type == ObstacleType.Laser2 || type == ObstacleType.Laser3;
    }
}
