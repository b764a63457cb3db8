/*
 * Drives the mission chest widget through three states. Locked shows a countdown to a stored
 * unlock time, Progressing fills a bar toward the required key count, and Ready lets a click open
 * the chest. The chest count, collected keys and unlock time persist in GamePrefs, and ChangeState
 * reads them to pick the visible state or skip ahead. Create instantiates the prefab and calls
 * Construct. Opening a Ready chest spends its keys, sets up the next chest and plays an open
 * effect over an overlay.
 */
using System;
using Mission2.Chest.Reward;
using UnityEngine;
using UnityEngine.UI;

public class MissionChest : MonoBehaviour {
  [SerializeField] private Sprite _lockedBg;
  [SerializeField] private Sprite _readyBg;
  [SerializeField] private Image _background;
  [SerializeField] private Color _lockedColor = Color.gray;
  [SerializeField] private GameObject _openText;
  [SerializeField] private GameObject _chest;
  [SerializeField] private TimeCountdown _timeCountdown;
  [SerializeField] private ProgressBar _progressBar;

  [SerializeField] private Transform _keyTransform;

  /// <summary>
  /// Set in Awake and cleared in OnDestroy, so it is null while no chest exists.
  /// </summary>
  public static MissionChest Instance {
    get {
      return _instance;
    }
  }

  private MissionConfig _config;
  private Animator _chestAnimator;
  private MissionChestState _state;
  private int _requiredKey;
  private static MissionChest _instance;
  private OverlayUI _overlay;
  private EffectOpenChest _effectOpen;

  /// <summary>
  /// Returns -1 while Locked. Otherwise, keys fit up to the current chest's remainder, plus up to
  /// one more chest's worth when the stored unlock time check is non-negative. Example: with 10
  /// required, 7 held and 5 rewarded, the remainder is 3. If the next chest is reachable, the
  /// result is 3 + min(2, ChestKey) = 5; otherwise it is 3.
  /// </summary>
  public int GetMaxKey(int rewardedKey) {
    if (_state != MissionChestState.Locked) {
      int remainKey = _requiredKey - GamePrefs.MissionChestKey;
      if (remainKey >= rewardedKey) {
        return rewardedKey;
      }
      bool isNextReading = false;
      DateTime? nextChestUnlockTime = GamePrefs.MissionChestUnlockTime;
      if (nextChestUnlockTime != null) {
        float secs = Helper.CurrentTime.GetTotalSeconds(nextChestUnlockTime.Value);
        if (secs >= 0) {
          isNextReading = true;
        }
      }
      if (isNextReading) {
        int nextRemainKey = Mathf.Min(rewardedKey - remainKey, _config.ChestKey);
        return remainKey + nextRemainKey;
      }
      return remainKey;
    }
    return -1;
  }

  public Vector3 KeyPosition { get { return _keyTransform.position; } }

  #region UNITY
  /// <summary>
  /// Construct needs _config and _chestAnimator, so both are filled here before Create calls it.
  /// </summary>
  private void Awake() {
    _instance = this;
    _config = MissionConfig.Instance;
    _chestAnimator = _chest.GetComponentInChildren<Animator>();
  }

  private void Start() {
    Messenger.AddListener<int>(EventID.MissionChestKeyChanged, OnMissionChestKeyChanged);
  }

  private void OnDestroy() {
    Messenger.RemoveListener<int>(EventID.MissionChestKeyChanged, OnMissionChestKeyChanged);
    _instance = null;
  }

  /// <summary>
  /// The bar animates only while Progressing, just as OnMissionChestKeyChanged ignores keys in
  /// other states.
  /// </summary>
  private void Update() {
    if (_state == MissionChestState.Progressing) {
      _progressBar.OnUpdate();
    }
  }
  #endregion UNITY

  #region SETUP
  private void SetColor(Color color) {
    _background.color = color;
    _chest.SetUIColor(color);
  }

