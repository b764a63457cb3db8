// Stands in for Unity's UnityEngine.UI.GraphicRaycaster: finds UI graphics under a pointer; nothing is drawn, so it finds none.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
