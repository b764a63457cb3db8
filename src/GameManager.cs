/*
 * Holds global game state: a lazily located main Canvas and three booster flags that ResetBoosters
 * clears together.
 */
using System;
using UnityEngine;

public static class GameManager
{
	public static Canvas MainCanvas
	{
		get
		{
			// Unity's == reports a destroyed Canvas as null, so the lookup also reruns after the
			// cached one is destroyed.
			if (GameManager._mainCanvas == null)
			{
				GameManager._mainCanvas = UnityEngine.Object.FindObjectOfType<Canvas>();
			}
			return GameManager._mainCanvas;
		}
		set
		{
			GameManager._mainCanvas = value;
		}
	}

	public static bool BoosterEquipped
	{
		get
		{
			return GameManager.EnableBoosterDamage || GameManager.EnableBoosterMana || GameManager.EnableBoosterShield;
		}
	}

	public static void ResetBoosters()
	{
		GameManager.EnableBoosterDamage = false;
		GameManager.EnableBoosterShield = false;
		GameManager.EnableBoosterMana = false;
	}

	public static bool EnableBoosterDamage;

	public static bool EnableBoosterShield;

	public static bool EnableBoosterMana;

	private static Canvas _mainCanvas = null;
}
