/// <summary>
/// Predicates on BulletType that each test for one enum value, so call sites can ask whose bullet
/// it is.
/// </summary>
public static class BulletTypeExtensions
{
    public static bool IsPlayerBullet(this BulletType type)
    {
        return type == BulletType.PlayerBullet;
    }

    public static bool IsEnemyBullet(this BulletType type)
    {
        return type == BulletType.EnemyBullet;
    }
}
