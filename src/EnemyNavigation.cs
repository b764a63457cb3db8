using UnityEngine;
using DG.Tweening;


/// <summary>
/// Shows or hides the _navigation child with a fade, and adds a continuous sideways wobble once it
/// is fully visible. Both tweens are built on the first show and kept alive with auto-kill off.
/// Later shows and hides replay them instead of creating new ones. OnDestroy kills both tweens.
/// </summary>
public class EnemyNavigation : MonoBehaviour
{
    [SerializeField]
    GameObject _navigation;

    SpriteRenderer _spriteRenderer;
    public bool IsShow
    {
        get
        {
            return _isShow;
        }
    }
    bool _isShow;

    static readonly float FadeDuration = 0.5f;
    static readonly float ShakeDuration = 0.3f;
    static readonly float ShakeDelta = 0.1f;

    /// <summary>
    /// Starts hidden and fully transparent, so the first fade runs from alpha 0.
    /// </summary>
    void Awake()
    {
        _spriteRenderer = _navigation.GetComponent<SpriteRenderer>();
        _spriteRenderer.SetAlpha(0);
        _navigation.SetActive(false);
        _isShow = false;
    }

    void OnDestroy()
    {
        _fadeTweener.SafeKill();
        _shakeTweener.SafeKill();
    }

    DG.Tweening.Tweener _fadeTweener;
    DG.Tweening.Tweener _shakeTweener;
    public void SetShow(bool show)
    {
        // Repeated calls with the current state return early, so a tween is never restarted
        // mid-fade.
        if (_isShow == show)
            return;

        _isShow = show;

        if (show)
        {
            _navigation.SetActive(true);
            // Resets the wobble offset, matching the x = 0 at which the shake resumes.
            _navigation.transform.localPosition = Vector3.zero;
            if (_fadeTweener == null)
            {
                var color = _spriteRenderer.color;
                _fadeTweener = DOTween.To((a) =>
                {
                    color.a = a;
                    _spriteRenderer.color = color;

                }, 0f, 1f, FadeDuration).SetAutoKill(false);
                _fadeTweener.onComplete = () =>
                {
                    if (_shakeTweener == null)
                    {
                        var position = Vector3.zero;
                        _shakeTweener = DOTween.To((x) =>
                        {
                            position.x = x;
                            _navigation.transform.localPosition = position;

                        }, -ShakeDelta, ShakeDelta, ShakeDuration).SetLoops(-1, DG.Tweening.LoopType.Yoyo).SetEase(DG.Tweening.Ease.Linear).SetAutoKill(false);
                    }

                    // At 0.15 seconds the linear tween is at x = 0, so the wobble starts from the
                    // centred position with no jump.
                    _shakeTweener.Goto(ShakeDuration * 0.5f, true);
                };

                // Fading fully out deactivates the indicator.
                _fadeTweener.onRewind = () =>
                {
                    _navigation.SetActive(false);
                };
            }
            else
                _fadeTweener.PlayForward();
        }
        else
        {
            // Pauses the wobble before fading out; the next completed fade-in jumps it back to the
            // centre and plays it.
            if (_shakeTweener != null)
                _shakeTweener.Pause();
            _fadeTweener.PlayBackwards();
        }
    }
}
