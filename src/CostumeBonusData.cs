/*
 * Holds a costume's flat stat bonuses, each kept in a BonusData pair made of a flat amount and a
 * percent. CostumeBonusData parses six numeric strings into those pairs, and
 * BonusData.GetBonusValue applies a pair to a base value.
 */
using System;
using UnityEngine;

[Serializable]
public class CostumeBonusData
{
    [SerializeField] private BonusData _damage;
    [SerializeField] private BonusData _critical;
    [SerializeField] private BonusData _gunDamage;
    [SerializeField] private BonusData _ammo;
    [SerializeField] private BonusData _hp;
    [SerializeField] private BonusData _mana;

    /// <summary>
    /// Int32.Parse throws on null or non-numeric text, so every argument must be an integer string.
    /// Only the flat part of each bonus is set; each percent stays 0.
    /// </summary>
    public CostumeBonusData(string damage, string critical, string gunDamage, string ammo, string hp, string mana)
    {
        _damage = new BonusData();
        _critical = new BonusData();
        _gunDamage = new BonusData();
        _ammo = new BonusData();
        _hp = new BonusData();
        _mana = new BonusData();

        _damage.SetBonus(Int32.Parse(damage));
        _critical.SetBonus(Int32.Parse(critical));
        _gunDamage.SetBonus(Int32.Parse(gunDamage));
        _ammo.SetBonus(Int32.Parse(ammo));
        _hp.SetBonus(Int32.Parse(hp));
        _mana.SetBonus(Int32.Parse(mana));
    }

    public BonusData Damage
    {
        get { return _damage; }
    }

    public BonusData Critical
    {
        get { return _critical; }
    }

    public BonusData GunDamage
    {
        get { return _gunDamage; }
    }

    public BonusData Ammo
    {
        get { return _ammo; }
    }

    public BonusData HP
    {
        get { return _hp; }
    }

    public BonusData Mana
    {
        get { return _mana; }
    }
}

[Serializable]
public class BonusData
{
    [SerializeField] private int _bonus;
    [SerializeField] private int _bonusPercent;

    public BonusData(int bonus = 0, int factor = 0)
    {
        _bonus = bonus;
        _bonusPercent = factor;
    }

    public int Bonus
    {
        get { return _bonus; }
    }

    public int BonusPercent
    {
        get { return _bonusPercent; }
    }

    public bool IsHaveBonus
    {
        // Only positive amounts count, so negative or zero bonuses report no bonus.
        get { return (_bonus > 0 || _bonusPercent > 0); }
    }

    public void SetBonus(int bonus = 0, int bonusFactor = 0)
    {
        _bonus = bonus;
        _bonusPercent = bonusFactor;
    }

    public int GetBonusValue(int value)
    {
        // The flat bonus is added to a floored percentage of the input. For example, bonus 5,
        // percent 20 and value 47 give 5 + FloorToInt(9.4) = 14.
        return _bonus + Mathf.FloorToInt(_bonusPercent * 0.01f * value);
    }
}
