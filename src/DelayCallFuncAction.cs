/*
 * Waits _delay seconds, timed through BaseAction.Advance, then calls an optional function once, on
 * the same update that reports the wait finished.
 */
using System;

/// <summary>
/// Waits for its delay, then calls its function and finishes.
/// </summary>
public class DelayCallFuncAction : BaseAction
{
    private float _delay;
    private Action _func;

    public static DelayCallFuncAction Create(float delay, Action func)
    {
        DelayCallFuncAction action = new DelayCallFuncAction();
        action._delay = delay;
        action._func = func;
        return action;
    }

    public override bool Update(float deltaTime)
    {
        bool finished;
        Advance(deltaTime, _delay, LerpDirection.Forward, out finished);
        // A null function is allowed, and the action then works as a plain delay.
        if (finished && _func != null)
        {
            _func();
        }
        return finished;
    }
}
