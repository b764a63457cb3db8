/*
 * Runs a one-time action on this object when a chosen area or wave starts or finishes. Start
 * subscribes to one Messenger event picked by _triggerType. A matching event unsubscribes and then
 * runs OnActionCallback at once or after _delayTime. The callback activates, deactivates or
 * destroys the object. RemoveListener is guarded by a flag, so the subscription is dropped once,
 * whether by the action or by OnDestroy.
 */
using DG.Tweening;
using UnityEngine;

public class MapTrigger : MonoBehaviour
{
    [SerializeField]
    private MapTriggerType _triggerType;

    [SerializeField]
    private Area _area;

    [SerializeField]
    private Wave _wave;

    [SerializeField]
    private TriggerActionType _actionType;

    [SerializeField]
    private float _delayTime;

    /// <summary>
    /// Set by the first RemoveListener call, so OnDestroy does not remove the listener a second
    /// time.
    /// </summary>
    private bool _isRemovedListener;

    private void Start()
    {
        // A _triggerType outside these four subscribes to nothing, so the trigger never fires.
        if (_triggerType == MapTriggerType.AreaStarted)
        {
            Messenger.AddListener<Area>(EventID.AreaStarted, OnAreaStarted);
        }
        else if (_triggerType == MapTriggerType.AreaFinished)
        {
            Messenger.AddListener<Area>(EventID.AreaFinished, OnAreaFinished);
        }
        else if (_triggerType == MapTriggerType.WaveStarted)
        {
            Messenger.AddListener<Wave>(EventID.WaveStarted, OnWaveStarted);
        }
        else if (_triggerType == MapTriggerType.WaveFinished)
        {
            Messenger.AddListener<Wave>(EventID.WaveFinished, OnWaveFinished);
        }
    }

    private void OnDestroy()
    {
        RemoveListener();
        gameObject.KillTweens();
    }

    private void RemoveListener()
    {
        if (!_isRemovedListener)
        {
            if (_triggerType == MapTriggerType.AreaStarted)
            {
                Messenger.RemoveListener<Area>(EventID.AreaStarted, OnAreaStarted);
            }
            else if (_triggerType == MapTriggerType.AreaFinished)
            {
                Messenger.RemoveListener<Area>(EventID.AreaFinished, OnAreaFinished);
            }
            else if (_triggerType == MapTriggerType.WaveStarted)
            {
                Messenger.RemoveListener<Wave>(EventID.WaveStarted, OnWaveStarted);
            }
            else if (_triggerType == MapTriggerType.WaveFinished)
            {
                Messenger.RemoveListener<Wave>(EventID.WaveFinished, OnWaveFinished);
            }

            _isRemovedListener = true;
        }
    }

    #region Listener Callbacks

    private void OnAreaStarted(Area area)
    {
        // Events for other areas are ignored, and the listener stays until the configured area
        // arrives.
        if(area == _area)
        {
            OnAction();
        }
    }

    private void OnAreaFinished(Area area)
    {
        if (area == _area)
        {
            OnAction();
        }
    }

    private void OnWaveStarted(Wave wave)
    {
        if (wave == _wave)
        {
            OnAction();
        }
    }

    private void OnWaveFinished(Wave wave)
    {
        if (wave == _wave)
        {
            OnAction();
        }
    }

    #endregion

    private void OnAction()
    {
        // Unsubscribing first means a repeated event cannot schedule the action twice.
        RemoveListener();

        // A zero or negative delay runs the action within this same call.
        if (_delayTime > 0)
        {
            gameObject.DelayCall(_delayTime, OnActionCallback);
        }
        else
        {
            OnActionCallback();
        }
    }

    private void OnActionCallback()
    {
        if (_actionType == TriggerActionType.Active)
        {
            SetActive(true);
        }
        else if (_actionType == TriggerActionType.Deactive)
        {
            SetActive(false);
        }
        else if (_actionType == TriggerActionType.Destroy)
        {
            // Destroy returns early because the whole object is being removed through Scheduler.
            Scheduler.DestroyGameObject(gameObject);

            return;
        }

        // For Active, Deactive and any other action type, only this component is removed, leaving
        // the object in the state just set.
        Destroy(this);
    }

    private void SetActive(bool active)
    {
        // A listener on this object or a child takes over the whole switch: no effect is played
        // and the active state is not touched here.
        var l = GetComponentInChildren<IActiveListener>();

        if (l != null)
        {
            if(active)
            {
                l.OnActive();
            }
            else
            {
                l.OnDeactive();
            }

            return;
        }

        // Activation turns the object on before its effect plays, while deactivation hides it only
        // after the effect has started.
        if (active)
        {
            gameObject.SetActive(true);
        }

        var c = GetComponent<Collider2D>();

        if (c != null)
        {
            // The appear or disappear effect is chosen from the collider and played at the centre
            // of its bounds.
            var fxP = active
                        ? EffectFactory.Instance.GetPlatformAppear(c)
                        : EffectFactory.Instance.GetPlatformDisappear(c);

            var pos = c.bounds.center;

            EffectManager.PlayEffect(fxP, pos);
        }

        if (!active)
        {
            if (c != null)
            {
                // With a collider, hiding goes through Scheduler; without one, the object is
                // simply deactivated.
                Scheduler.HideGameObjectWithCollider(c);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
