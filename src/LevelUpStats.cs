/*
 * Animates one stat row. Construct counts the base value up from zero while the row fades in and
 * pulses, then reveals the "+plus" text. PlusBack later slides that text left, fades it, writes
 * base plus plus into the base text and pulses once more. ConstructSpecial counts a single
 * "+value" with no plus stage.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpStats : MonoBehaviour
{
	private static readonly float Scale = 1.8f;

	private static readonly float PunchScaleHalfDuration = 0.15f;

	private static readonly float ConstructDuration = 0.9f;

	private static readonly float PlusBackDuration = 0.5f;

	private static readonly float FadeInDuration = 0.3f;
	
	[SerializeField, Header("UI Reference")]
	private Transform _iconRoot;
	
	[SerializeField]
	private Text _txtTitle;
	
	[SerializeField]
	private Text _txtBase;
	
	[SerializeField]
	private Text _txtPlus;
	
	private int _base;
	
	private int _plus;

	public void Construct(ShopInspectorStatsType type, int baseValue, int plusValue, float delay)
	{
		ShopInspectorStatsData data = SingletonScriptableObject<ShopConfig>.Instance.GetInspectorData(type);
		_iconRoot.DestroyChildren();
		data.Icon.CreateLocal(_iconRoot);
		_plus = plusValue;
		_base = baseValue;
		_txtTitle.text = data.Title;
		_txtBase.text = "0";
		_txtPlus.text = string.Format("+{0}", plusValue);
		_txtPlus.gameObject.SetActive(false);
		PlayEaseValue(_txtBase, "{0}", 0, baseValue, delay, ConstructDuration, true, true, OnFinishConstruct);
	}

	public void ConstructSpecial(int value, float delay)
	{
		PlayEaseValue(_txtBase, "+{0}", 0, value, delay, ConstructDuration, true, true, null);
	}

	public void PlusBack(float delay)
	{
		PlayPlusBack(delay);
	}

	private void OnFinishConstruct()
	{
		_txtPlus.gameObject.SetActive(true);
	}

	private void OnFinishPlusBack()
	{
		_txtPlus.gameObject.SetActive(false);
	}

	/// <summary>
	/// Counts linearly from startValue to endValue over duration after delay, writing each step
	/// through strFormat. Alpha is set to 0 at once, so the row stays hidden during the delay. The
	/// yoyo scale loops round(duration / 0.15) times. For example, 0.9 / 0.15 gives 6 loops, an
	/// even count, so the row ends back at its starting scale.
	/// </summary>
	private void PlayEaseValue(Text text, string strFormat, int startValue, int endValue, float delay, float duration, bool scale, bool fadeIn, Callback onComplete)
	{
		int easeValue = startValue;
		DOTween.To(() => easeValue, delegate(int x)
		{
			text.text = string.Format(strFormat, x);
		}, endValue, duration).SetTarget(base.gameObject).SetEase(Ease.Linear).SetDelay(delay).OnComplete(delegate
		{
			onComplete.SafeInvoke();
		});
		if (scale)
		{
			transform.DOScale(Scale, PunchScaleHalfDuration).SetLoops(Mathf.RoundToInt(duration / PunchScaleHalfDuration), LoopType.Yoyo).SetDelay(delay);
		}
		if (fadeIn)
		{
			CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
			canvasGroup.alpha = 0f;
			canvasGroup.DOFade(1f, FadeInDuration).SetDelay(delay);
		}
	}

	private void PlayPlusBack(float delay)
	{
		_txtPlus.DOFade(0f, PlusBackDuration).SetDelay(delay).SetEase(Ease.Linear);
		// The sum is written only when the slide finishes. The final pulse is delayed by
		// PlusBackDuration so that it starts at that moment, and its two yoyo loops grow and
		// shrink the row once.
		_txtPlus.transform.DOLocalMoveX(_txtPlus.transform.localPosition.x - 30f, PlusBackDuration).SetDelay(delay).SetEase(Ease.Linear).OnComplete(delegate
		{
			_txtBase.text = (_plus + _base).ToString();
		});
		transform.DOScale(Scale, PunchScaleHalfDuration).SetLoops(2, LoopType.Yoyo).SetDelay(delay + PlusBackDuration);
	}

	/// <summary>
	/// Kills tweens by every target used above: the game object that DOTween.To targets, the
	/// transform, the canvas group and the plus text.
	/// </summary>
	private void OnDestroy()
	{
		DOTween.Kill(base.gameObject);
		DOTween.Kill(base.transform);
		DOTween.Kill(GetComponent<CanvasGroup>());
		DOTween.Kill(_txtBase.gameObject);
		DOTween.Kill(_txtPlus.gameObject);
		DOTween.Kill(_txtPlus);
		DOTween.Kill(_txtPlus.transform);
	}
}
