// Stands in for Unity's UnityEngine.Rigidbody2D: the game moves its bodies itself, so the body only marks an object as physical.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
    }
}
