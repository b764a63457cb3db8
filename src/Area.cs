/*
 * Runs one area of a stage. Stage calls Construct with a 1-based id. It then calls OnSkip for
 * areas before the resume point, or OnEnter for the current one. OnEnter waits for the player to
 * touch an active Start child, or starts at once. OnStart shows Children, sets the camera dead
 * bounds from the Min and Max markers, counts the active Wave children and subscribes to wave
 * events. When the target wave finishes, AreaFinished is broadcast, and Stage and AreaListener
 * react to it; with no spawner or no target wave this happens at end of frame.
 */
using System;
using System.Collections;
using UnityEngine;

public class Area : MonoBehaviour {
    #region PublicField
    [SerializeField]
    private HDirection _nextDirection = HDirection.None;

    /// <summary>
    /// The wave whose WaveFinished ends this area; without it, OnStart starts and finishes the area
    /// together at end of frame.
    /// </summary>
    [SerializeField]
    private Wave _targetWave;
    #endregion
    #region PrivateFiel
    private Transform _start;
    private Transform _children;
    #endregion PrivateField
    #region Block
    /// <summary>
    /// Left and right boundary markers taken from Children; they set the camera dead bounds and the
    /// stage's last shown blocks.
    /// </summary>
    private Transform _min;
    private Transform _max;
    #endregion
    #region PriveteVar
    private Stage _stage;
    /// <summary>
    /// 1-based position among the stage's active areas, assigned by Stage.Construct and copied onto
    /// this area's checkpoint.
    /// </summary>
    private int _id;
    /// <summary>
    /// Holds the WaveStarted subscription, made only for the last area when its target wave has no
    /// boss; OnDestroy removes it.
    /// </summary>
    private EventListener _waveStartedListener;
    #endregion
    public int Id => _id;
    public Wave TargetWave => _targetWave;
    public HDirection NextDirection => _nextDirection;

    public void Construct(Stage stage, int id) {
        _stage = stage;
        _id = id;
    }

    /// <summary>
    /// Includes inactive descendants, so Stage can choose a resume area while it is still hidden.
    /// </summary>
    public bool HasCheckpoint() {
        return GetComponentInChildren<Checkpoint>(true) != null;
    }

    public void OnEnter() {
        _start = transform.GetChild("Start", true);
        _children = transform.GetChild("Children", true);
        if (_children != null) {
            _min = _children.GetChild("Min", true);
            _max = _children.GetChild("Max", true);
            // Children stays hidden until OnStart, so waves and road signs appear only once the
            // area starts.
            _children.SetShow(false);
        }

        if (_start != null && _start.gameObject.activeSelf) {
            _start.gameObject.GetOrAddComponent<PlayerTrigger>().EnterCallback = OnPlayerEnter;
        } else {
            OnStart();
        }
    }

    /// <summary>
    /// Used for areas before the resume point: Start and Max are removed, and Min is also removed
    /// unless _id is 1, the first area.
    /// </summary>
    public void OnSkip() {
        transform.DestroyChild("Start");
        _children = transform.GetChild("Children", true);
        if (_children != null) {
            if (_id > 1) {
                _children.DestroyChild("Min");
            }
            _children.DestroyChild("Max");
            var total = _children.childCount;
            // Walks from the last child down, because skipping a wave may remove its object and
            // shift the later indices.
            for (var i = total - 1; i >= 0; i--) {
                var child = _children.GetChild(i);
                var wave = child.GetComponent<Wave>();
                if (wave != null) {
                    wave.OnSkip();
                }
            }
            _children.SelfDestroyIfEmpty();
        }
    }

    void OnPlayerEnter(Collider2D player) {
        OnStart();
    }

