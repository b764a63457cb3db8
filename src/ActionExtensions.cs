using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// GameObject extensions that run actions and delayed calls.
/// </summary>
public static class ActionExtensions
{
    /// <summary>
    /// Starts action on the object at once; it is updated every frame from then on, together with
    /// any other action already playing there. callback runs when it finishes. ignoreTimeScale runs
    /// it on real time, unaffected by slow motion or pause.
    /// </summary>
    public static void PlayAction(this GameObject go, BaseAction action, Action callback = null, bool ignoreTimeScale = false)
    {
        ActionRunner runner = go.GetComponent<ActionRunner>();
        if (runner == null)
        {
            runner = go.AddComponent<ActionRunner>();
        }
        action.Play(go);
        runner.Run(action, callback, ignoreTimeScale);
    }

    /// <summary>
    /// Drops every action playing on the object without calling their callbacks.
    /// </summary>
    public static void StopAllActions(this GameObject go)
    {
        ActionRunner runner = go.GetComponent<ActionRunner>();
        if (runner != null)
        {
            runner.StopAll();
        }
    }

    /// <summary>
    /// Calls callback after delay seconds, by default on real time (as DOVirtual.DelayedCall). The
    /// call is skipped if the object has been destroyed by then. Kill the returned tween to cancel.
    /// </summary>
    public static Tween DelayCall(this GameObject go, float delay, TweenCallback callback, bool ignoreTimeScale = true)
    {
        return DOVirtual.DelayedCall(delay, () =>
        {
            if (go != null && callback != null)
            {
                callback();
            }
        }, ignoreTimeScale);
    }
}
