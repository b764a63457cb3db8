/*
 * Holds item tuning data as one ScriptableObject asset: floating-number animation ranges, spawn
 * force ranges chosen by item count, drag, bounce and gravity values, and per-level ItemData
 * arrays for mana, coin and hp, plus single entries for ammo and gem. GetItemData resolves a type
 * and level to one ItemData, which ItemManager reads to build its pools. ConvertCoin regroups
 * coins into higher levels by each level's coin value. In the editor, OnValidate writes each
 * prefab's level and item type back onto its ItemObject, so a prefab matches the slot it sits in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Horizontal and vertical force ranges, each limited to 0 through 15 by MinMaxRange in the
/// inspector.
/// </summary>
[Serializable]
public class ForceRange
{
    [MinMaxRange(0, 15)]
    public RangedFloat forceX;
    [MinMaxRange(0, 15)]
    public RangedFloat forceY;

}


public class ItemConfig : SingletonScriptableObject<ItemConfig>
{
	/// <summary>
	/// Item counts up to SmallMax use the small force range, counts up to NormalMax the normal one,
	/// and larger counts the large one.
	/// </summary>
	private static readonly int SmallMax = 3;
	private static readonly int NormalMax = 5;

	[MinMaxRange(0f, 3f)]
	[SerializeField]
	[Header("Float number")]
	private RangedFloat _floatUpDuration;
	[SerializeField]
	[MinMaxRange(0f, 4f)]
	private RangedFloat _floatUpHeight;
	[SerializeField]
	private float _floatIdleDuration;
	[SerializeField]
	private float _floatFadeHeight;
	[SerializeField]
	private float _floatFadeDuration;

	[SerializeField]
	[Header("Spawn force range")]
	private ForceRange _smallRange;
	[SerializeField]
	private ForceRange _normalRange;
	[SerializeField]
	private ForceRange _largeRange;


	[Range(0, 20)]
	[Header("Behaviour properties")]
	[SerializeField]
	private float _airDrag;
	[Range(0, 20)]
	[SerializeField]
	private float _groundDrag;
	[SerializeField]
	[Range(0, 1)]
	private float _bounceMagnitude;

	public float AirDrag
	{
		get { return _airDrag; }
	}
	public float GroundDrag
	{
		get { return _groundDrag; }
	}
	public float BounceMagnitude
	{
		get { return _bounceMagnitude; }
	}


	[SerializeField]
	private float _gravityScale = 1;
	[SerializeField]
	private float _readyTime = 1;
	public float GravityScale
	{
		get { return _gravityScale; }
	}
	public float ReadyTime
	{
		get { return _readyTime; }
	}

	public RangedFloat FloatUpDuration
	{
		get { return _floatUpDuration; }
	}

	public RangedFloat FloatUpHeight
	{
		get { return _floatUpHeight; }
	}
	public float FloatIdleDuration
	{
		get { return _floatIdleDuration; }
	}
	public float FloatFadeHeight
	{
		get { return _floatFadeHeight; }
	}
	public float FloatFadeDuration
	{
		get { return _floatFadeDuration; }
	}

	/// <summary>
	/// Any value outside the three named cases falls back to the normal range.
	/// </summary>
	public ForceRange GetForceRange(ForceRangeType forceRangeType)
	{
		switch (forceRangeType)
		{
			case ForceRangeType.Small:
				return _smallRange;
			case ForceRangeType.Normal:
				return _normalRange;
			case ForceRangeType.Large:
				return _largeRange;
			default:
				return _normalRange;
		}
	}

	/// <summary>
	/// Comparisons are inclusive: 3 or fewer, including zero or negative counts, gives Small, 4 or
	/// 5 gives Normal, and 6 and up gives Large.
	/// </summary>
	public ForceRangeType GetForceRangeType(int numItem)
	{
		if (numItem <= SmallMax)
		{
			return ForceRangeType.Small;
		}
		else if (numItem <= NormalMax)
		{
			return ForceRangeType.Normal;
		}
		else
		{
			return ForceRangeType.Large;
		}
	}




	/// <summary>
	/// Each array is indexed by level minus one and sized to its type's Configs maximum level, so
	/// slot 0 holds level 1.
	/// </summary>
	[Header("Item data")]
	[SerializeField]
	[Tooltip("Value|Life Time|Prefab")]
	private ItemData[] _manas = new ItemData[Configs.ManaMaxLevel];
	[Tooltip("Value|Life Time|Prefab")]
	[SerializeField]
	private ItemData[] _coins = new ItemData[Configs.CoinMaxLevel];
	[SerializeField]
	[Tooltip("Value|Life Time|Prefab")]
	private ItemData[] _hps = new ItemData[Configs.HpMaxLevel];

	/// <summary>
	/// Runs in the editor when the asset changes, keeping the ItemObject on each assigned prefab in
	/// line with its type and slot.
	/// </summary>
	void OnValidate()
	{
		UpdateItemLevelPrefab(_manas, ItemType.Mana);
		UpdateItemLevelPrefab(_hps, ItemType.Hp);
		UpdateItemLevelPrefab(_coins, ItemType.Coin);
		UpdateItemLevelPrefab(_ammo, ItemType.Gun);
		UpdateItemLevelPrefab(_gem, ItemType.Gem);
	}

    [SerializeField]
    private ItemData _ammo;
	public ItemData Ammo
	{
		get { return _ammo; }
	}

    [SerializeField]
    private ItemData _gem;
    public ItemData Gem
    {
        get { return _gem; }
    }

    /// <summary>
    /// Ammo (ItemType.Gun) and gem ignore level. Other types pass the level, default -1, through
    /// Configs.GetItemLevel and index their array with the 1-based result. Types other than Mana,
    /// Hp and Coin return null.
    /// </summary>
    public ItemData GetItemData(ItemType type, int level = -1)
	{
		if (type == ItemType.Gun)
		{
			return _ammo;
		}
		if (type == ItemType.Gem)
        {
            return _gem;
        }
		level = Configs.GetItemLevel(type, level);
		int index = level - 1;
		switch (type)
		{
			case ItemType.Mana:
				return _manas[index];
			case ItemType.Hp:
				return _hps[index];
			case ItemType.Coin:
				return _coins[index];
		}
		return null;
	}

	public int GetCoinValue(int level)
	{
		return _coins.Get(level - 1).Value;
	}

	/// <summary>
	/// Regroups count coins of one level into higher-level coins by total value, greedily from the
	/// top level down. Returns null when level is already the highest, or when the total is worth
	/// less than one coin of the next level. Example with coin values 1, 5 and 25 over three
	/// levels: 12 level-1 coins total 12, level 3 (25) is skipped, level 2 takes 2 coins leaving 2,
	/// and the loop ends at level 2, so a level-1 entry of count 2 is added.
	/// </summary>
	public List<LevelCount> ConvertCoin(int level, int count)
	{
		int max = Configs.CoinMaxLevel;
		if (level >= max)
		{
			return null;
		}

		int totalValue = GetCoinValue(level) * count;
		if (totalValue < GetCoinValue(level + 1))
		{
			return null;
		}
		List<LevelCount> convert = new List<LevelCount>();
		// Levels above 1 are tried in descending order. Returning as soon as the total reaches
		// zero avoids adding a zero-count level-1 entry.
		for (int i = max; i > 1; i--)
		{
			int value = GetCoinValue(i);
			if (totalValue >= value)
			{
				int itemCount = totalValue / value;
				convert.Add(new LevelCount(i, itemCount));
				totalValue -= itemCount * value;
				if (totalValue == 0)
				{
					return convert;
				}
			}
		}
		// Whatever value is left is added as a level-1 entry whose count equals that remaining
		// value.
		convert.Add(new LevelCount(1, totalValue));

		return convert;
	}

	/// <summary>
	/// Writes level i + 1 and the given type onto each slot's prefab ItemObject, changing it only
	/// when either differs. Empty slots and prefabs without an ItemObject are skipped.
	/// </summary>
	void UpdateItemLevelPrefab(ItemData[] itemData, ItemType itemType)
	{
		for (int i = 0; i < itemData.Length; i++)
		{
			if (itemData[i].Prefab != null)
			{
				var itemObject = itemData[i].Prefab.GetComponent<ItemObject>();
				if (itemObject != null)
				{
					if (itemObject.Level != i + 1 || itemObject.ItemType != itemType)
					{
						itemObject.Level = i + 1;
						itemObject.ItemType = itemType;
					}
				}
			}
		}
	}

	/// <summary>
	/// Single-entry variant for ammo and gem. The level is forced to 1, but only when the stored
	/// type differs, so a matching type with another level is left unchanged.
	/// </summary>
	void UpdateItemLevelPrefab(ItemData itemData, ItemType itemType)
	{
		if (itemData.Prefab != null)
		{
			var itemObject = itemData.Prefab.GetComponent<ItemObject>();
			if (itemObject != null)
			{
				if (itemObject.ItemType != itemType)
				{
					itemObject.Level = 1;
					itemObject.ItemType = itemType;
				}
			}
		}
	}
}
