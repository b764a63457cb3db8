// Stands in for Unity's UnityEngine.Touch and TouchPhase: one finger on the screen, as a test describes it.
namespace UnityEngine
{
    public struct Touch
    {
        public int fingerId { get; set; }

        public TouchPhase phase { get; set; }

        /// <summary>
        /// In screen pixels, (0,0) bottom-left.
        /// </summary>
        public Vector2 position { get; set; }

        public Vector2 deltaPosition { get; set; }
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }
}
