/*
 * Animates coins flying from startPoint to endPoint and pulses the money bar when they land.
 * SpawnCoin takes a hidden coin from a pool or instantiates the prefab, and OnReachEnd hides each
 * finished coin and returns it to the pool. _animTime throttles the bar animation: it is set to 1
 * and tweened to 0 over 0.1s, and only landings after it reaches 0 replay the animation. It starts
 * at 0, so the first landing always does.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PlusCoinEffectUI : MonoBehaviour {
	[Header ("UI Reference")]
	public RectTransform startPoint;
	public RectTransform endPoint;

	public Animator moneyBarAnimator;
	float _animTime;
	List<Transform> _availableCoins = new List<Transform> ();

	float _minAnimDuration = .1f;

	float _moveDuration = .5f;
	float _scaleDuration = .2f;
	Vector3 _coinScale = Vector3.one;

	private void Awake () {
		_coinScale = SingletonScriptableObject<PrefabFactory>.Instance.CoinPlusObj.transform.localScale;
	}

	void ResetAnimTime () {
		_animTime = 1;
		DOTween.To (() => _animTime, x => _animTime = x, 0, _minAnimDuration);
	}

	public void SpawnCoin () {
		Transform coin = GetAvailableCoin ();
		if (coin == null) {
			Transform newCoin = Instantiate (SingletonScriptableObject<PrefabFactory>.Instance.CoinPlusObj).transform;
			coin = newCoin;
		}
		coin.position = startPoint.position;
		coin.localScale = Vector3.zero;
		// The Bezier control point is the midpoint shifted sideways by up to one unit, so coins
		// arc to either side.
		Vector3 cp = startPoint.position + (endPoint.position - startPoint.position) * .5f + new Vector3 (Random.Range (-1f, 1f), 0f);
		var seq = DOTween.Sequence ();
		seq.Append (coin.QuadBezierTo (endPoint.position, cp, _moveDuration));
		// Joined tweens run together: the coin grows from zero to the prefab scale in 0.2s during
		// its 0.5s flight.
		seq.Join (coin.DOScale (_coinScale, _scaleDuration));

		seq.OnComplete (() => {
			OnReachEnd (coin);
		});
	}

	Transform GetAvailableCoin () {
		if (_availableCoins.Count > 0) {
			Transform t = _availableCoins[0];
			_availableCoins.RemoveAt(0);
			t.SetShow(true);
			return t;
		}
		return null;
	}

	void OnReachEnd (Transform coin) {
		if (_animTime <= 0) {
			moneyBarAnimator.Rebind();
			moneyBarAnimator.Play(HashDictionary.GetStar);
			ResetAnimTime ();
		}
		coin.SetShow(false);
		_availableCoins.Add (coin);
	}

}
