using UnityEngine;

/// <summary>
/// Moves the target horizontally to an x, starting at a speed that grows by acc every 0.02
/// seconds (MoveHelper's rule for accelerations).
/// </summary>
public class HMoveAccAction : BaseAction
{
    private static readonly float AccStep = 0.02f;

    private float _x;
    private float _startSpeed;
    private float _acc;
    private float _speed;

    public static HMoveAccAction MoveTo(float x, float speed, float acc)
    {
        HMoveAccAction action = new HMoveAccAction();
        action._x = x;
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
        float remaining = _x - position.x;
        float step = _speed * deltaTime;
        bool finished = Mathf.Abs(remaining) <= step;
        position.x = finished ? _x : position.x + Mathf.Sign(remaining) * step;
        transform.position = position;
        return finished;
    }
}
