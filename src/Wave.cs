/*
 * Controls one group of enemy spawners inside an area. Area calls OnEnter, and _condition decides
 * when the wave starts. Immediate starts at once, Trigger waits for the player to touch the Start
 * child, and Follow waits for WaveFinished from _followWave. OnStart shows the spawners, counts
 * the non-animal ones and listens for EnemyDied. When that count reaches zero, or is zero from the
 * start, WaveFinished is broadcast.
 */
using UnityEngine;

public class Wave : MonoBehaviour {
    #region PublicField
    [SerializeField]
    private WaveCondition _condition;
    [SerializeField]
    private Wave _followWave;
    #endregion
    #region PrivateField
    private Transform _start;
    private Transform _children;
    #endregion PrivateField
    private int _totalEnemy;

    private bool _isTarget;
    public bool IsTarget {
        get { return _isTarget; }
        set {
            _isTarget = value;
            // Marking a Follow wave also marks the wave it follows, so the flag climbs the chain:
            // if A follows B and B follows C, marking A marks B and C.
            if (_isTarget && _condition == WaveCondition.Follow) {
                _followWave.IsTarget = true;
            }
        }
    }

    public bool IsAppeared { get; set; }
    public Enemy LastDiedEnemy { get; private set; }

    public void OnEnter() {
        _children = transform.GetChild("Children", true);
        _children.SetShow(false);
        if (_condition == WaveCondition.Immediate) {
            OnStart();
        } else if (_condition == WaveCondition.Trigger) {
            _start = transform.GetChild("Start", true);
            if (_start != null) {
                _start.SetShow(true);
                _start.gameObject.GetOrAddComponent<PlayerTrigger>().EnterCallback = OnPlayerEnter;
            } else {
                OnStart();
            }
        } else if (_condition == WaveCondition.Follow) {
            Messenger.AddListener<Wave>(EventID.WaveFinished, OnWaveFinished);
        }
    }

    public void OnSkip() {
        transform.DestroyChild("Start");
        _children = transform.GetChild("Children", true);
        if (_children != null) {
            var total = _children.childCount;
            // Reverse order, because spawner children are destroyed during the loop.
            for (var i = total - 1; i >= 0; i--) {
                var child = _children.GetChild(i);
                var spawner = child.GetComponent<EnemySpawner>();
                if (spawner != null) {
                    spawner.Stop();
                    child.SelfDestroy();
                }
            }
            _children.SelfDestroyIfEmpty();
        }
        transform.SelfDestroyIfEmpty();
    }
    public bool HasBoss() {
        // Reads Children fresh, so it works before OnEnter; inactive spawners are included.
        var children = transform.GetChild("Children", true);
        if (children != null) {
            var total = children.childCount;
            for (var i = 0; i < total; i++) {
                var spawner = children.GetChild(i).GetComponent<EnemySpawner>();
                if (spawner != null && spawner.EnemyType.IsBoss()) {
                    return true;
                }
            }
        }
        return false;
    }

    void OnPlayerEnter(Collider2D player) {
        OnStart();
    }

    void OnStart() {
        _start.SetShow(false);
        _children.SetShow(true);

        // Broadcast before the counting, so Area's final-wave highlight fires as the wave begins.
        Messenger.Broadcast(EventID.WaveStarted, this);
        _totalEnemy = 0;
        var total = _children.childCount;
        for (var i = 0; i < total; i++) {
            var child = _children.GetChild(i);
            if (child.gameObject.activeSelf) {
                var spawner = child.GetComponent<EnemySpawner>();
                if (spawner != null) {
                    // Animal spawners start but are neither counted nor tagged; three spawners
                    // with one animal give _totalEnemy 2.
                    if (!spawner.EnemyType.IsAnimal()) {
                        _totalEnemy++;
                        spawner.Wave = this;
                        spawner.IsTarget = IsTarget;
                    }
                    spawner.OnStart();
                }
            }
        }

        if (_totalEnemy > 0) {
            Messenger.AddListener<Enemy>(EventID.EnemyDied, OnEnemyDied);
        } else {
            OnFinished();
        }
    }

    void OnWaveFinished(Wave wave) {
        if (wave == _followWave) {
            OnStart();
        }
    }

    void OnEnemyDied(Enemy enemy) {
        // Counts down for each EnemyDied of this wave; the enemy that brings the count to zero is
        // recorded before finishing.
        if (enemy.Wave == this) {
            _totalEnemy--;
            if (_totalEnemy == 0) {
                LastDiedEnemy = enemy;
                OnFinished();
            }
        }
    }

    void OnFinished() {
        Messenger.Broadcast(EventID.WaveFinished, this);
    }
    void OnDestroy() {
        Messenger.RemoveListener<Wave>(EventID.WaveFinished, OnWaveFinished);
        Messenger.RemoveListener<Enemy>(EventID.EnemyDied, OnEnemyDied);
    }

    /// <summary>
    /// Gives "AreaName-&gt;WaveName" when the wave sits inside an Area.
    /// </summary>
    public override string ToString() {
        var area = GetComponentInParent<Area>();
        if (area != null) {
            return $"{area.name}->{name}";
        }
        return name;
    }
}
