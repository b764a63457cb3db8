using DG.Tweening;
using UnityEngine;

/// <summary>
/// Base of the two views of the current mission in the stage selection, the full panel and the mini
/// panel. The MissionPanel that owns them shows one at a time: when one is hidden (Hide or
/// Minimize), the owner shows the other. Transitions run on real time.
/// </summary>
public abstract class MissionPanelBehaviour : MonoBehaviour
{
    private static readonly float TransitionDuration = 0.2f;
    private static readonly float HiddenScale = 0.8f;

    protected Mission _mission;
    protected bool _isShowing;
    protected bool _isTouchEnabled;
    protected bool _isTransitioning;

    private CanvasGroup _canvasGroup;
    private Sequence _transition;
    private bool _listening;

    public bool Showing
    {
        get { return _isShowing; }
    }

    /// <summary>
    /// May be called again with another mission (after a replace or a finished mission).
    /// </summary>
    public virtual void Construct(Mission mission)
    {
        _mission = mission;
        if (!_listening)
        {
            _listening = true;
            Messenger.AddListener<Mission>(EventID.MissionProgressChanged, OnMissionProgressChanged);
        }
    }

    protected virtual void OnMissionProgressChanged(Mission mission)
    {
    }

    protected virtual void SetInteractable(bool interactable)
    {
    }

    /// <summary>
    /// Fades and scales the panel in. Touch is enabled once it is fully shown.
    /// </summary>
    public void Show(Callback onShown)
    {
        if (_isShowing && !_isTransitioning)
        {
            onShown.SafeInvoke();
            return;
        }

        _isShowing = true;
        SetTouchEnabled(false);
        gameObject.SetActive(true);
        PlayTransition(1f, 1f, () =>
        {
            SetTouchEnabled(true);
            onShown.SafeInvoke();
        });
    }

    /// <summary>
    /// Fades the panel out and deactivates it, then tells the owning MissionPanel.
    /// </summary>
    public void Hide(Callback onHidden)
    {
        if (!_isShowing)
        {
            onHidden.SafeInvoke();
            return;
        }

        _isShowing = false;
        SetTouchEnabled(false);
        var owner = GetComponentInParent<MissionPanel>();
        PlayTransition(0f, HiddenScale, () =>
        {
            gameObject.SetActive(false);
            if (owner != null)
            {
                owner.OnPanelHidden(this);
            }
            onHidden.SafeInvoke();
        });
    }

    /// <summary>
    /// Sends this view away so the owner shows the other one (the mini panel opens the full panel,
    /// the full panel folds into the mini panel). Ignored while the panel does not take touches.
    /// </summary>
    public void Minimize()
    {
        if (!_isShowing || !_isTouchEnabled)
        {
            return;
        }
        Hide(null);
    }

    /// <summary>
    /// Hides at once, without a transition and without telling the owner.
    /// </summary>
    public void HideImmediately()
    {
        _transition.SafeKill();
        _transition = null;
        _isShowing = false;
        _isTransitioning = false;
        SetTouchEnabled(false);
        GetCanvasGroup().alpha = 0f;
        transform.localScale = Vector3.one * HiddenScale;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Touch (and the panel's buttons) off while the owner plays a sequence on it.
    /// </summary>
    public void SetTouchEnabled(bool enabled)
    {
        _isTouchEnabled = enabled;
        SetInteractable(enabled);
    }

    private void PlayTransition(float alpha, float scale, TweenCallback onComplete)
    {
        _transition.SafeKill();
        _isTransitioning = true;
        var canvasGroup = GetCanvasGroup();
        _transition = DOTween.Sequence().SetUpdate(true);
        _transition.Join(canvasGroup.DOFade(alpha, TransitionDuration));
        _transition.Join(transform.DOScale(scale, TransitionDuration).SetEase(alpha > 0f ? Ease.OutBack : Ease.InBack));
        _transition.OnComplete(() =>
        {
            _transition = null;
            _isTransitioning = false;
            onComplete();
        });
    }

    private CanvasGroup GetCanvasGroup()
    {
        if (_canvasGroup == null)
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            if (_canvasGroup == null)
            {
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }
        }
        return _canvasGroup;
    }

    protected virtual void OnDestroy()
    {
        _transition.SafeKill();
        if (_listening)
        {
            Messenger.RemoveListener<Mission>(EventID.MissionProgressChanged, OnMissionProgressChanged);
        }
    }
}
