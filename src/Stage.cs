/*
 * Builds the ordered list of active Area children, picks the area to resume from, and moves play
 * from area to area. Construct must run before Play. It numbers the areas from 1, moves the resume
 * index to an area with a checkpoint, skips the earlier areas, places the player and hides the
 * later ones. Each AreaFinished enters the next area by index, and after the last area
 * StageFinished is broadcast.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stage : MonoBehaviour {
    private List<Area> _areas;
    private int _areaIndex;
    private Area _currentArea;
    private Transform _lastMinBlock;
    private Transform _lastMaxBlock;
    public Transform LastMinBlock {
        get { return _lastMinBlock; }
        // Hides the previously stored block before showing the new one, so only the newest block
        // assigned here stays visible.
        set {
            if (_lastMinBlock != null) {
                _lastMinBlock.SetShow(false);
            }
            _lastMinBlock = value;
            _lastMinBlock.SetShow(true);
        }
    }

    public Transform LastMaxBlock {
        set {
            if (_lastMaxBlock != null) {
                _lastMaxBlock.SetShow(false);
            }
            _lastMaxBlock = value;
            _lastMaxBlock.SetShow(true);
        }
    }

    /// <summary>
    /// Is 0 until Construct has built the list.
    /// </summary>
    public int TotalArea => _areas?.Count ?? 0;
    public int CurrentAreaIndex => _areaIndex;
    public Area CurrentArea => _currentArea;

    /// <summary>
    /// Returns an enemy only while the last area is current: the final enemy killed in that area's
    /// target wave.
    /// </summary>
    public Enemy LastDiedEnemy {
        get {
            var lastArea = _areas[_areas.Count - 1];
            if (_currentArea == lastArea) {
                var wave = lastArea.TargetWave;
                if (wave != null) {
                    return wave.LastDiedEnemy;
                }
            }
            return null;
        }
    }

    public void Construct(int areaIndex) {
        var total = transform.childCount;
        _areas = new List<Area>(total);
        for (var i = 0; i < total; i++) {
            var child = transform.GetChild(i);
            if (!child.gameObject.activeSelf) {
                continue;
            }
            var area = child.GetComponent<Area>();
            if (area != null) {
                // Inactive children are skipped, and ids follow the list count, so they have no
                // gaps: children A, inactive B and C get ids 1 and 2.
                area.Construct(this, _areas.Count + 1);
                _areas.Add(area);
            }
        }

        total = _areas.Count;
        // Keeps a saved index within the list; with 5 areas, a saved index of 9 becomes 4.
        areaIndex = Mathf.Clamp(areaIndex, 0, total - 1);
        // Without a checkpoint, searches backwards down to index 1 and then forwards. With
        // checkpoints at 1 and 4, a request for 3 gives 1; with a checkpoint only at 4, a request
        // for 2 gives 4. If neither search finds one, the index is kept.
        if (areaIndex > 0 && !_areas[areaIndex].HasCheckpoint()) {
            var found = false;
            for (var i = areaIndex - 1; i > 0; i--) {
                if (_areas[i].HasCheckpoint()) {
                    areaIndex = i;
                    found = true;
                    break;
                }
            }
            if (!found) {
                for (var i = areaIndex + 1; i < total; i++) {
                    if (_areas[i].HasCheckpoint()) {
                        areaIndex = i;
                        found = true;
                        break;
                    }
                }
            }
        }
        _areaIndex = areaIndex;

        // Earlier areas are shown and skipped, the resume area is shown and becomes current, and
        // later areas are hidden.
        for (var i = 0; i < total; i++) {
            var area = _areas[i];
            if (i < _areaIndex) {
                area.SetShow(true);
                area.OnSkip();
            } else if (i == _areaIndex) {
                area.SetShow(true);
                // The player is moved only when resuming past the first area: to the checkpoint,
                // or to the area's origin, shifted by PlayerCheckpointOffsetX.
                if (_areaIndex > 0) {
                    var player = MainGame.MainPlayer;
                    var checkpoint = area.GetComponentInChildren<Checkpoint>(true);
                    if (checkpoint != null) {
                        checkpoint.Construct(true);
                        var cp = checkpoint.transform.position;
                        cp.x += Configs.PlayerCheckpointOffsetX;
                        player.transform.position = cp;
                    } else {
                        var cp = area.transform.position;
                        cp.x += Configs.PlayerCheckpointOffsetX;
                        player.transform.position = cp;
                    }
                }
                _currentArea = area;
            } else {
                area.SetShow(false);
            }
        }

        Messenger.AddListener<Area>(EventID.AreaFinished, OnAreaFinished);
        Messenger.AddListener<Checkpoint>(EventID.CheckpointTriggered, OnCheckpointTriggered);
    }

    public void Play() {
        if (_currentArea != null) {
            _currentArea.OnEnter();
        }
    }

    public bool IsLast(Area area) {
        return area == _areas[_areas.Count - 1];
    }

    /// <summary>
    /// Advances one index per AreaFinished broadcast; at the last index it broadcasts StageFinished
    /// instead.
    /// </summary>
    void OnAreaFinished(Area area) {
        if (_areaIndex == _areas.Count - 1) {
            OnFinished();
        } else {
            _areaIndex++;
            _currentArea = _areas[_areaIndex];
            _currentArea.SetShow(true);
            _currentArea.OnEnter();
        }
    }

    void OnFinished() {
        Messenger.Broadcast(EventID.StageFinished, this);
    }

    void OnCheckpointTriggered(Checkpoint checkpoint) {
        var player = MainGame.MainPlayer;
        // Booster counts are stored as -1 when that booster is disabled.
        var shield = GameManager.EnableBoosterShield ? player.ShieldCmp.Count : -1;
        var mana = GameManager.EnableBoosterMana ? player.ExtraManaCmp.Count : -1;
        StageDataManager.SetCheckpoint(GamePrefs.CurrentZone, GamePrefs.CurrentStage, checkpoint.Id, (int)Star.CollectedStarFlag, player.Hp, player.TotalHp, player.Mana, player.TotalMana,
            player.Ammo, player.TotalAmmo, GameManager.EnableBoosterDamage, shield, mana, MainGame.MainPlayer.PlayerType);
    }

    void OnDestroy() {
        Messenger.RemoveListener<Area>(EventID.AreaFinished, OnAreaFinished);
        Messenger.RemoveListener<Checkpoint>(EventID.CheckpointTriggered, OnCheckpointTriggered);
    }
}
