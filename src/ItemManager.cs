/*
 * Keeps one object pool per item prefab: one for ammo, one for gem, and a per-level array for
 * coin, mana and hp, all built from ItemConfig in InitPool. CreateItem takes an object from the
 * pool chosen by type and level. ReturnItem puts it back into the pool chosen by the ItemObject's
 * own type and level. The pool fields stay null until InitPool runs, so it must be called before
 * any item is created or returned. ClearPools checks the init flag and does nothing before then.
 */
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class ItemManager
{
	#region Fields

	private static BasePool _ammoPool;
	private static BasePool _gemPool;

	/// <summary>
	/// Index is level minus one, matching the ItemConfig arrays that each pool's prefab comes from.
	/// </summary>
	private static BasePool[] _coinPools = new BasePool[Configs.CoinMaxLevel];
	private static BasePool[] _manaPools = new BasePool[Configs.ManaMaxLevel];
	private static BasePool[] _hpPools = new BasePool[Configs.HpMaxLevel];

	/// <summary>
	/// Set by InitPool; only ClearPools reads it.
	/// </summary>
	private static bool _isInited = false;
	#endregion

	public static void InitPool()
	{
		for (int i = 0; i < Configs.CoinMaxLevel; i++)
		{
			_coinPools[i] = new BasePool(SingletonScriptableObject<ItemConfig>.Instance.GetItemData(ItemType.Coin, i + 1).Prefab);
		}
		for (int i = 0; i < Configs.HpMaxLevel; i++)
		{
			_hpPools[i] = new BasePool(SingletonScriptableObject<ItemConfig>.Instance.GetItemData(ItemType.Hp, i + 1).Prefab);
		}
		for (int i = 0; i < Configs.ManaMaxLevel; i++)
		{
			_manaPools[i] = new BasePool(SingletonScriptableObject<ItemConfig>.Instance.GetItemData(ItemType.Mana, i + 1).Prefab);
		}
		_ammoPool = new BasePool(SingletonScriptableObject<ItemConfig>.Instance.Ammo.Prefab);
		_gemPool = new BasePool(SingletonScriptableObject<ItemConfig>.Instance.Gem.Prefab);
		_isInited = true;
	}

	/// <summary>
	/// Returns null for None. The level, default 1, is resolved by Configs.GetItemLevel and treated
	/// as 1-based. Types with no pool also return null.
	/// </summary>
	public static GameObject CreateItem(ItemType itemType, int level = 1)
	{
		if (itemType == ItemType.None)
		{
			return null;
		}
		
		if (itemType == ItemType.Gun)
		{
			return _ammoPool.GetObject();
		}
		if (itemType == ItemType.Gem)
		{
			return _gemPool.GetObject();
		}

		level = Configs.GetItemLevel(itemType, level);
		switch (itemType)
		{
			case ItemType.Coin:
				return _coinPools[level - 1].GetObject();
			case ItemType.Hp:
				return _hpPools[level - 1].GetObject();
			case ItemType.Mana:
				return _manaPools[level - 1].GetObject();
		}
		return null;
	}

	/// <summary>
	/// Takes a pooled item and places it at position through PutItemInScene. CreateItem returns
	/// null for ItemType.None, so callers must pass a real type.
	/// </summary>
	public static ItemObject CreateStaticItem(Vector3 position, ItemType type, int level)
	{
		var go = CreateItem(type, level);
		var itemObject = go.GetComponent<ItemObject>();
		itemObject.PutItemInScene(position);
		return itemObject;
	}

	public static void ReturnItem(ItemObject itemObject)
	{
		var itemType = itemObject.ItemType;
		if (itemType == ItemType.Gun)
		{
			_ammoPool.ReturnObject(itemObject.gameObject);
			return;
		}
		if (itemType == ItemType.Gem)
		{
			_gemPool.ReturnObject(itemObject.gameObject);
			return;
		}
		// A resolved level of 0 or less becomes index 0 after the decrement and clamp, so such
		// items go to the first pool.
		int level = Configs.GetItemLevel(itemType, itemObject.Level);
		level--;
		level = level < 0 ? 0 : level;
		switch (itemType)
		{
			case ItemType.Coin:
				_coinPools[level].ReturnObject(itemObject.gameObject);
				break;
			case ItemType.Hp:
				_hpPools[level].ReturnObject(itemObject.gameObject);
				break;
			case ItemType.Mana:
				_manaPools[level].ReturnObject(itemObject.gameObject);
				break;
		}
	}

	public static void DestroyItem(ItemObject itemObject)
	{
	}

	/// <summary>
	/// Clears each pool; InitPool must have filled all of them.
	/// </summary>
	public static void ClearPools()
	{
		if (!_isInited)
		{
			return;
		}
		foreach (var pool in _coinPools)
		{
			pool.Clear();
		}
		foreach (var pool in _manaPools)
		{
			pool.Clear();
		}
		foreach (var pool in _hpPools)
		{
			pool.Clear();
		}

		_ammoPool.Clear();
		_gemPool.Clear();
	}

}
