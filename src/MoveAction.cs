using UnityEngine;

/// <summary>
/// Moves the target in a straight line over its duration.
/// </summary>
public class MoveAction : BaseAction
{
    private Vector3 _position;
    private bool _isRelative;
    private bool _isLocal;
    private float _duration;
    private Ease2? _ease;
    private LerpDirection _direction;

    private Vector3 _start;
    private Vector3 _end;

    /// <summary>
    /// position is the end point, or the offset from the start when isRelative; isLocal moves the
    /// local position instead of the world one.
    /// </summary>
    public static MoveAction Create(Vector3 position, bool isRelative, bool isLocal, float duration, Ease2? ease,
        LerpDirection direction)
    {
        MoveAction action = new MoveAction();
        action._position = position;
        action._isRelative = isRelative;
        action._isLocal = isLocal;
        action._duration = duration;
        action._ease = ease;
        action._direction = direction;
        return action;
    }

    /// <summary>
    /// Moves by delta in world space once.
    /// </summary>
    public static MoveAction MoveBy(Vector3 delta, float duration, Ease2? ease)
    {
        return Create(delta, true, false, duration, ease, LerpDirection.Forward);
    }

    protected override void OnPlay()
    {
        Transform transform = Target.transform;
        _start = _isLocal ? transform.localPosition : transform.position;
        _end = _isRelative ? _start + _position : _position;
    }

    public override bool Update(float deltaTime)
    {
        bool finished;
        float t = Evaluate(_ease, Advance(deltaTime, _duration, _direction, out finished));
        Vector3 position = Vector3.Lerp(_start, _end, t);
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
