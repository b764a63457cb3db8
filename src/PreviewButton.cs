/*
 * Animates press feedback for a preview button. A reusable, paused sequence scales the button up
 * by 1.2 and brightens its image, then yoyos back. The image rests at alpha 0.7. Play replays the
 * sequence from the start, while Hold and Release drive the same effect by hand with standalone
 * tweens.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PreviewButton : MonoBehaviour
{
    private static readonly float StartAlpha = 0.7f;
    private static readonly float MaxScaleFactor = 1.2f;
    private static readonly float Duration = 0.2f;


    private Sequence _pushSequence;
    private Image _image;

    public Image Image { get { return _image; } }

    void Awake()
    {
        InitTween();
    }

    void InitTween()
    {
        _image = GetComponent<Image>();
        _image.SetAlpha(StartAlpha);

        _pushSequence = DG.Tweening.DOTween.Sequence();

        // Example: a scale of 1 grows to a uniform 1.2 over 0.1s.
        _pushSequence.Append(transform.DOScale(transform.localScale.x * MaxScaleFactor, Duration * 0.5f).SetEase(Ease.Linear));

        // Join runs the fade to full opacity over 0.02s alongside the scale.
        _pushSequence.Join(_image.DOFade(1, Duration * 0.1f).SetEase(Ease.Linear));

        // Two Yoyo loops grow and then shrink back, 0.2s in all. AutoKill is off so the sequence
        // survives completion and can be restarted. Pause keeps it from playing right away.
        _pushSequence.SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).SetAutoKill(false).Pause();
    }

    public void Restart()
    {
        // Restarting and then pausing returns the sequence to its start. Scale and alpha are then
        // forced to the resting values.
        _pushSequence.Restart(true);
        _pushSequence.SafePause();
        transform.SetScaleXY(1);
        _image.SetAlpha(StartAlpha);
    }

    public void Play()
    {
        // Covers Play being called before Awake has built the sequence.
        if (_pushSequence == null)
        {
            InitTween();
        }
            

        _pushSequence.Restart(true);
        _pushSequence.Play();
    }

    public void Hold()
    {
        _pushSequence.SafePause();
        transform.DOScale(transform.localScale.x * MaxScaleFactor, Duration * 0.5f).SetEase(Ease.Linear);
        _image.DOFade(1, Duration * 0.1f).SetEase(Ease.Linear);
    }

    public void Release()
    {
        // Returns to a uniform scale of 1 and the resting alpha, whatever the scale was before
        // Hold.
        transform.DOScale(1, Duration * 0.5f).SetEase(Ease.Linear);
        _image.DOFade(StartAlpha, Duration * 0.1f).SetEase(Ease.Linear);
    }

    void OnEnabled()
    {

    }

    void OnDestroy()
    {
        _pushSequence.SafeKill();
    }
}
