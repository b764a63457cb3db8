using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The minion summoner of a boss arena: its child SpawnPoints mark where minions appear. At most
/// MaxMinions summoned minions are alive at once, and each point holds at most one of them.
/// </summary>
public class BossSummon : SimpleSingleton<BossSummon>
{
    /// <summary>
    /// Same entrance timing as an EnemySpawner's effect entrance: the flash starts, and the minion
    /// appears when it ends.
    /// </summary>
    private static readonly float AppearDuration = 0.65f;

    /// <summary>
    /// Forced damage big enough to empty any minion's HP.
    /// </summary>
    private static readonly int KillDamage = 999999;

    [SerializeField]
    private int _maxMinions = 3;

    private SpawnPoint[] _points = new SpawnPoint[0];
    private Enemy[] _minions = new Enemy[0];
    private float[] _pendingTimes = new float[0];
    private bool[] _dead = new bool[0];

    protected override void Awake()
    {
        base.Awake();
        Messenger.AddListener<Enemy>(EventID.EnemyDied, OnEnemyDied);
        // Spawn points switch themselves off when they wake, so inactive ones are included.
        _points = GetComponentsInChildren<SpawnPoint>(true);
        _minions = new Enemy[_points.Length];
        _pendingTimes = new float[_points.Length];
        _dead = new bool[_points.Length];
        for (int i = 0; i < _pendingTimes.Length; i++)
        {
            _pendingTimes[i] = -1f;
        }
    }

    /// <summary>
    /// True while fewer than MaxMinions minions are alive or on their way, and a point is free.
    /// </summary>
    public bool CanSummon
    {
        get
        {
            var busy = 0;
            var free = 0;
            for (int i = 0; i < _points.Length; i++)
            {
                if (IsBusy(i))
                {
                    busy++;
                }
                else
                {
                    free++;
                }
            }
            return free > 0 && busy < _maxMinions;
        }
    }

    /// <summary>
    /// Fills free points up to MaxMinions. With immediate set the minions appear at once;
    /// otherwise each point plays the enemy appear effect first.
    /// </summary>
    public void Summon(bool immediate)
    {
        var busy = 0;
        for (int i = 0; i < _points.Length; i++)
        {
            if (IsBusy(i))
            {
                busy++;
            }
        }

        for (int i = 0; i < _points.Length && busy < _maxMinions; i++)
        {
            if (IsBusy(i))
            {
                continue;
            }

            busy++;
            if (immediate)
            {
                Spawn(i);
            }
            else
            {
                EffectManager.PlayEnemyAppearEffect(_points[i].transform);
                _pendingTimes[i] = AppearDuration;
            }
        }
    }

    /// <summary>
    /// Kills every living minion with a forced hit and cancels the ones still appearing.
    /// </summary>
    public void KillAll()
    {
        for (int i = 0; i < _minions.Length; i++)
        {
            _pendingTimes[i] = -1f;

            var minion = _minions[i];
            _minions[i] = null;
            if (minion == null || _dead[i])
            {
                continue;
            }
            // A minion that has not started yet has no HP to empty, so it is simply removed.
            if (minion.Player == null)
            {
                Destroy(minion.gameObject);
            }
            else
            {
                var data = DamageData3.Create(null, KillDamage, 0, minion.Direction, true);
                minion.OnDamaged(data, true);
            }
        }
    }

    private bool IsBusy(int index)
    {
        if (_pendingTimes[index] >= 0f)
        {
            return true;
        }
        return _minions[index] != null && !_dead[index];
    }

    private void OnEnemyDied(Enemy enemy)
    {
        for (int i = 0; i < _minions.Length; i++)
        {
            if (_minions[i] == enemy)
            {
                _dead[i] = true;
            }
        }
    }

    private void Spawn(int index)
    {
        var minion = _points[index].SpawnEnemy();
        _minions[index] = minion;
        _dead[index] = false;
        Messenger.Broadcast(EventID.EnemySpawned, minion);
    }

    private void Update()
    {
        var deltaTime = Time.deltaTime;
        for (int i = 0; i < _pendingTimes.Length; i++)
        {
            if (_pendingTimes[i] < 0f)
            {
                continue;
            }
            _pendingTimes[i] -= deltaTime;
            if (_pendingTimes[i] < 0f)
            {
                Spawn(i);
            }
        }
    }

    protected override void OnDestroy()
    {
        Messenger.RemoveListener<Enemy>(EventID.EnemyDied, OnEnemyDied);
        base.OnDestroy();
    }
}
