using System;
using UnityEngine;

/// <summary>
/// Base of effects that remove themselves when they are done. Whoever spawns the effect may set
/// Callback to hear about it; the callback gets the finished object.
/// </summary>
public class AutoDestroyBehaviour : MonoBehaviour
{
    public Action<GameObject> Callback;

    /// <summary>
    /// Destroys the object at the end of the frame and calls back once; the callback is cleared
    /// first so a second call does not repeat it.
    /// </summary>
    protected void OnFinish()
    {
        var callback = Callback;
        Callback = null;
        Destroy(gameObject);
        if (callback != null)
        {
            callback(gameObject);
        }
    }
}
