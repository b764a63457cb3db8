using UnityEngine;

/// <summary>
/// A change applied to a GameObject over time. Play binds the action to its target and starts it
/// from the beginning (an action can be played again); Update advances it and returns true once
/// it has finished. GameObject.PlayAction runs an action every frame until it finishes.
/// </summary>
public abstract class BaseAction
{
    private float _elapsed;

    protected GameObject Target { get; private set; }

    public void Play(GameObject target)
    {
        Target = target;
        _elapsed = 0;
        OnPlay();
    }

    /// <summary>
    /// Returns true when the action has finished.
    /// </summary>
    public abstract bool Update(float deltaTime);

    protected virtual void OnPlay()
    {
    }

    protected float Elapsed
    {
        get { return _elapsed; }
    }

    /// <summary>
    /// Adds deltaTime to the elapsed time and returns how far along the action is, 0..1. Forward
    /// goes from 0 to 1 once and then finishes; PingPongLoop goes 0 to 1 and back every two
    /// durations and never finishes.
    /// </summary>
    protected float Advance(float deltaTime, float duration, LerpDirection direction, out bool finished)
    {
        _elapsed += deltaTime;

        if (direction == LerpDirection.PingPongLoop)
        {
            finished = false;
            if (duration <= 0)
            {
                return 1f;
            }
            float cycle = (_elapsed / duration) % 2f;
            return cycle <= 1f ? cycle : 2f - cycle;
        }

        finished = _elapsed >= duration;
        return finished || duration <= 0 ? 1f : _elapsed / duration;
    }

    /// <summary>
    /// Eases a progress 0..1; no ease is linear.
    /// </summary>
    protected static float Evaluate(Ease2? ease, float t)
    {
        switch (ease)
        {
            case Ease2.Linear:
            default:
                return t;
        }
    }
}
