// Stand-in for UnityEngine.RectTransform: a Transform placed by anchors, pivot and size inside its parent's rectangle.

namespace UnityEngine
{
    /// <summary>
    /// The rectangle's size is the parent's size times (anchorMax - anchorMin) plus sizeDelta; its
    /// pivot sits at anchoredPosition from the anchor reference point (the anchors lerped by the
    /// pivot inside the parent rectangle). Under a parent that is not a RectTransform the parent
    /// rectangle is empty, so localPosition equals anchoredPosition.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal,
            Vertical
        }

        internal Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 _pivot = new Vector2(0.5f, 0.5f);
        internal Vector2 _anchoredPosition;
        internal Vector2 _sizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get => _anchorMin;
            set => _anchorMin = value;
        }

        public Vector2 anchorMax
        {
            get => _anchorMax;
            set => _anchorMax = value;
        }

        public Vector2 pivot
        {
            get => _pivot;
            set => _pivot = value;
        }

        public Vector2 anchoredPosition
        {
            get => _anchoredPosition;
            set => _anchoredPosition = value;
        }

        public Vector3 anchoredPosition3D
        {
            get => new Vector3(_anchoredPosition.x, _anchoredPosition.y, _localPosition.z);
            set
            {
                _anchoredPosition = new Vector2(value.x, value.y);
                _localPosition.z = value.z;
            }
        }

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set => _sizeDelta = value;
        }

        /// <summary>The rectangle in this transform's own space (the pivot is at the origin).</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = Size;
                return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
            }
        }

        /// <summary>Lower-left corner relative to the lower-left anchor.</summary>
        public Vector2 offsetMin
        {
            get => _anchoredPosition - Vector2.Scale(_sizeDelta, _pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                _sizeDelta -= offset;
                _anchoredPosition += Vector2.Scale(offset, Vector2.one - _pivot);
            }
        }

        /// <summary>Upper-right corner relative to the upper-right anchor.</summary>
        public Vector2 offsetMax
        {
            get => _anchoredPosition + Vector2.Scale(_sizeDelta, Vector2.one - _pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                _sizeDelta += offset;
                _anchoredPosition += Vector2.Scale(offset, _pivot);
            }
        }

        /// <summary>Sets sizeDelta so that the rectangle has that size along the axis.</summary>
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 parentSize = ParentRect.size;
            if (axis == Axis.Horizontal)
            {
                _sizeDelta.x = size - parentSize.x * (_anchorMax.x - _anchorMin.x);
            }
            else
            {
                _sizeDelta.y = size - parentSize.y * (_anchorMax.y - _anchorMin.y);
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 reference = AnchorReference;
            return new Vector3(reference.x + _anchoredPosition.x, reference.y + _anchoredPosition.y, _localPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Vector2 reference = AnchorReference;
            _anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
            _localPosition.z = value.z;
        }

        private Vector2 Size
        {
            get
            {
                Vector2 parentSize = ParentRect.size;
                return new Vector2(parentSize.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x,
                    parentSize.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
            }
        }

        private Rect ParentRect => _parent is RectTransform parentRect ? parentRect.rect : Rect.zero;

        private Vector2 AnchorReference
        {
            get
            {
                Rect parentRect = ParentRect;
                return new Vector2(
                    parentRect.x + parentRect.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
                    parentRect.y + parentRect.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
            }
        }
    }
}
