/*
 * Shows one shared tooltip with a title, text and optional stats block, which follows a target
 * transform. ShowTooltip creates the instance under the main canvas on first use and passes the
 * content to Construct. Construct pops the panel open with a reusable scale tween. Hiding plays
 * that tween backwards, and its rewind callback clears the target so the panel stops following it.
 * Any mouse press while the tooltip is shown hides it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TooltipPanel : MonoBehaviour {

	private static TooltipPanel _instance;

	[SerializeField] private Text _txtContent;
	[SerializeField] private Text _txtTitle;
	[SerializeField] private Transform _statsRoot;
	[SerializeField] private Transform _arrowTransform;

	private Transform _target;
	private Tween _transitionTween;

	private static readonly float ScaleSize = 1f;
	private static readonly float ScaleDuration = 0.2f;
	private static readonly Vector3 Offset = new Vector3(0f, 0.1f, -1f);

	private bool _isHidden;

	public void Construct(string title, string content, Transform target, Transform stats = null) {
		LazyInit();
		// Asking again for the same target while shown is a no-op, so repeated calls don't restart
		// the pop animation.
		if (target == _target && !_isHidden) {
			return;
		}
		_isHidden = false;
		_transitionTween.Restart(true);
		_transitionTween.PlayForward();
		transform.position = target.position;
		_txtTitle.text = title;
		_txtContent.text = content;
		_target = target;
		_statsRoot.SetShow(stats != null);
		if (stats != null) {
			// Earlier stats objects are deactivated and unparented before the new one takes their
			// place.
			_statsRoot.SetActiveChildren(false);
			_statsRoot.DetachChildren();
			stats.SetParent(_statsRoot);
			stats.SetScaleXY(1f);
		}
	}

	private void LazyInit() {
		if (_transitionTween == null) {
			// Starts at zero scale and builds a tween to full size that is not auto-killed. The
			// tween runs independently of the time scale, so it still plays when time scale is
			// zero.
			transform.SetScaleXY(0f);
			_transitionTween = transform.DOScale(ScaleSize, ScaleDuration).SetUpdate(true).OnRewind(OnHidden).SetAutoKill(false).SetEase(Ease.OutBack);
		}
	}

	private void LateUpdate() {
		if (_target != null) {
			// Kept slightly above and in front of the target every frame.
			transform.position = _target.position + Offset;
		}
		if (!_isHidden && Input.GetMouseButtonDown(0)) {
			Hide();
		}
	}

	private void OnHidden() {
		_target = null;
	}

	public void Hide() {
		_isHidden = true;
		_transitionTween.PlayBackwards();
	}

	private void OnDestroy() {
		_transitionTween.SafeKill();
	}

	public static TooltipPanel ShowTooltip(string title, string content, Transform target, Transform stats = null) {
		if (_instance == null) {
			_instance = SingletonScriptableObject<PrefabFactory>.Instance.TooltipPanel.Create(GameManager.MainCanvas.transform).GetComponent<TooltipPanel>();
		}
		_instance.Construct(title, content, target, stats);
		return _instance;
	}

	public static void HideTooltip() {
		if (_instance == null) {
			return;
		}
		_instance.Hide();
	}
}
