/// <summary>
/// The player's hit points: while not Damageable (immortal) the count cannot go down.
/// </summary>
public class ExtraHPComponent : HPComponent
{
    public bool Damageable { get; set; } = true;

    public override int Count
    {
        get { return base.Count; }
        set
        {
            if (!Damageable && value < base.Count)
            {
                return;
            }
            base.Count = value;
        }
    }
}
