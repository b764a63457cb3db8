// Stands in for Unity's UnityEngine.SpriteMeshType, a parameter of Sprite.Create.
namespace UnityEngine
{
    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }
}
