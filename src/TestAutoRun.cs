/*
 * When a collider that ColliderHelper counts as the player enters this trigger, the main player is
 * sent to this object's x. Gizmos fill the collider blue and mark the position with a red cross.
 */
using UnityEngine;

public class TestAutoRun : MonoBehaviour
{
	private Collider2D _collider;

	private void OnTriggerEnter2D (Collider2D col)
	{
		if (ColliderHelper.IsPlayer (col))
		{
			var player = MainGame.MainPlayer;
			player.MoveTo (transform.position.x, () =>
			{
			});
		}
	}

	private void OnDrawGizmos ()
	{
		if (_collider == null)
		{
			_collider = GetComponent<Collider2D> ();
		}

		if (_collider != null)
		{
			GizmosHelper.FillCollider (_collider, Color.blue);
		}
		GizmosHelper.DrawCross (transform.position, Color.red);
	}

}
