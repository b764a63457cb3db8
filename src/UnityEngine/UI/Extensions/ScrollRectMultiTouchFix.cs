/*
 * ScrollRect that scrolls only with the pointer that began the drag, ignoring other touches. It
 * forwards the begin, drag and end events to optional callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    [AddComponentMenu("UI/Extensions/ScrollRectMultiTouchFix")]
    public class ScrollRectMultiTouchFix : ScrollRect, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// -100 marks that no drag is in progress.
        /// </summary>
        private int pid = -100; // Ignore multiple touch events

        public event Callback<PointerEventData> OnBeginDragCallback;
        public event Callback<PointerEventData> OnEndDragCallback;
        public event Callback<PointerEventData> OnDragCallback;

        #region CUSTOM
        public override void OnBeginDrag(PointerEventData eventData)
        {
            pid = eventData.pointerId;
            base.OnBeginDrag(eventData);

            OnBeginDragCallback.SafeInvoke(eventData);
        }

        public override void OnDrag(PointerEventData eventData)
        {
            // Drag events from any other finger are dropped, both for scrolling and for the
            // callback.
            if (pid == eventData.pointerId)
            {
                base.OnDrag(eventData);

                OnDragCallback.SafeInvoke(eventData);
            }
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            // End-drag is not filtered by pointer, so an end from any pointer resets the tracked
            // pointer.
            pid = -100;
            base.OnEndDrag(eventData);

            OnEndDragCallback.SafeInvoke(eventData);
        }
        #endregion
    }
}
