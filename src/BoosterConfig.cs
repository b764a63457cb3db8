/*
 * Singleton asset holding booster tuning values; GetBonusDamage passes a damage value to the
 * critical BonusData and returns the bonus amount it computes.
 */
using UnityEngine;

public class BoosterConfig : SingletonScriptableObject<BoosterConfig> 
{
	[SerializeField] private int _manaAmount = 24;
	[SerializeField] private int _shieldAmount = 24;
	[SerializeField] private BonusData _damageCritical = new BonusData(0, 1);

	public int ManaAmount { get { return _manaAmount; } }
	public int ShieldAmount { get { return _shieldAmount; } }
	public BonusData DamageCritical {  get { return _damageCritical; } }

	public int GetBonusDamage(int damage)
	{
		return _damageCritical.GetBonusValue(damage);
	}
}
