/*
 * A compact mission badge showing the icon, the clamped progress text and the key reward; any
 * press on it calls Minimize.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MiniMissionPanel : MissionPanelBehaviour, IPointerDownHandler {
  [SerializeField] private Image _icon;
  [SerializeField] private Text _progress;
  [SerializeField] private Text _rewardKey;

  public override void Construct(Mission mission) {
    base.Construct(mission);

    MissionSpriteFactory spriteFactory = MissionSpriteFactory.Instance;
    MissionConfig config = MissionConfig.Instance;
    MissionRewardData reward = config.GetReward(mission.Level);
    _icon.sprite = spriteFactory.GetMiniIcon(mission.Action, mission.TargetId);
    _rewardKey.text = reward.Key.ToString();

    UpdateProgress();
  }

  /// <summary>
  /// Progress events from other missions are ignored.
  /// </summary>
  protected override void OnMissionProgressChanged(Mission mission) {
    if (mission == _mission) {
      UpdateProgress();
    }
  }

  /// <summary>
  /// The count is clamped to 0..Total for display, so a Count of 12 out of 10 reads "10/10".
  /// </summary>
  private void UpdateProgress() {
    int total = _mission.Total;
    int count = Mathf.Clamp(_mission.Count, 0, total);
    _progress.text = string.Format("{0}/{1}", count, total);
  }

  void IPointerDownHandler.OnPointerDown(PointerEventData data) {
    Minimize();
  }
}
