// Stands in for Unity's UnityEngine.EventSystems.BaseRaycaster: the base of the components that find UI objects under a pointer.
namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
