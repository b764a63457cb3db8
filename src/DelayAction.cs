/// <summary>
/// Waits for its duration.
/// </summary>
public class DelayAction : BaseAction
{
    /// <summary>
    /// Seconds to wait. It is set only through Create.
    /// </summary>
    private float _duration;

    public static DelayAction Create(float duration)
    {
        DelayAction action = new DelayAction();
        action._duration = duration;
        return action;
    }

    public override bool Update(float deltaTime)
    {
        bool finished;
        // Only the finished flag from Advance is used, so the action does nothing but let
        // _duration seconds pass.
        Advance(deltaTime, _duration, LerpDirection.Forward, out finished);
        return finished;
    }
}
