/*
 * Spreads an enemy's item at its position whenever EnemyDied is broadcast. The listener is
 * registered in Start and removed in OnDestroy, so a destroyed spawner is not called.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class SpawnItem : MonoBehaviour
{
	private Transform _itemParent;

	void Start()
	{
		Messenger.AddListener<Enemy>(EventID.EnemyDied, OnSpawnItem);

	}

	public Transform ItemParent
	{
		get { return _itemParent; }
		set { _itemParent = value; }
	}

	void OnSpawnItem(Enemy enemy)
	{
		ItemSpread.SpreadItem(enemy.transform.position, enemy.Item);
	}

	public void CreateItem(ItemType type, Transform tranform)
	{
		if (type == ItemType.None)
		{
			return;
		}
		float xAddition = UnityEngine.Random.Range(-0.3f, 0.3f);
		Vector3 postion = tranform.position;
		postion.y += 0.8f;
		postion.x += xAddition;
		return;
	}

	private void OnDestroy()
	{
		Messenger.RemoveListener<Enemy>(EventID.EnemyDied, OnSpawnItem);

	}

}
