using UnityEngine;
using Cydavia.Entity.PC;

/// <summary>
/// Hero config of Clex: the laser skill and the pull-and-throw. Damage of both follows the hero's
/// Damage and is written into the data whenever it is read.
/// </summary>
public class ClexConfig : HeroConfig
{
    [Header("Clex")]
    [SerializeField] private ClexSkillData _skillData;
    [SerializeField] private ClexThrowData _throwData;

    public ClexSkillData SkillData
    {
        get
        {
            _skillData.SetDamage(Damage);
            return _skillData;
        }
    }

    public ClexThrowData ThrowData
    {
        get
        {
            _throwData.SetDamage(Damage);
            return _throwData;
        }
    }

    public override GameObject SkillAttackEffect
    {
        get { return _skillData.AttackEffect; }
    }

    public override int ThrowDamage
    {
        get { return ThrowData.Damage; }
    }
}
