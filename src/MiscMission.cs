/// <summary>
/// Counts one-off actions: rating, liking, daily rewards, skill upgrades, booster use and
/// checkpoints. Each of the six hooks adds one only when its action matches the stored target. On
/// completion, the rate and like targets also set persistent flags in GamePrefs.
/// </summary>
public class MiscMission : Mission {
  public override MissionAction Action { get { return MissionAction.Misc; } }
  public override int TargetId { get { return (int)_target; } }

  private MiscTarget _target;

  public void Construct(MiscTarget target, int total, int count, MissionLevel level) {
    _target = target;
    Construct(total, count, level);
  }

  public override void OnRateGame() {
    if (_target == MiscTarget.RateGame) {
      Count++;
    }
  }

  public override void OnLikeFacebook() {
    if (_target == MiscTarget.LikeFacebook) {
      Count++;
    }
  }

  public override void OnGetDailyReward() {
    if (_target == MiscTarget.GetDailyReward) {
      Count++;
    }
  }

  public override void OnUpgradeSkill() {
    if (_target == MiscTarget.UpgradeSkill) {
      Count++;
    }
  }

  public override void OnUseBooster() {
    if (_target == MiscTarget.UseBooster) {
      Count++;
    }
  }

  public override void OnHitCheckpoint() {
    if (_target == MiscTarget.HitCheckpoint) {
      Count++;
    }
  }

  /// <summary>
  /// base.OnCompleted runs first, then the flag records the rate or like as done.
  /// </summary>
  protected override void OnCompleted() {
    base.OnCompleted();
    if (_target == MiscTarget.RateGame) {
      GamePrefs.RatedGame = true;
    } else if (_target == MiscTarget.LikeFacebook) {
      GamePrefs.LikedFacebook = true;
    }
  }

  public override string GetDescription() {
    if (_target == MiscTarget.RateGame) {
      return "Rate us";
    } else if (_target == MiscTarget.LikeFacebook) {
      return "Like us";
    } else if (_target == MiscTarget.GetDailyReward) {
      return "Get daily reward";
    } else if (_target == MiscTarget.UpgradeSkill) {
      return "Upgrade skill";
    } else if (_target == MiscTarget.UseBooster) {
      return "Use booster";
    } else if (_target == MiscTarget.HitCheckpoint) {
      return "Save game at checkpoint";
    }
    // Targets without a text fall back to the enum name.
    return _target.ToString();
  }
}
