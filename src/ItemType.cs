/// <summary>
/// Item kinds; None is 0, the default for an unset field.
/// </summary>
public enum ItemType
{
    None,
    Coin,
    Gem,
    Hp,
    Mana,
    Gun
}
