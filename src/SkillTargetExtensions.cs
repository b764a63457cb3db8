/// <summary>
/// Extensions on the global SkillTarget of the mission data (not Missions.SkillTarget). Mission
/// target ids are stored as ints and are the enum values.
/// </summary>
public static class SkillTargetExtensions
{
    public static SkillTarget ToSkillTarget(this int targetId)
    {
        return (SkillTarget)targetId;
    }

    /// <summary>
    /// The skill a mission target exercises; None gives SkillType.None.
    /// </summary>
    public static SkillType ToSkillType(this SkillTarget target)
    {
        switch (target)
        {
            case SkillTarget.AirAttackDoubleHit:
                return SkillType.AirAttack;
            case SkillTarget.DoubleJumpAttack:
                return SkillType.DoubleJump;
            case SkillTarget.HoldThrow:
                return SkillType.HoldThrow;
            case SkillTarget.SpecialSkill:
                return SkillType.SpecialSkill;
            case SkillTarget.Shoot:
                return SkillType.Shooting;
            default:
                return SkillType.None;
        }
    }
}
