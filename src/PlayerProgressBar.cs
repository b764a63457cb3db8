/*
 * Animates a fill bar between progress values using two stacked images. On a drop, the main bar
 * snaps down and the virtual bar, in the decrease colour, follows after a delay. On a rise, the
 * virtual bar snaps up and fades in, the main bar follows, and a tint flash and a moving cursor
 * mark the gain. Construct must run first, because it builds the shared tween parameters and reads
 * the bar width.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlayerProgressBar : MonoBehaviour
{
	[SerializeField]
	private Image _progressBar;

	[SerializeField]
	private Image _virtualBar;

	[SerializeField]
	private Image _tintBar;

	[SerializeField]
	private RectTransform _cursor;

	[Space, SerializeField]
	private Color _decreaseColor;

	[SerializeField]
	private Color _increaseColor;

	private float _currentProgress;

	private float _barWidth;

	private static readonly float SnapDuration = 0.3f;

	private static readonly float FollowSnapDuration = 0.3f;

	private static readonly float FollowSnapDelay = 0.3f;

	private static readonly float TintDuration = 0.3f;

	private Tween _snapTween;

	private Tween _followSnapTween;

	private Tween _fadeTween;

	private Tween _tintTween;

	private Tween _cursorTween;

	private TweenParams _params;

	public void Construct(float progress)
	{
		// SetUpdate(true) makes every bar tween run on unscaled time, so the bars keep moving
		// while the time scale is zero.
		_params = new TweenParams().SetEase(Ease.Linear).SetUpdate(true);

		_currentProgress = progress;
		_barWidth = _progressBar.rectTransform.rect.width;

		_progressBar.fillAmount = progress;
		_virtualBar.fillAmount = progress;
	}

	public void SetProgress(float progress, Callback onComplete = null)
	{
		// Equal progress starts no tween and never calls onComplete.
		if (_currentProgress > progress)
		{
			_virtualBar.color = _decreaseColor;
			SnapBar(_progressBar, progress);
			FollowSnapBar(_virtualBar, progress, onComplete);
		}
		else if (_currentProgress < progress)
		{
			_virtualBar.color = _increaseColor;
			SnapBar(_virtualBar, progress);
			FollowSnapBar(_progressBar, progress, onComplete);
			FadeBar();
			TintBar(progress);
			CursorBar(progress);
		}

		_currentProgress = progress;
	}

	private void SnapBar(Image bar, float to)
	{
		_snapTween.SafeKill();
		_snapTween = bar.DOFillAmount(to, SnapDuration).SetAs(_params);
	}

	private void FollowSnapBar(Image bar, float to, Callback onComplete = null)
	{
		_followSnapTween.SafeKill();
		// onComplete is attached to kill. DOTween also kills the tween after it completes, so the
		// callback fires there too. It also fires early when a newer SetProgress kills this tween.
		_followSnapTween = bar.DOFillAmount(to, FollowSnapDuration).SetAs(_params)
							  .SetDelay(FollowSnapDelay).OnKill(() => onComplete.SafeInvoke());
	}

	private void FadeBar()
	{
		_fadeTween.SafeKill();
		_virtualBar.SetAlpha(0);
		_fadeTween = _virtualBar.DOFade(1, SnapDuration).SetAs(_params);
	}

	private void TintBar(float progress)
	{
		_tintTween.SafeKill();

		_tintBar.gameObject.SetActive(true);
		_tintBar.fillAmount = progress;
		_tintBar.color = _tintBar.color.Transparent();
		// One fade in and back out, each half of TintDuration, starting when the follow tween ends
		// at 0.3 + 0.3 = 0.6 seconds.
		_tintTween = _tintBar.DOFade(1, TintDuration * 0.5f).SetAs(_params)
							 .SetDelay(FollowSnapDelay + FollowSnapDuration)
							 .SetLoops(2, LoopType.Yoyo)
							 .OnComplete(() => _tintBar.gameObject.SetActive(false));
	}

	private void CursorBar(float progress)
	{
		_cursorTween.SafeKill();

		_cursor.gameObject.SetActive(true);
		// The cursor starts at the old progress because _currentProgress is updated only after
		// these calls. For example, with width 200 and progress going from 0.25 to 0.5, the cursor
		// moves from x 50 to x 100.
		_cursor.SetLocalPositionX(_barWidth * _currentProgress);
		_cursorTween = _cursor.DOLocalMoveX(_barWidth * progress, FollowSnapDuration).SetAs(_params)
							  .SetDelay(FollowSnapDelay)
							  .OnComplete(() => _cursor.gameObject.SetActive(false));
	}

	private void OnDestroy()
	{
		_snapTween.SafeKill();
		_followSnapTween.SafeKill();
		_tintTween.SafeKill();
		_fadeTween.SafeKill();
		_cursorTween.SafeKill();
	}
}
