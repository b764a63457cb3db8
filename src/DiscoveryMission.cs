/// <summary>
/// Counts a discovery mission through the OnDiscover hook, adding one when the discovered target
/// equals the stored one.
/// </summary>
public class DiscoveryMission : Mission {
  public override MissionAction Action { get { return MissionAction.Discover; } }
  public override int TargetId { get { return (int)_target; } }

  private DiscoveryTarget _target;

  public void Construct(DiscoveryTarget target, int total, int count, MissionLevel level) {
    _target = target;
    Construct(total, count, level);
  }

  public override void OnDiscover(DiscoveryTarget target) {
    if (_target == target) {
      Count++;
    }
  }

  public override string GetDescription() {
    // Pluralizes by total: 1 gives "time" and 3 gives "times".
    return string.Format("Discover {0} {1} {2}", 
    _target.GetName(), 
    _total, 
    _total > 1 ? "times" : "time");
  }
}
