/*
 * Base class for popups: one reusable DOTween sequence holds the background fade and the show
 * transition, playing forward to show and backwards to close. Completing forward calls
 * OnPopupShow, which turns input on. Rewinding to the start calls OnPopupClosed, which destroys
 * the object. OnDestroy then raises OnClosed and unregisters the key listener.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(CanvasGroup))]
public class PopupBehaviour : MonoBehaviour, IKeyEventListener
{
    /// <summary>
    /// Counts popups alive: incremented in Awake and decremented in OnDestroy.
    /// </summary>
    public static int PopupCount = 0;

    protected Sequence _transitionSequence;
    protected CanvasGroup _canvasGroup;

    [SerializeField, Range(0, 1)] private float _backgroundAlpha = 0.8f;

    public event Callback OnClosed;
    public event Callback OnClose;
    public event Callback OnShow;

    protected virtual float _fadeInDuration { get { return 0.2f; } }

    protected virtual void Awake()
    {
        KeyManager.AddListener(this);
        PopupBehaviour.PopupCount++;

        this._canvasGroup = GetComponent<CanvasGroup>();
        // Input stays off until OnPopupShow runs at the end of the show transition.
        this._canvasGroup.interactable = false;

        // Not auto-killed so it can be played backwards on Close; SetUpdate(true) makes it ignore
        // Time.timeScale.
        this._transitionSequence = DOTween.Sequence().SetAutoKill(false).SetUpdate(true).OnComplete(this.OnPopupShow).OnRewind(this.OnPopupClosed);
        this.InitBackgroundTween();
        this.InitTransitionTween();
    }

    protected virtual void InitBackgroundTween()
    {
        this._transitionSequence.Join(PopupTransition.FadeBackground(transform,
            this.OnClickPopupBackground, this._fadeInDuration, this._backgroundAlpha));
    }

    protected virtual void InitTransitionTween()
    {
        this._transitionSequence.Join(PopupTransition.ScalePopup(transform));
    }

    public virtual void Close()
    {
        // A close request during the show or hide transition is ignored.
        if (this._transitionSequence.IsPlaying())
            return;

        SoundManager.PlaySound(SoundID.PopupHide);

        // OnClose fires as closing begins; OnClosed fires only at destruction.
        if (this.OnClose != null)
            this.OnClose();

        this._transitionSequence.PlayBackwards();

        this._canvasGroup.interactable = false;
    }

    protected virtual void OnClickPopupBackground()
    {
        this.Close();
    }

    protected virtual void OnPopupShow()
    {
        this._canvasGroup.interactable = true;

        if (this.OnShow != null)
            this.OnShow();

        SoundManager.PlaySound(SoundID.PopupShow);
    }

    protected virtual void OnPopupClosed()
    {
        Destroy(gameObject);
    }

    protected virtual void OnDestroy()
    {
        // Killed here because auto-kill is off.
        this._transitionSequence.SafeKill();

        if (this.OnClosed != null)
            this.OnClosed();

        KeyManager.RemoveListener(this);
        PopupBehaviour.PopupCount--;
    }

    public virtual void OnUpdateKey()
    {
        if (KeyManager.BackPressed)
            this.Close();
    }
}
