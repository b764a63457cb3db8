using System;
using UnityEngine;

/// <summary>
/// Attack effect prefabs of the base player for a range of player levels, starting at FromLevel.
/// Per-skill arrays are indexed by that skill's level: ground hits by hit, throws by hold throw
/// level - 1, run attacks by run attack level - 2, air damage pairs by air or run attack level - 1,
/// special skill by its level - 1.
/// </summary>
[Serializable]
public class PlayerEffectConfig
{
    [SerializeField, Tooltip("First player level that uses these effects")]
    private int _fromLevel = 1;

    [SerializeField] private GameObject[] _groundAttacks = new GameObject[5];
    [SerializeField] private GameObject _airAttack;
    [SerializeField] private GameObject _doubleJumpAttack;
    [SerializeField] private GameObject[] _throwAttacks = new GameObject[Configs.HoldThrowMaxLevel];
    [SerializeField] private GameObject[] _runAttacks = new GameObject[Mathf.Max(Configs.RunAttackMaxLevel - 1, 1)];
    [SerializeField] private GameObject[] _specialSkillAttacks = new GameObject[Configs.SpecialSkillMaxLevel];

    [Header("Damage")]
    [SerializeField] private DoubleGameObject _groundAttackDamage = new DoubleGameObject();
    [SerializeField] private DoubleGameObject[] _airAttackDamages = CreatePairs(Mathf.Max(3, Configs.RunAttackMaxLevel));
    [SerializeField] private GameObject _specialSkillDamage;
    [SerializeField] private GameObject _fireBulletEffectPrefab;

    public int FromLevel { get { return _fromLevel; } }

    public GameObject[] GroundAttacks { get { return _groundAttacks; } }

    public GameObject AirAttack { get { return _airAttack; } }

    public GameObject DoubleJumpAttack { get { return _doubleJumpAttack; } }

    public GameObject[] ThrowAttacks { get { return _throwAttacks; } }

    public GameObject[] RunAttacks { get { return _runAttacks; } }

    public GameObject[] SpecialSkillAttacks { get { return _specialSkillAttacks; } }

    public DoubleGameObject GroundAttackDamage { get { return _groundAttackDamage; } }

    public DoubleGameObject[] AirAttackDamages { get { return _airAttackDamages; } }

    public GameObject SpecialSkillDamage { get { return _specialSkillDamage; } }

    public GameObject FireBulletEffectPrefab { get { return _fireBulletEffectPrefab; } }

    private static DoubleGameObject[] CreatePairs(int count)
    {
        var pairs = new DoubleGameObject[count];
        for (int i = 0; i < count; i++)
        {
            pairs[i] = new DoubleGameObject();
        }
        return pairs;
    }
}
