/*
 * Pulses the object's scale toward 0.65 and back every 0.2 seconds without end, and kills its
 * tweens when the object is destroyed.
 */
using DG.Tweening;
using UnityEngine;

public class WarningBoss : MonoBehaviour
{
	private static readonly float Duration = 0.2f;

	private static readonly Vector3 MaxScale = new Vector3(0.65f, 0.65f, 1f);

	private void Start()
	{
		transform.DOScale(MaxScale, Duration).SetLoops(-1, LoopType.Yoyo);
	}

	private void OnDestroy()
	{
		gameObject.KillTweens();
	}
}
