using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 3-2-1 shown before play resumes after an ad. It runs on real time, since the game is paused
/// (time scale 0) while it counts, then destroys itself and calls back.
/// </summary>
public class Countdown : MonoBehaviour
{
    private static readonly float PopScale = 1.5f;

    [SerializeField] private Text _text;

    private Sequence _sequence;
    private Callback _onComplete;

    /// <summary>
    /// Shows count, count - 1, ... 1, each for duration seconds; onComplete runs after the last one.
    /// </summary>
    public void Construct(int count, float duration, Callback onComplete)
    {
        _sequence.SafeKill();
        _onComplete = onComplete;

        _sequence = DOTween.Sequence().SetUpdate(true);
        for (int i = count; i >= 1; i--)
        {
            int value = i;
            _sequence.AppendCallback(() => ShowNumber(value, duration));
            _sequence.AppendInterval(duration);
        }
        _sequence.OnComplete(Finish);
    }

    /// <summary>
    /// Stops the count without calling back and removes the countdown.
    /// </summary>
    public void Cancel()
    {
        _onComplete = null;
        _sequence.SafeKill();
        _sequence = null;
        Destroy(gameObject);
    }

    private void ShowNumber(int value, float duration)
    {
        if (_text == null)
        {
            return;
        }
        _text.text = value.ToString();
        // Each number pops in from a larger size.
        _text.transform.localScale = Vector3.one * PopScale;
        _text.transform.DOScale(1f, duration * 0.3f).SetUpdate(true);
    }

    private void Finish()
    {
        _sequence = null;
        var callback = _onComplete;
        _onComplete = null;
        Destroy(gameObject);
        callback.SafeInvoke();
    }

    private void OnDestroy()
    {
        _sequence.SafeKill();
        if (_text != null)
        {
            DOTween.Kill(_text.transform);
        }
    }
}
