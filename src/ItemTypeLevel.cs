/*
 * Serializable item type and level pair, defaulting to Coin level 1, with a readable label.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemTypeLevel
{
	[SerializeField]
	private ItemType _type;
	[SerializeField]
	private int _level;

	public ItemTypeLevel()
	{
		_type = ItemType.Coin;
		_level = 1;
	}
	public ItemTypeLevel(ItemType type, int level)
	{
		_type = type;
		_level = level;
	}

	public ItemType Type { get => _type;  }
	public int Level { get => _level; }

	/// <summary>
	/// Gives "None" for the None type or a level below 1, "Coin Lv2" style text for types with
	/// levels, and the bare type name otherwise.
	/// </summary>
	public override string ToString()
	{
		if (_type == ItemType.None || _level < 1)
		{
			return "None";
		}
		if (_type.HasLevel())
		{
			return string.Format("{0} Lv{1}", _type, _level);
		}
		else
		{
			return _type.ToString();
		}
	}
}
