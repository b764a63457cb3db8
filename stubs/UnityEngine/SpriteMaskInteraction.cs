// Stands in for Unity's UnityEngine.SpriteMaskInteraction: how a renderer reacts to sprite masks.
namespace UnityEngine
{
    public enum SpriteMaskInteraction
    {
        None = 0,
        VisibleInsideMask = 1,
        VisibleOutsideMask = 2
    }
}
