/// <summary>
/// True only for ObjectType.Player; None, Enemy, Obstacle and Door give false.
/// </summary>
public static class ObjectTypeExtensions
{
    public static bool IsPlayer(this ObjectType type)
    {
        return type == ObjectType.Player;
    }
}
