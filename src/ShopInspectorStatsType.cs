/// <summary>
/// Indexes ShopConfig's inspector stats data array.
/// </summary>
public enum ShopInspectorStatsType
{
    HP,
    Mana,
    Damage,
    Critical,
    Combo,
    GunDamage,
    Ammo,
    Piercing,
    DoubleJump,
    Run,
    Auto,
    Shield,
    Lock
}
