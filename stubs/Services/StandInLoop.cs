// Stands in for the SDKs' own threads: runs their later answers on the engine stand-in's next frame.
using System;
using UnityEngine;

/// <summary>
/// Runs an action once, on the next Engine.Updated (after the Update calls of the next frame), as
/// an SDK raises its events a little later than the call that caused them.
/// </summary>
internal static class StandInLoop
{
    public static void NextFrame(Action action)
    {
        Action handler = null;
        handler = () =>
        {
            Engine.Updated -= handler;
            action();
        };
        Engine.Updated += handler;
    }
}
