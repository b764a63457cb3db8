/// <summary>
/// Stops the owner's movement and triggers the standing animation on entry.
/// </summary>
public class Win : Agent {
    public Win() {
    }
    public override void OnEnter() {
        base.OnEnter();
        _owner.StopMove();
        AnimationTrigger = TriggerHelper.Stand;
    }
}
