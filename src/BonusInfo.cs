/*
 * Holds a base stat plus flat and percentage bonuses and keeps the resulting final value cached;
 * every setter and AddBonus recomputes it through UpdateFinalBonus.
 */
using UnityEngine;

public class BonusInfo
{
	private int _base;
	private int _final;
	private int _bonus;
	private int _bonusPercent;

	public BonusInfo(int baseNumber, int bonus = 0, int bonusPercent = 0)
	{
		_base = baseNumber;
		_bonus = bonus;
		_bonusPercent = bonusPercent;
		UpdateFinalBonus();
	}

	public int Bonus
	{
		get { return _bonus; }
		set
		{
			_bonus = value;
			UpdateFinalBonus();
		}
	}

	public int BonusPercent
	{
		get { return _bonusPercent; }
		set
		{
			_bonusPercent = value;
			UpdateFinalBonus();
		}
	}

	public int Base
	{
		get { return _base; }
		set
		{
			_base = value;
			UpdateFinalBonus();
		}
	}

	public int Delta
	{
		get { return _final - _base; }
	}

	public int FinalBonus
	{
		get { return _final; }
	}

	public void AddBonus(int bonus, int bonusPercent)
	{
		_bonus += bonus;
		_bonusPercent += bonusPercent;
		UpdateFinalBonus();
	}

	public void AddBonus(BonusData bonus)
	{
		_bonus += bonus.Bonus;
		_bonusPercent += bonus.BonusPercent;
		UpdateFinalBonus();
	}

	public void ClearBonus()
	{
		_bonus = 0;
		_bonusPercent = 0;
		_final = _base;
	}

	/// <summary>
	/// Applies the current bonuses to another base without touching the cached final value: base 50
	/// with a bonus of 10 and 20% returns 50 + 10 + 10 = 70.
	/// </summary>
	public int GetFinal(int baseValue)
	{
		int result = 0;
		result = baseValue + _bonus;
		result += Mathf.RoundToInt(baseValue *_bonusPercent * 0.01f);
		return result;
	}

	/// <summary>
	/// Final = base + flat bonus + base × percent / 100, rounded with Mathf.RoundToInt. For
	/// example, base 200, bonus 10 and 15% give 200 + 10 + 30 = 240, so Delta is 40.
	/// </summary>
	private void UpdateFinalBonus()
	{
		// Tính % ăn trên base stat của người chơi
		_final = _base + _bonus;
		_final += Mathf.RoundToInt(_base * _bonusPercent * 0.01f);
	}
}
