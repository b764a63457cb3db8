// Stands in for Unity's UnityEngine.EventSystems.RaycastResult: a UI object found under a pointer.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