    /// <summary>
    /// Start and Children are optional: SetShow does nothing on a missing one.
    /// </summary>
    void OnStart() {
        _start.SetShow(false);
        _children.SetShow(true);

        // Gives the checkpoint this area's id, which Stage.OnCheckpointTriggered then saves.
        var checkpoint = GetComponentInChildren<Checkpoint>();
        if (checkpoint != null) {
            checkpoint.Id = Id;
        }

        var deadBlockLeft = false;
        if (_min != null) {
            var mainCamera = Camera.main;
            // Min becomes the left bound at once if no block is stored yet or the camera's left
            // edge is already at or past it. With Min at 10, a left edge of 12 takes it now, while
            // a left edge of 8 hides Min and defers to UpdateDeadBoundLeft.
            if (_stage.LastMinBlock == null || CameraHelper.GetLeft(mainCamera) >= _min.position.x) {
                _stage.LastMinBlock = _min;
                CameraManager.Instance.DeadBoundLeft = _min.position.x;
            } else {
                _min.SetShow(false);
                deadBlockLeft = true;
            }
        }

        var deadBlockRight = false;
        if (_max != null) {
            var mainCamera = Camera.main;
            // With Max at 32, a camera right edge of 30 takes it now; a right edge of 35 is
            // already beyond it, so Max is hidden and deferred to UpdateDeadBoundRight.
            if (CameraHelper.GetRight(mainCamera) <= _max.position.x) {
                _stage.LastMaxBlock = _max;
                CameraManager.Instance.DeadBoundRight = _max.position.x;
            } else {
                _max.SetShow(false);
                deadBlockRight = true;
            }
        } else {
            // With no Max marker the right bound is set far away, leaving the area open to the
            // right.
            CameraManager.Instance.DeadBoundRight = 1e6f;
        }

        if (_targetWave != null) {
            // The flag passes down Follow chains through the Wave.IsTarget setter.
            _targetWave.IsTarget = true;
        }

        // Counts only active Wave children; active RoadSign children get their appear effect here
        // instead.
        var totalSpawner = 0;
        if (_children != null) {
            var total = _children.childCount;
            for (var i = 0; i < total; i++) {
                var child = _children.GetChild(i);
                if (child.gameObject.activeSelf) {
                    var wave = child.GetComponent<Wave>();
                    if (wave != null) {
                        totalSpawner++;
                    } else if (child.name.StartsWith("RoadSign")) {
                        SingletonScriptableObject<EffectFactory>.Instance.RoadSignAppear.CreateLocal(child);
                    }
                }
            }
        }

        // The deferred bound coroutines and wave listeners are set up only when the area has
        // active waves and a target.
        if (totalSpawner > 0 && _targetWave != null) {
            if (deadBlockLeft) {
                StartCoroutine(UpdateDeadBoundLeft());
            }
            if (deadBlockRight) {
                StartCoroutine(UpdateDeadBoundRight());
            }
            if (_stage.IsLast(this) && !_targetWave.HasBoss()) {
                EventListener.Add<Wave>(ref _waveStartedListener, EventID.WaveStarted, OnWaveStarted);
            }
            Messenger.AddListener<Wave>(EventID.WaveFinished, OnWaveFinished);

            // With a Start child the waves begin one second after entry; without one they begin at
            // once.
            if (_start != null) {
                StartCoroutine(DelayCall(1f, OnStartCallback));
            } else {
                OnStartCallback();
            }
        } else {
            // AreaStarted and AreaFinished are broadcast back to back after the frame ends, so
            // Stage moves to the next area outside this OnEnter call.
            StartCoroutine(DelayEndOfFrame(() => {
                OnStartCallback();
                OnFinished();
            }));
        }
    }

    /// <summary>
    /// Broadcasts AreaStarted, then calls OnEnter on each active Wave, and each wave's condition
    /// decides when it starts.
    /// </summary>
    void OnStartCallback() {
        Messenger.Broadcast(EventID.AreaStarted, this);
        if (_children != null) {
            var total = _children.childCount;
            for (var i = 0; i < total; i++) {
                var child = _children.GetChild(i);
                if (child.gameObject.activeSelf) {
                    var wave = child.GetComponent<Wave>();
                    if (wave != null) {
                        wave.OnEnter();
                    }
                }
            }
        }
    }

    void OnWaveStarted(Wave wave) {
        if (wave == _targetWave) {
            TextManager.ShowHighlight(HighlightText.FinalWave);
        }
    }

    void OnWaveFinished(Wave wave) {
        if (wave == _targetWave) {
            OnFinished();
        }
    }

    /// <summary>
    /// Hides Max in every area except the last, then broadcasts AreaFinished, which Stage uses to
    /// move on.
    /// </summary>
    void OnFinished() {
        if (!_stage.IsLast(this)) {
            _max.SetShow(false);
        }
        Messenger.Broadcast(EventID.AreaFinished, this);
    }

    void OnDestroy() {
        EventListener.Remove(ref _waveStartedListener);
        Messenger.RemoveListener<Wave>(EventID.WaveFinished, OnWaveFinished);
    }

    IEnumerator DelayCall(float delay, Action callback) {
        yield return new WaitForSeconds(delay);

        callback();
    }

    IEnumerator DelayEndOfFrame(Action callback) {
        yield return new WaitForEndOfFrame();

        callback();
    }

    /// <summary>
    /// Polls every frame until the camera's left edge reaches Min, then applies the same bound the
    /// immediate branch in OnStart would.
    /// </summary>
    IEnumerator UpdateDeadBoundLeft() {
        var mainCamera = Camera.main;
        while (CameraHelper.GetLeft(mainCamera) < _min.position.x) {
            yield return null;
        }

        _stage.LastMinBlock = _min;
        CameraManager.Instance.DeadBoundLeft = _min.position.x;
    }

    IEnumerator UpdateDeadBoundRight() {
        var mainCamera = Camera.main;
        while (CameraHelper.GetRight(mainCamera) > _max.position.x) {
            yield return null;
        }

        _stage.LastMaxBlock = _max;
        CameraManager.Instance.DeadBoundRight = _max.position.x;
    }
}
