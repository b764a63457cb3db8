/*
 * Holds per-obstacle damage values in one shared asset and maps an obstacle type to its damage.
 */
using UnityEngine;

public class ObstacleConfig : SingletonScriptableObject<ObstacleConfig>
{
	[Header("Damage")]
	[SerializeField, InspectorName("Spike")] private int _spikeDamage = 2;
	
	[SerializeField, InspectorName("Gear")] private int _gearDamage = 2;
	
	[SerializeField, InspectorName("Water")] private int _waterDamage = 2;

	[SerializeField, InspectorName("Blade")] private int _bladeDamage = 2;

	[SerializeField, InspectorName("Laser")] private int _laserDamage = 2;

	public int GetDamage(ObstacleType type)
	{
		if (type.IsSpike())
		{
			return _spikeDamage;
		}

		if (type == ObstacleType.Gear)
		{
			return _gearDamage;
		}

		if (type.IsWater())
		{
			return _waterDamage;
		}

		if (type == ObstacleType.Blade)
		{
			return _bladeDamage;
		}
		
		if (type.IsLaser())
		{
			return _laserDamage;
		}

		// Checks run in order, so the first matching category wins; a type matched by no check
		// deals 1 damage.
		return 1;
	}
}
