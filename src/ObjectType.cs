/// <summary>
/// Kind of a game object; None is zero, the default when unset.
/// </summary>
public enum ObjectType
{
    None,
    Player,
    Enemy,
    Obstacle,
    Door
}
