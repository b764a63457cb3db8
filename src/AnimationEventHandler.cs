using UnityEngine;

/// <summary>
/// Sits next to an Animator; animation events call OnAnimationEvent, which passes the event on to
/// the code listening on Callback (a skill agent, for example).
/// </summary>
public class AnimationEventHandler : MonoBehaviour
{
    public event Callback<AnimationEventType> Callback;

    public void OnAnimationEvent(AnimationEventType eventType)
    {
        var callback = Callback;
        if (callback != null)
        {
            callback(eventType);
        }
    }
}
