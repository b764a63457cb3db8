/// <summary>
/// Values 0..Configs.TotalSkill-1 index the shop skill buttons and the hero skill icons. HoldAction
/// must stay the last skill: the shop hides index TotalSkill-1 except for Dlex. None lies outside
/// that range.
/// </summary>
public enum SkillType
{
    GroundAttack,
    AirAttack,
    DoubleJump,
    HoldThrow,
    SpecialSkill,
    Shooting,
    RunAttack,
    HoldAction,
    None
}
