/// <summary>
/// Seven notification texts; FullGun is zero, the default when unset.
/// </summary>
public enum NotificationText
{
    FullGun,
    FullHp,
    FullMana,
    Locked,
    NotReady,
    Saved,
    SecretItem
}
