using UnityEngine;

/// <summary>
/// Moves the target vertically to a y, starting at a speed that grows by acc every 0.02
/// seconds (MoveHelper's rule for accelerations).
/// </summary>
public class VMoveAccAction : BaseAction
{
    private static readonly float AccStep = 0.02f;

    private float _y;
    private float _startSpeed;
    private float _acc;
    private float _speed;

    public static VMoveAccAction MoveTo(float y, float speed, float acc)
    {
        VMoveAccAction action = new VMoveAccAction();
        action._y = y;
        action._startSpeed = speed;
        action._acc = acc;
        return action;
    }

    protected override void OnPlay()
    {
        _speed = _startSpeed;
    }

    public override bool Update(float deltaTime)
    {
        _speed = Mathf.Max(0f, _speed + _acc * deltaTime / AccStep);
        Transform transform = Target.transform;
        Vector3 position = transform.position;
        float remaining = _y - position.y;
        float step = _speed * deltaTime;
        bool finished = Mathf.Abs(remaining) <= step;
        position.y = finished ? _y : position.y + Mathf.Sign(remaining) * step;
        transform.position = position;
        return finished;
    }
}
