// Stands in for Unity's UnityEngine.EventSystems.BaseEventData and PointerEventData: what a UI input event carries.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
        }

        /// <summary>
        /// -1 is the left mouse button; touches use their finger id.
        /// </summary>
        public int pointerId { get; set; }

        /// <summary>
        /// In screen pixels, (0,0) bottom-left.
        /// </summary>
        public Vector2 position { get; set; }

        /// <summary>
        /// Movement since the last event, in screen pixels.
        /// </summary>
        public Vector2 delta { get; set; }
    }
}
