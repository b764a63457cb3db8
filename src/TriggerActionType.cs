/// <summary>
/// Kinds of trigger action: Active, Deactive or Destroy.
/// </summary>
public enum TriggerActionType
{
    Active,
    Deactive,
    Destroy
}
