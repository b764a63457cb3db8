/*
 * Regenerates free gems over real time up to a configured cap, saving the count and the start of
 * the current spawn interval in GamePrefs. Init loads the config and credits gems earned while the
 * app was closed; after that, Update must run every frame to advance the timer on unscaled time.
 * The saved spawn time is moved back by the leftover seconds so partial progress survives a
 * restart, and it is cleared once the cap is reached.
 */
using System;
using UnityEngine;

public static class FreeGemSpawner
{
	public static int Count
	{
		get
		{
			return _count;
		}
		set
		{
			int num = Mathf.Clamp(value, 0, _max);
			if (_count != num)
			{
				// Spending a gem while no interval is pending starts a new interval now.
				if (num < _count && GamePrefs.FreeGemSpawnTime == null)
				{
					GamePrefs.FreeGemSpawnTime = new DateTime?(Helper.CurrentTime);
				}
				_count = num;
				GamePrefs.FreeGem = _count;
			}
		}
	}

	public static void Init()
	{
		EconomicConfig instance = SingletonScriptableObject<EconomicConfig>.Instance;
		_max = instance.FreeGemMax;
		_spawnTime = instance.FreeGemSpawnTime;
		int num = GamePrefs.FreeGem;
		if (num > _max)
		{
			num = _max;
			GamePrefs.FreeGem = num;
		}
		_count = num;
		_time = 0f;
		DateTime currentTime = Helper.CurrentTime;
		DateTime? freeGemSpawnTime = GamePrefs.FreeGemSpawnTime;
		if (freeGemSpawnTime != null)
		{
			float totalSeconds = currentTime.GetTotalSeconds(freeGemSpawnTime.Value);
			if (totalSeconds > 0f)
			{
				if (totalSeconds >= _spawnTime)
				{
					// With _spawnTime 60 and 150 seconds elapsed, two gems are credited and 30
					// seconds carry into the next interval.
					int num2 = (int)(totalSeconds / _spawnTime);
					Count += num2;
					if (_count < _max)
					{
						_time = totalSeconds - (float)num2 * _spawnTime;
						GamePrefs.FreeGemSpawnTime = new DateTime?(currentTime.AddSeconds((double)(-(double)_time)));
					}
					else
					{
						GamePrefs.FreeGemSpawnTime = null;
					}
				}
				else
				{
					_time = totalSeconds;
				}
			}
		}
		else if (_count < _max)
		{
			GamePrefs.FreeGemSpawnTime = new DateTime?(currentTime);
		}
	}

	public static void Update()
	{
		if (_count < _max)
		{
			_time += Time.unscaledDeltaTime;
			if (_time >= _spawnTime)
			{
				int num = (int)(_time / _spawnTime);
				Count += num;
				if (_count < _max)
				{
					_time -= (float)num * _spawnTime;
					GamePrefs.FreeGemSpawnTime = new DateTime?(Helper.CurrentTime.AddSeconds((double)(-(double)_time)));
				}
				else
				{
					_time = 0f;
					GamePrefs.FreeGemSpawnTime = null;
				}
			}
		}
	}

	private static int _max;

	private static float _spawnTime;

	private static int _count;

	private static float _time;
}
