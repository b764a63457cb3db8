/// <summary>
/// Damage, Shield and Mana are 0..2 and index the booster icons, buy data and toggle buttons; index 2
/// is the mana (rage) booster that StageMenu and ShopMisc show only once the special skill is
/// unlocked. None is last and is not counted as a booster (BoosterHelper.NumBooster).
/// </summary>
public enum Booster
{
    Damage,
    Shield,
    Mana,
    None
}
