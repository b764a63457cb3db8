// Stands in for Unity's UnityEngine.UI.LayoutGroup, HorizontalOrVerticalLayoutGroup and HorizontalLayoutGroup: hold the layout settings (children are placed by whoever builds the UI).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Gap between neighbouring children.
        /// </summary>
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
