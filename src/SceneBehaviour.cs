/*
 * Base behaviour for scene objects: Awake finds the scene's IgnoreRaycast and then calls OnAwake
 * for subclasses. On destruction it kills every DOTween tween without completing them and calls
 * into AdsManager.
 */
using DG.Tweening;
using UnityEngine;

public class SceneBehaviour : MonoBehaviour
{
    protected IgnoreRaycast _ignoreRaycast;

    public bool UIEnabled
    {
        // Reports enabled when no IgnoreRaycast was found, and setting the value then does
        // nothing.
        get => _ignoreRaycast != null ? _ignoreRaycast.interactable : true;
        set
        {
            if (_ignoreRaycast != null)
            {
                _ignoreRaycast.interactable = value;
            }
        }
    }

    /// <summary>
    /// Subclasses that override Awake must call the base method, or the lookup and OnAwake are
    /// skipped.
    /// </summary>
    protected virtual void Awake()
    {
        _ignoreRaycast = FindObjectOfType<IgnoreRaycast>();

        OnAwake();
    }

    protected virtual void OnAwake()
    {
    }

    protected virtual void OnDestroy()
    {
        DOTween.KillAll(false);
        AdsManager.ManualRequest();
        AdsManager.ResumeCoolDown();
    }

    protected virtual void OnGUI()
    {
    }
}