  /// <summary>
  /// Each state sets the background and chooses whether the countdown or the progress bar is shown.
  /// It also sets the tint: the locked color when Locked, white otherwise.
  /// </summary>
  private void SetState(MissionChestState state) {
    _state = state;
    if (_state == MissionChestState.Locked) {
      SetBackground(false);
      _timeCountdown.SetShow(true);
      _progressBar.SetShow(false);
      SetColor(_lockedColor);
    } else if (_state == MissionChestState.Progressing) {
      SetBackground(false);
      _timeCountdown.SetShow(false);
      _progressBar.SetShow(true);
      SetColor(Color.white);
    } else if (_state == MissionChestState.Ready) {
      SetBackground(true);
      _timeCountdown.SetShow(false);
      _progressBar.SetShow(false);
      SetColor(Color.white);
    }
  }

  private void SetBackground(bool ready) {
    if (ready) {
      _background.sprite = _readyBg;
      _openText.SetShow(true);
      _chestAnimator.SetTrigger(TriggerHelper.Ready);
    } else {
      _background.sprite = _lockedBg;
      _openText.SetShow(false);
      _chestAnimator.SetTrigger(TriggerHelper.Idle);
    }
  }
  #endregion SETUP

  #region KEY
  /// <summary>
  /// Locked reuses a stored unlock time if one exists; otherwise it stores now plus
  /// ChestUnlockTime. A positive remaining time starts the countdown with OnUnlocked as its
  /// timeout, and zero or less unlocks at once.
  /// </summary>
  private void ChangeState(MissionChestState state) {
    if (state == MissionChestState.Locked) {
      float unlockTime = 0;
      DateTime currentTime = Helper.CurrentTime;
      DateTime? nextChestUnlockTime = GamePrefs.MissionChestUnlockTime;
      if (nextChestUnlockTime != null) {
        unlockTime = nextChestUnlockTime.Value.GetTotalSeconds(currentTime);
      } else {
        unlockTime = _config.ChestUnlockTime;
        GamePrefs.MissionChestUnlockTime = currentTime.AddSeconds(unlockTime);
      }
      if (unlockTime > 0) {
        SetState(state);
        _timeCountdown.Construct(unlockTime);
        _timeCountdown.OnTimeOut = OnUnlocked;
      } else {
        OnUnlocked();
      }
    } else if (state == MissionChestState.Progressing) {
      // With a count of 1 and no stored unlock time, the next unlock is scheduled from now, so the
      // following chest's wait runs while this one collects keys.
      if (GamePrefs.MissionChestCount == 1) {
        if (GamePrefs.MissionChestUnlockTime == null) {
          GamePrefs.MissionChestUnlockTime = Helper.CurrentTime.AddSeconds(_config.ChestUnlockTime);
        }
      }
      int key = GamePrefs.MissionChestKey;
      // If enough keys are already held, the chest goes straight to Ready; otherwise the bar's
      // completion triggers Ready.
      if (key < _requiredKey) {
        SetState(state);
        _progressBar.Construct(_requiredKey, key, false);
        _progressBar.OnComplete = delegate {
          ChangeState(MissionChestState.Ready);
        };
      } else {
        ChangeState(MissionChestState.Ready);
      }
    } else if (state == MissionChestState.Ready) {
      SetState(state);
    }
  }

  /// <summary>
  /// Clearing the stored time lets the Progressing branch schedule the next unlock afresh.
  /// </summary>
  private void OnUnlocked() {
    GamePrefs.MissionChestCount = 1;
    // prepare for next MissionChest
    GamePrefs.MissionChestUnlockTime = null;
    ChangeState(MissionChestState.Progressing);
  }
  #endregion KEY

  private void Construct() {
    _requiredKey = _config.ChestKey;

    int count = GamePrefs.MissionChestCount;
    if (count < 1) {
      ChangeState(MissionChestState.Locked);
    } else {
      ChangeState(MissionChestState.Progressing);
    }
  }

