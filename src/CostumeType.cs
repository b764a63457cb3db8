/// <summary>
/// A costume (hat, shirt and their combo) by index: the value is the combo index, the hat and
/// shirt index and the shop button index, 0..Configs.NumCostume-1. Default (0) is the costume
/// every player owns.
/// </summary>
public enum CostumeType
{
    Default,
    Costume1,
    Costume2,
    Costume3,
    Costume4,
    Costume5
}
