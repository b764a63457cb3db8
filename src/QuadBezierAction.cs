using UnityEngine;

/// <summary>
/// Moves the target along a quadratic Bezier curve from where it is to an end point, pulled toward
/// a control point, over its duration.
/// </summary>
public class QuadBezierAction : BaseAction
{
    private Vector3 _control;
    private Vector3 _end;
    private float _duration;
    private bool _isLocal;
    private Vector3 _start;

    /// <summary>
    /// isLocal (the default) takes the points as local positions, false as world positions.
    /// </summary>
    public static QuadBezierAction BezierTo(Vector3 control, Vector3 end, float duration, bool isLocal = true)
    {
        QuadBezierAction action = new QuadBezierAction();
        action._control = control;
        action._end = end;
        action._duration = duration;
        action._isLocal = isLocal;
        return action;
    }

    protected override void OnPlay()
    {
        _start = _isLocal ? Target.transform.localPosition : Target.transform.position;
    }

    public override bool Update(float deltaTime)
    {
        bool finished;
        float t = Advance(deltaTime, _duration, LerpDirection.Forward, out finished);
        float u = 1f - t;
        Vector3 position = _start * (u * u) + _control * (2f * u * t) + _end * (t * t);
        if (_isLocal)
        {
            Target.transform.localPosition = position;
        }
        else
        {
            Target.transform.position = position;
        }
        return finished;
    }
}
