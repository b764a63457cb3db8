/// <summary>
/// The two bullet owners, told apart by the extensions that follow.
/// </summary>
public enum BulletType
{
    PlayerBullet,
    EnemyBullet
}
