/*
 * One burst entry: its fire time relative to the start of the burst, and its local position.
 */
using UnityEngine;

[System.Serializable]
public class DiscreteBulletData
{
	[SerializeField] private float _time;
	[SerializeField] private Vector3 _position;

	public float Time { get { return _time; } }
	public Vector3 Position { get { return _position; } }
}
