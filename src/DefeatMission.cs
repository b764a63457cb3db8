/// <summary>
/// Counts a defeat mission. The target is mapped once to an enemy type in Construct, and each
/// enemy-died event whose enemy has that type adds one to Count. The description shows the total
/// and the target name for that total.
/// </summary>
public class DefeatMission : Mission {
  public override MissionAction Action { get { return MissionAction.Defeat; } }
  public override int TargetId { get { return (int)_target; } }

  private DefeatTarget _target;
  private EnemyType _enemyType;

  public void Construct(DefeatTarget target, int total, int count, MissionLevel level) {
    _target = target;
    _enemyType = target.ToEnemyType();
    Construct(total, count, level);
  }

  protected override void AddEventListener() {
    Messenger.AddListener<Enemy>(EventID.EnemyDied, OnEnemyDied, true);
  }

  protected override void RemoveEventListener() {
    Messenger.RemoveListener<Enemy>(EventID.EnemyDied, OnEnemyDied, true);
  }

  public override string GetDescription() {
    return string.Format("Defeat {0} {1}", _total, _target.GetName(_total));
  }

  private void OnEnemyDied(Enemy enemy) {
    if (enemy.EnemyType == _enemyType) {
      Count++;
    }
  }
}
