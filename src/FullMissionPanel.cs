/*
 * Shows one mission in full, with its icon, description, animated progress and rewards. The player
 * can replace it by paying coins or watching a rewarded video, or finish it at once by paying
 * gems. Construct reads the costs from MissionConfig and from the reward for the mission's level.
 * The coin and video flows end in ReplaceDelegate, and the gem flow ends in ForceComplete. While
 * the panel is shown, Update drives the progress bar and hides the panel when a press lands
 * outside it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FullMissionPanel : MissionPanelBehaviour {
  [SerializeField] private Image _icon;
  [SerializeField] private Text _desc;
  [SerializeField] private ProgressBar _progressBar;

  [SerializeField] private Text _rewardCoin;
  [SerializeField] private Transform _spawnCoin;

  [SerializeField] private Text _rewardKey;
  [SerializeField] private Transform _spawnKey;

  [SerializeField] private Text _replaceCoin;
  [SerializeField] private Button _replaceByCoin;
  [SerializeField] private Button _replaceByVideo;

  [SerializeField] private Text _finishGem;

  public Vector3 SpawnCoinPosition { get { return _spawnCoin.position; } }
  public Vector3 SpawnKeyPosition { get { return _spawnKey.position; } }

  /// <summary>
  /// The owner supplies this to perform the replacement; its result decides whether coins are
  /// charged.
  /// </summary>
  public Func<bool> ReplaceDelegate { get; set; }

  private int _coinToReplace;
  private int _gemToFinish;

  public override void Construct(Mission mission) {
    base.Construct(mission);

    MissionSpriteFactory spriteFactory = MissionSpriteFactory.Instance;
    MissionConfig config = MissionConfig.Instance;
    MissionRewardData reward = config.GetReward(mission.Level);
    _coinToReplace = config.ReplaceCoin;
    _gemToFinish = reward.GemToFinish;

    _icon.sprite = spriteFactory.GetIcon(mission.Action, mission.TargetId);
    _desc.text = mission.GetDescription();
    _progressBar.Construct(mission.Total, mission.Count, true);
    _rewardCoin.text = reward.Coin.ToString();
    _rewardKey.text = reward.Key.ToString();
    _replaceCoin.text = _coinToReplace.ToString();
    _finishGem.text = _gemToFinish.ToString();
  }

  protected override void SetInteractable(bool interactable) {
    _replaceByCoin.interactable = interactable;
    _replaceByVideo.interactable = interactable;
  }

  /// <summary>
  /// Events for other missions are ignored, and the bar gets the new count as its next target.
  /// </summary>
  protected override void OnMissionProgressChanged(Mission mission) {
    if (mission == _mission) {
      _progressBar.NextCount = _mission.Count;
    }
  }

  public void ReplaceByCoin() {
    Manager.CancelTouches();
    // When short of coins, the popup asks for the shortfall: a cost of 100 with 60 owned asks for
    // 40. Its callback checks the balance again, because the player may close it without buying.
    if (_coinToReplace > GamePrefs.Coin) {
      MessagePopup.CreateBuyMissingCoin(
        _coinToReplace - GamePrefs.Coin,
        StageSelection.Instance.PopupParent,
        () => {
          if (GamePrefs.Coin >= _coinToReplace) {
            ReplaceByCoinCallback();
          } else {
            Manager.LogEventReplaceMissionByCoin(false);
          }
        });
    } else {
      Manager.ShowConfirm(Configs.ConfirmReplaceMission, delegate (bool yes) {
        if (yes) {
          ReplaceByCoinCallback();
        }
      });
    }
  }

  private void ReplaceByCoinCallback() {
    // Coins are taken only after the replacement reports success, so a false result or a null
    // ReplaceDelegate costs nothing.
    if (Replace()) {
      Manager.LogEventReplaceMissionByCoin(true);
      Manager.AddCoinDirect(-_coinToReplace);
    }
  }

  public void ReplaceByVideo() {
    Manager.CancelTouches();
    if (Helper.IsOnline()) {
      Manager.ShowConfirm(Configs.ConfirmReplaceMission, delegate (bool yes) {
        if (yes) {
          // Only a rewarded result replaces the mission; a NotReady result also tells the player
          // that ads are unavailable.
          AdsManager.ShowRewardedVideo(delegate (VideoAdsResult result) {
            if (result.IsRewarded()) {
              Manager.LogEventReplaceMissionByVideo(true);
              Replace();
            } else {
              Manager.LogEventReplaceMissionByVideo(false);
              if (result == VideoAdsResult.NotReady) {
                Manager.ShowMessage(Configs.TextAdsNotReady, null);
              }
            }
          });
        }
      });
    } else {
      Manager.ShowMessage(Configs.TextInternetError, null);
    }
  }

  public void FinishMission() {
    Manager.CancelTouches();
    // This follows the same pattern as the coin path: open the gem shop when short, then check the
    // balance again in its callback before finishing.
    if (_gemToFinish > GamePrefs.Gem) {
      Manager.ShowIAPPopup(StageSelection.Instance.PopupParent, BuyType.Gem, delegate {
        if (GamePrefs.Gem >= _gemToFinish) {
          FinishMissionCallback();
        } else {
          Manager.LogEventForceFinishMission(false);
        }
      });
    } else {
      Manager.ShowConfirm(Configs.ConfirmFinishMission, delegate (bool yes) {
        if (yes) {
          FinishMissionCallback();
        }
      });
    }
  }

  /// <summary>
  /// Gems are charged here without any check, so callers must compare against GamePrefs.Gem first.
  /// </summary>
  private void FinishMissionCallback() {
    Manager.LogEventForceFinishMission(true);
    Manager.AddGemDirect(-_gemToFinish);
    ForceComplete();
  }

  private bool Replace() {
    if (ReplaceDelegate != null) {
      return ReplaceDelegate();
    }
    return false;
  }

  /// <summary>
  /// Completes the mission, fills the bar, then notifies an enclosing MissionPanel, if there is
  /// one, with a null argument.
  /// </summary>
  private void ForceComplete() {
    _mission.ForceComplete();
    _progressBar.ForceComplete();
    MissionPanel missionPanel = GetComponentInParent<MissionPanel>();
    if (missionPanel != null) {
      missionPanel.OnComplete(null);
    }
  }

  #region UNITY
  private void Update() {
    // Nothing runs while the panel is hidden or in transition; the bar keeps updating even when
    // touches are disabled.
    if (!_isShowing || _isTransitioning) {
      return;
    }
    _progressBar.OnUpdate();
    
    if (!_isTouchEnabled) {
      return;
    }

    // Only the first touch that began this frame is handled, and mouse clicks are checked only
    // when there are no touches.
    int count = Input.touchCount;
    if (count > 0) {
      for (int i = 0; i < count; i++) {
        Touch t = Input.GetTouch(i);
        if (t.phase == TouchPhase.Began) {
          OnTouchPressed(t.position, t.fingerId);
          break;
        }
      }
    } else if (Input.GetMouseButtonDown(0)) {
      OnTouchPressed(Input.mousePosition);
    }
  }

  /// <summary>
  /// The default -1 is the EventSystem's id for the left mouse button and is used for the mouse
  /// path.
  /// </summary>
  private void OnTouchPressed(Vector3 position, int pointerId = -1) {
    // The panel hides unless the topmost UI hit is a TouchPanel, lies under a popup, or belongs to
    // this panel; a press over no UI at all also hides it.
    if (EventSystem.current.IsPointerOverGameObject(pointerId)) {
      List<RaycastResult> results = new List<RaycastResult>();
      PointerEventData ped = new PointerEventData(EventSystem.current);
      ped.position = position;
      EventSystem.current.RaycastAll(ped, results);

      if (results.Count > 0) {
        GameObject go = results[0].gameObject;
        if (go.HasComponent<TouchPanel>()) {
          return;
        }

        if (go.GetComponentInParent<PopupBehaviour>() != null) {
          return;
        }

        if (gameObject.Contains(go)) {
          return;
        }
      }
    }

    Hide(null);
  }
  #endregion UNITY
}
