/*
 * Test harness for ShakeManager. IMGUI buttons start a circular or elastic shake, stop or clear
 * it, or reload the scene. Each frame Update polls ShakeManager. When it reports movement, the
 * offsets are added to a running total and to the child's local position. Gizmos show the radius
 * in red, the direction line in yellow and the summed offset as a green dot.
 */
using UnityEngine;

public class TestShaker : MonoBehaviour
{
	[SerializeField]
	[Header ("Elastic")]
	private Transform _dirTransform;

	[SerializeField]
	[Header ("Other")]
	private Transform _childTransform;

	[SerializeField]
	[Header ("Circular")]
	private float _radius = 0.1f;

	[SerializeField]
	[InspectorName ("Speed")]
	private float _circularSpeed = 10f;

	[SerializeField]
	private float _duration = 1f;

	[SerializeField]
	private float _length = 1f;

	[SerializeField]
	[InspectorName ("Speed")]
	private float _elasticSpeed = 10f;

	/// <summary>
	/// Running sum of every offset received since load; used only to place the green gizmo dot.
	/// </summary>
	private float _x = 0f;
	private float _y = 0f;

	private void OnDestroy ()
	{
		// ShakeManager is called statically, so its state is cleared here, including when Reload
		// Scene replaces this object.
		ShakeManager.Clear ();
	}

	private void Update ()
	{
		float x = 0;
		float y = 0;
		// Offsets are added on top of the current values, not set as absolute positions, and only
		// when Update returns true.
		if (ShakeManager.Update (ref x, ref y))
		{
			_x += x;
			_y += y;
			if (_childTransform != null)
			{
				var pos = _childTransform.localPosition;
				pos.x += x;
				pos.y += y;
				_childTransform.localPosition = pos;
			}
		}
	}

	private void OnDrawGizmos ()
	{
		var pos = transform.position;
		GizmosHelper.DrawCircle (pos, _radius, 10f, Color.red);
		if (_dirTransform != null)
		{
			GizmosHelper.DrawLine (pos, _dirTransform.position, Color.yellow);
		}

		pos.x += _x;
		pos.y += _y;
		GizmosHelper.DrawCircle (pos, 0.1f, 10f, Color.green);
	}

	private void OnGUI ()
	{
		GUIHelper.LayoutTopLeft (() =>
		{
			if (GUILayout.Button ("Circular Shake"))
			{
				ShakeManager.Shake (_radius, _circularSpeed, _duration);
			}
			if (GUILayout.Button ("Elastic Shake"))
			{
				// Uses _dirTransform's local position as the direction, so the field must be
				// assigned; only the gizmo checks it for null.
				ShakeManager.Shake (_dirTransform.localPosition, _length, _elasticSpeed);
			}
			// Stop and Clear are greyed out while ShakeManager reports it is finished; GUI.enabled
			// is restored to true before Reload.
			GUI.enabled = !ShakeManager.IsFinished ();
			if (GUILayout.Button ("Stop"))
			{
				ShakeManager.Stop ();
			}
			GUI.enabled = !ShakeManager.IsFinished ();
			if (GUILayout.Button ("Clear"))
			{
				ShakeManager.Clear ();
			}
			GUI.enabled = true;
			if (GUILayout.Button ("Reload Scene"))
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().buildIndex);
			}
		});
	}
}
