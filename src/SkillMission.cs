/// <summary>
/// Counts uses of one skill, reported through MissionManager.OnPlayerAttack.
/// </summary>
public class SkillMission : Mission
{
    /// <summary>
    /// Missions of this kind are filed under MissionAction.Skill, and OnPlayerAttack tells them
    /// apart by target.
    /// </summary>
    public override MissionAction Action { get { return MissionAction.Skill; } }
    /// <summary>
    /// The target's enum value; SkillTargetExtensions.ToSkillTarget turns such an int back into the
    /// target.
    /// </summary>
    public override int TargetId { get { return (int)_target; } }

    private SkillTarget _target;

    /// <summary>
    /// Stores the target first, then hands total, count and level on to the base Construct
    /// unchanged.
    /// </summary>
    public void Construct(SkillTarget target, int total, int count, MissionLevel level)
    {
        _target = target;
        Construct(total, count, level);
    }

    public override void OnPlayerAttack(SkillTarget target)
    {
        // Only attacks reported with this mission's target count, one per call; every other target
        // is ignored.
        if (_target == target)
        {
            Count++;
        }
    }

    public override string GetDescription()
    {
        // Plural unless the total is 1 or less, so a total of 3 for Shoot reads "Shoot 3 times".
        string times = _total > 1 ? "times" : "time";
        switch (_target)
        {
            case SkillTarget.AirAttackDoubleHit:
                return string.Format("Hit two enemies with one air attack {0} {1}", _total, times);
            case SkillTarget.DoubleJumpAttack:
                return string.Format("Attack after a double jump {0} {1}", _total, times);
            case SkillTarget.HoldThrow:
                return string.Format("Hold and throw {0} {1}", _total, times);
            case SkillTarget.SpecialSkill:
                return string.Format("Use the special skill {0} {1}", _total, times);
            case SkillTarget.Shoot:
                return string.Format("Shoot {0} {1}", _total, times);
        }
        // Any target without a sentence of its own falls back to its enum name.
        return _target.ToString();
    }
}
