using System;

/// <summary>
/// One bit per SkillType value, bit (int)type; saved as ints in GamePrefs.SkillNotificationFlags
/// and SkillUnlockNewFlags.
/// </summary>
[Flags]
public enum SkillTypeFlag
{
    None = 0,
    GroundAttack = 1 << (int)SkillType.GroundAttack,
    AirAttack = 1 << (int)SkillType.AirAttack,
    DoubleJump = 1 << (int)SkillType.DoubleJump,
    HoldThrow = 1 << (int)SkillType.HoldThrow,
    SpecialSkill = 1 << (int)SkillType.SpecialSkill,
    Shooting = 1 << (int)SkillType.Shooting,
    RunAttack = 1 << (int)SkillType.RunAttack,
    HoldAction = 1 << (int)SkillType.HoldAction
}
