/// <summary>
/// An object that stops movement on the sides it reports as collidable. A side is named from the
/// object's own point of view: IsCollidableTop means something falling onto it lands there.
/// </summary>
public interface ICollidable
{
    bool IsCollidableLeft();

    bool IsCollidableTop();

    bool IsCollidableRight();

    bool IsCollidableBottom();
}
