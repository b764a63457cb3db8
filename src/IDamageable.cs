public interface IDamageable
{
    bool CanDamagedBy(ObjectType type);

    /// <summary>
    /// Returns true when the damage was taken.
    /// </summary>
    bool OnDamaged(DamageData3 data);
}
