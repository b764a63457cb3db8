using System;

/// <summary>
/// Calls its function on its first update and finishes.
/// </summary>
public class CallFuncAction : BaseAction
{
    private Action _func;

    public static CallFuncAction Create(Action func)
    {
        CallFuncAction action = new CallFuncAction();
        action._func = func;
        return action;
    }

    public override bool Update(float deltaTime)
    {
        if (_func != null)
        {
            _func();
        }
        return true;
    }
}
