/// <summary>
/// Which attack state a soldier config creates: the plain Attack, WalkAttack, PrepareAttack or
/// RollAttack.
/// </summary>
public enum EnemyAttackType
{
    Normal,
    Walk,
    Prepare,
    Roll
}
