/// <summary>
/// Names the animation events that AnimationEventHandler passes to its Callback listeners.
/// </summary>
public enum AnimationEventType
{
    ClexReverseAttack,
    ClexFinishAttack
}
