using UnityEngine;
using Cydavia.Entity.PC;

/// <summary>
/// Hero config of Dlex: the stone skill, whose damage follows the hero's Damage and is written
/// into the data whenever it is read.
/// </summary>
public class DlexConfig : HeroConfig
{
    [Header("Dlex")]
    [SerializeField] private DlexSkillData _skillData;

    public DlexSkillData SkillData
    {
        get
        {
            _skillData.SetDamage(Damage);
            return _skillData;
        }
    }

    public override GameObject SkillAttackEffect
    {
        get { return _skillData.AttackEffect; }
    }
}
