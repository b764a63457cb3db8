/*
 * Drives a clock hand in an endless loop: half a second of waiting, an OnTick event, then a
 * half-second bouncing turn of 90 degrees. The sequence is rewound and paused when disabled, and
 * played again when enabled.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIClock : MonoBehaviour {

	[SerializeField] private Transform _hand;

	private Tween _handTween;
	private float _angle;

	private static readonly float Delay = 0.5f;
	private static readonly float Duration = 0.5f;

	private bool _handRotateEnabled = true;

	public bool HandRotateEnabled {
		set {
			_handRotateEnabled = value;
		}
	}

	public event Callback OnTick;

	private void Start() {
		// A tween that does nothing, used only to fill the delay inside the sequence.
		var wait = DOTween.To(t => { }, 0f, Delay, Delay);
		var rotate = DOTween.To(a => {
			if (_handRotateEnabled) {
				_hand.localRotation = Quaternion.Euler(0f, 0f, -(_angle + a));
			}
		}, 0f, 90f, Duration).SetEase(Ease.OutBounce).OnComplete(() => {
			// The angle adds up so each turn continues from the last one: the second loop turns
			// from 90 to 180 degrees, applied as negative z. With hand rotation disabled the hand
			// stays still, but ticks still fire.
			_angle += 90f;
		});
		var seq = DOTween.Sequence();
		seq.Append(wait);
		seq.AppendCallback(() => {
			OnTick.SafeInvoke();
		});
		seq.Append(rotate).SetLoops(-1);
		_handTween = seq;
	}

	private void OnEnable() {
		_handTween.Play();
	}

	private void OnDisable() {
		// Restart rewinds the sequence and Pause holds it there; disabling and enabling again
		// begins a fresh wait before the next tick.
		_handTween.Restart();
		_handTween.Pause();
	}

	private void OnDestroy() {
		_handTween.SafeKill();
	}
}
