/*
 * Serializable entry for one item in ItemConfig: its value, the prefab pools are built from, and a
 * lifetime, all read-only at runtime.
 */
using UnityEngine;

[System.Serializable]
public class ItemData
{
	[SerializeField]
	private int _value;
	[SerializeField]
	private GameObject _prefab;
	[SerializeField]
	private float _lifeTime;

	public int Value
	{
		get { return _value; }

	}
	public GameObject Prefab
	{
		get { return _prefab; }
	}
	public float LifeTime
	{
		get { return _lifeTime; }
	}
}
