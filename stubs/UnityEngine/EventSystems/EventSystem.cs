// Stands in for Unity's UnityEngine.EventSystems.EventSystem: the UI input hub; with nothing drawn, no pointer is ever over UI.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private int _pixelDragThreshold = 10;

        /// <summary>
        /// The event system last enabled, or null when it is disabled or destroyed.
        /// </summary>
        public static EventSystem current { get; set; }

        /// <summary>
        /// Pixels a pointer must move before a drag starts.
        /// </summary>
        public int pixelDragThreshold
        {
            get => _pixelDragThreshold;
            set => _pixelDragThreshold = value;
        }

        /// <summary>
        /// Nothing is drawn, so no pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }

        /// <summary>
        /// Clears the list; nothing is drawn, so nothing is under the pointer.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
        }

        protected override void OnDisable()
        {
            if (ReferenceEquals(current, this))
            {
                current = null;
            }

            base.OnDisable();
        }
    }
}
