/// <summary>
/// Kinds of trigger; None is the first member, so it is the default value.
/// </summary>
public enum TriggerType
{
    None,
    EnableControl,
    Fight,
    SecretArea,
    SecretItem
}
