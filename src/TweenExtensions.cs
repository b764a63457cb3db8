using DG.Tweening;

/// <summary>
/// Null-safe controls for tweens kept in fields that may not have been created yet.
/// </summary>
public static class TweenExtensions
{
    /// <summary>
    /// Kills the tween if there is one; with complete it first jumps to its end.
    /// </summary>
    public static void SafeKill(this Tween tween, bool complete = false)
    {
        if (tween != null)
        {
            tween.Kill(complete);
        }
    }

    public static void SafePause(this Tween tween)
    {
        if (tween != null)
        {
            tween.Pause();
        }
    }

    public static void SafePlay(this Tween tween)
    {
        if (tween != null)
        {
            tween.Play();
        }
    }

    public static void SafeInvoke(this TweenCallback callback)
    {
        if (callback != null)
        {
            callback();
        }
    }
}