  public void OnClick() {
    if (_state == MissionChestState.Locked) {
      _chestAnimator.SetTrigger(TriggerHelper.LockedClick);
    } else if (_state == MissionChestState.Progressing) {
      _chestAnimator.SetTrigger(TriggerHelper.ProgressingClick);
    } else if (_state == MissionChestState.Ready) {
      // Opening spends _requiredKey keys and carries the excess over: with 12 held and 10
      // required, the next chest starts at 2, clamped to 0..ChestKey.
      GamePrefs.MissionChestId++;
      int count = GamePrefs.MissionChestCount;
      int missionKey = GamePrefs.MissionChestKey;

      // prepare for next MissionChest
      int nextMissionKey = missionKey - _requiredKey;
      _requiredKey = _config.ChestKey; 
      MissionChestState nextChestState = MissionChestState.Locked;
      // The count drops by one. At 0, the next chest becomes Progressing only when the stored
      // unlock time check is non-negative, and a fresh wait is scheduled from now. With no stored
      // time, one is stored and the chest stays Locked.
      count = Mathf.Max(count - 1, 0);
      if (count == 0) {
        DateTime currentTime = Helper.CurrentTime;
        DateTime? nextChestUnlockTime = GamePrefs.MissionChestUnlockTime;
        if (nextChestUnlockTime != null) {
          float secs = currentTime.GetTotalSeconds(nextChestUnlockTime.Value);
          if (secs >= 0) {
            count = count + 1;
            GamePrefs.MissionChestUnlockTime = currentTime.AddSeconds(_config.ChestUnlockTime);
            nextChestState = MissionChestState.Progressing;
          } else {
            nextChestState = MissionChestState.Locked;
          }
        } else {
          GamePrefs.MissionChestUnlockTime = currentTime.AddSeconds(_config.ChestUnlockTime);
          nextChestState = MissionChestState.Locked;
        }
      } else {
        nextChestState = MissionChestState.Progressing;
      }
      GamePrefs.MissionChestCount = count;
      GamePrefs.MissionChestKey = Mathf.Clamp(nextMissionKey, 0, _requiredKey);
      ChangeState(nextChestState);

      // A zero scale hides the chest while the open effect plays, and the callback restores the
      // saved scale.
      Vector3 scale = transform.localScale;
      transform.localScale = Vector3.zero;
      OnOpen(delegate {
        transform.localScale = scale;
      });
    }
  }

  /// <summary>
  /// Keys move the bar's target only while Progressing; in other states they are read when
  /// ChangeState builds the bar.
  /// </summary>
  private void OnMissionChestKeyChanged(int key) {
    if (_state == MissionChestState.Progressing) {
      _progressBar.NextCount = key;
    }
  }

  public static MissionChest Create(Transform parent) {
    GameObject go = PrefabFactory.Instance.MissionChest.CreateUI(parent);
    var chest = go.GetComponent<MissionChest>();
    chest.Construct();
    return chest;
  }

  #region EFFECT_OPEN
  private void OnOpen(Action callback) {
    Manager.LogEventOpenMissionChest();

    // The overlay is spawned first because the effect's Construct takes it.
    SpawnOverlay();
    SpawnEffectOpenChest(callback);
  }

  private void SpawnOverlay() {
    if (_overlay == null) {
      GameObject overLayGo = PrefabFactory.Instance.OverlayUI.CreateUI(GameManager.MainCanvas);
      _overlay = overLayGo.GetComponent<OverlayUI>();
    }
  }

  private void SpawnEffectOpenChest(Action callback) {
    if (_effectOpen == null) {
      GameObject effGo = PrefabFactory.Instance.EffectOpenChest.CreateUI(GameManager.MainCanvas);
      _effectOpen = effGo.GetComponent<EffectOpenChest>();
      _effectOpen.Construct(transform.position, _overlay, callback);
    }
  }
  #endregion EFFECT_OPEN
}
