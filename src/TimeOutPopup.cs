/*
 * A popup that closes itself after a set time. Init must be called before the popup is shown, to
 * supply the duration and callbacks. OnPopupShow starts an unscaled delayed call to
 * FinishTimeoutPopup and forwards per-frame updates. Finishing, by timer or a direct call, kills
 * the timer, closes the popup and then runs the finish callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

public class TimeOutPopup : PopupBehaviour
{
    private float _timeOut;

    private TweenCallback _finishCallback;
    private TweenCallback _updateCallback;

    private Tween _timeOutTween;

    public void Init(float timeOut, TweenCallback updateCallback, TweenCallback finishCallback)
    {
        _timeOut = timeOut;
        _updateCallback = updateCallback;
        _finishCallback = finishCallback;
    }

    protected override void OnPopupShow()
    {
        base.OnPopupShow();
        // Unscaled, so the countdown continues while the game is paused.
        _timeOutTween = gameObject.DelayCall(_timeOut, FinishTimeoutPopup).SetUpdate(true);
        if (_updateCallback != null)
            _timeOutTween.OnUpdate(_updateCallback);
    }

    public void FinishTimeoutPopup()
    {
        // Killing the timer keeps an early direct call from being followed by a second finish when
        // the time runs out.
        if (_timeOutTween != null)
            _timeOutTween.Kill();
        Close();

        _finishCallback();
    }
}
