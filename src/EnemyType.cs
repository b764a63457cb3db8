/// <summary>
/// Values index PrefabFactory.GetEnemy's prefab slots, which are filled by these numbers. None is
/// the last value: that table has one slot fewer than the enum has values.
/// </summary>
public enum EnemyType
{
    Wolf = 0,
    Monkey = 1,
    Snail = 2,
    Worm = 3,
    Egg = 4,
    Rhino = 5,
    Bird = 6,
    Gorilla = 7,
    Cat = 8,
    Puss = 9,
    Chicken = 10,
    RhinoKnight = 11,
    Fox = 12,
    RedBull = 13,
    None = 14
}
