// Stands in for Unity's UnityEngine.UI.ScrollRect: scrolls its content RectTransform within the view, by drags or by normalized position.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// The content is taken as laid out from the view's top-left corner: anchoredPosition (0, 0) shows
    /// its top-left, which is normalized position (0, 1). Scrolling down moves the content up
    /// (anchoredPosition.y grows), scrolling right moves it left. Drags move the content by the
    /// pointer's movement in pixels, kept within the content; there is no inertia.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private ScrollRectEvent _onValueChanged = new ScrollRectEvent();
        private Vector2 _pointerStart;
        private Vector2 _contentStart;
        private bool _dragging;

        public RectTransform content { get; set; }

        /// <summary>
        /// The visible area; without one, the ScrollRect's own RectTransform.
        /// </summary>
        public RectTransform viewport { get; set; }

        public bool horizontal { get; set; } = true;

        public bool vertical { get; set; } = true;

        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get => _onValueChanged;
            set => _onValueChanged = value;
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }

        /// <summary>
        /// 0 shows the content's left edge, 1 its right edge.
        /// </summary>
        public float horizontalNormalizedPosition
        {
            get => GetNormalized(0);
            set => SetNormalized(value, 0);
        }

        /// <summary>
        /// 1 shows the content's top edge, 0 its bottom edge.
        /// </summary>
        public float verticalNormalizedPosition
        {
            get => GetNormalized(1);
            set => SetNormalized(value, 1);
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!IsActive() || content == null)
            {
                return;
            }

            _dragging = true;
            _pointerStart = eventData.position;
            _contentStart = content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!_dragging || !IsActive() || content == null)
            {
                return;
            }

            Vector2 moved = eventData.position - _pointerStart;
            Vector2 target = _contentStart;
            if (horizontal)
            {
                target.x = Mathf.Clamp(_contentStart.x + moved.x, -Hidden(0), 0f);
            }

            if (vertical)
            {
                target.y = Mathf.Clamp(_contentStart.y + moved.y, 0f, Hidden(1));
            }

            MoveContent(target);
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            _dragging = false;
        }

        private RectTransform View => viewport != null ? viewport : transform as RectTransform;

        /// <summary>
        /// How far the content reaches past the view along an axis (0 when it fits).
        /// </summary>
        private float Hidden(int axis)
        {
            RectTransform view = View;
            if (content == null || view == null)
            {
                return 0f;
            }

            float contentSize = axis == 0 ? content.rect.width : content.rect.height;
            float viewSize = axis == 0 ? view.rect.width : view.rect.height;
            return Mathf.Max(0f, contentSize - viewSize);
        }

        private float GetNormalized(int axis)
        {
            float hidden = Hidden(axis);
            if (content == null || hidden <= 0f)
            {
                return 0f;
            }

            Vector2 position = content.anchoredPosition;
            return axis == 0 ? -position.x / hidden : 1f - position.y / hidden;
        }

        private void SetNormalized(float value, int axis)
        {
            if (content == null)
            {
                return;
            }

            float hidden = Hidden(axis);
            Vector2 position = content.anchoredPosition;
            if (axis == 0)
            {
                position.x = -value * hidden;
            }
            else
            {
                position.y = (1f - value) * hidden;
            }

            MoveContent(position);
        }

        private void MoveContent(Vector2 position)
        {
            if (content.anchoredPosition == position)
            {
                return;
            }

            content.anchoredPosition = position;
            onValueChanged.Invoke(normalizedPosition);
        }
    }
}
