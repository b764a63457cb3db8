/// <summary>
/// Unknown is 0, the default; GroundAttack1..5 take values 1..5.
/// </summary>
public enum PlayerBulletType
{
    Unknown,
    GroundAttack1,
    GroundAttack2,
    GroundAttack3,
    GroundAttack4,
    GroundAttack5,
    AirAttack,
    AirAttack2,
    DoubleJump,
    HoldAndThrow,
    SpecialSkill
}
