/*
 * Extension methods that call a Callback or Action only when it is non-null, so callers such as
 * CameraManager can invoke a callback they have already cleared from a field.
 */
using System;

/// <summary>
/// Null-safe invocation: a null delegate (no subscriber) does nothing.
/// </summary>
public static class CallbackExtensions
{
    public static void SafeInvoke(this Callback callback)
    {
        // The test and the call read the same parameter, so a field changing between them cannot
        // reach the call.
        if (callback != null)
        {
            callback();
        }
    }

    public static void SafeInvoke<T>(this Callback<T> callback, T arg)
    {
        if (callback != null)
        {
            callback(arg);
        }
    }

    public static void SafeInvoke<T1, T2>(this Callback<T1, T2> callback, T1 arg1, T2 arg2)
    {
        if (callback != null)
        {
            callback(arg1, arg2);
        }
    }

    public static void SafeInvoke(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }
}
