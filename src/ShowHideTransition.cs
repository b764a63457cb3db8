/*
 * Wraps one tween as a reversible show/hide toggle. Construct pauses the tween and keeps it alive,
 * optionally jumping to its end. Show plays it forward and Hide plays it backward, and the
 * complete and rewind callbacks clear the Transitioning flag.
 */
using DG.Tweening;

public class ShowHideTransition {
    private Tween _tween;
    private bool _isShowing;
    private bool _isTransitioning;

    public Tween Tween
    {
        get { return _tween; }
    }

    public bool Showing {
        get {
            return _isShowing;
        }
    }

    public bool Transitioning {
        get {
            return _isTransitioning;
        }
    }

    public void Construct(Tween tween, bool isShowing = false) {
        _tween = tween;
        _isShowing = isShowing;
        _isTransitioning = false;

        // With auto-kill off, the tween survives completion and can be replayed in either
        // direction.
        _tween.SetAutoKill(false);
        _tween.Pause();

        if (isShowing) {
            // This jumps to the end state without playing, for bars that start shown.
            _tween.Goto(1, false);
        }

        // Using += keeps any callbacks already attached to the tween.
        _tween.onComplete += () => _isTransitioning = false;
        _tween.onRewind += () => _isTransitioning = false;
    }

    public void Show() {
        // Calling Show again while already shown is ignored, and the same holds for Hide while
        // hidden.
        if (!_isShowing) {
            _isShowing = true;
            _isTransitioning = true;
            _tween.PlayForward();
        }
    }

    public void Hide() {
        if (_isShowing) {
            _isShowing = false;
            _isTransitioning = true;
            _tween.PlayBackwards();            
        }
    }

    public void Destroy() {
        if (_tween != null) {
            _tween.Kill(false);
            _tween = null;
        }
    }
}
