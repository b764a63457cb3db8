// Stand-in for UnityEngine.Transform: position, rotation and scale in a parent/child hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        internal Vector3 _localPosition;
        internal Quaternion _localRotation = Quaternion.identity;
        internal Vector3 _localScale = Vector3.one;

        protected internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => GetLocalPosition();
            set => SetLocalPosition(value);
        }

        internal virtual Vector3 GetLocalPosition() => _localPosition;

        internal virtual void SetLocalPosition(Vector3 value) => _localPosition = value;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => _localRotation.eulerAngles;
            set => _localRotation = Quaternion.Euler(value);
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        /// <summary>The product of the scales up the hierarchy (rotations are not taken into account).</summary>
        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 right => rotation * Vector3.right;

        public Vector3 up => rotation * Vector3.up;

        public Vector3 forward => rotation * Vector3.forward;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t._parent != null)
                {
                    t = t._parent;
                }
                return t;
            }
        }

        public int childCount => _children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count)
            {
                // Out-of-range indices throw IndexOutOfRangeException in this stub, where Unity
                // throws a UnityException with this same message, so code that catches one type
                // will not catch the other.
                throw new IndexOutOfRangeException("Transform child out of bounds");
            }
            return _children[index];
        }

        /// <summary>A direct child by name, or a descendant by a path such as "a/b".</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current._children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < _children.Count; i++)
            {
                yield return _children[i];
            }
        }

        public int GetSiblingIndex()
        {
            if (_parent != null)
            {
                return _parent._children.IndexOf(this);
            }
            int index = 0;
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                if (go._transform == this)
                {
                    return index;
                }
                if (go._transform._parent == null)
                {
                    index++;
                }
            }
            return 0;
        }

        /// <summary>Moves this transform to that place among its siblings (clamped); roots keep their order.</summary>
        public void SetSiblingIndex(int index)
        {
            // A root transform is left where it is, unlike Unity, which moves a root to the given
            // place among the scene's root objects.
            if (_parent == null)
            {
                return;
            }
            List<Transform> siblings = _parent._children;
            siblings.Remove(this);
            siblings.Insert(Math.Max(0, Math.Min(index, siblings.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>
        /// With worldPositionStays the world position, rotation and scale are kept; otherwise the local
        /// values are. Activation follows the new parent.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (Object.IsNull(p))
            {
                p = null;
            }
            if (p == _parent)
            {
                return;
            }
            for (Transform t = p; t != null; t = t._parent)
            {
                if (t == this)
                {
                    Debug.LogError("Cannot make a transform a child of itself or of its own children.");
                    return;
                }
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = _gameObject.activeInHierarchy;

            _parent?._children.Remove(this);
            _parent = p;
            p?._children.Add(this);

            if (worldPositionStays)
            {
                rotation = worldRotation;
                position = worldPosition;
                // The kept scale is the world scale divided axis by axis by the parent's
                // lossyScale, which ignores the parent's rotation; Unity works through the full
                // rotation and scale of the hierarchy, so under a rotated, unevenly scaled parent
                // its local scale can differ from this one.
                Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y),
                    Divide(worldScale.z, parentScale.z));
            }

            bool isActive = _gameObject.activeInHierarchy;
            if (wasActive != isActive)
            {
                if (isActive)
                {
                    Lifecycle.Activate(_gameObject);
                }
                else
                {
                    Lifecycle.Deactivate(_gameObject);
                }
            }
        }

        /// <summary>Unparents every child, keeping their world placement.</summary>
        public void DetachChildren()
        {
            foreach (Transform child in _children.ToArray())
            {
                child.SetParent(null, true);
            }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 local = localPosition + _localRotation * Vector3.Scale(_localScale, point);
            return _parent == null ? local : _parent.TransformPoint(local);
        }

        public Vector3 TransformPoint(float x, float y, float z) => TransformPoint(new Vector3(x, y, z));

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = _parent == null ? point : _parent.InverseTransformPoint(point);
            Vector3 unrotated = Quaternion.Inverse(_localRotation) * (inParent - localPosition);
            return new Vector3(Divide(unrotated.x, _localScale.x), Divide(unrotated.y, _localScale.y),
                Divide(unrotated.z, _localScale.z));
        }

        /// <summary>Moves by the translation given in this transform's own axes.</summary>
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        /// <summary>Rotates by the Euler angles about this transform's own axes.</summary>
        public void Rotate(Vector3 eulers) => _localRotation = _localRotation * Quaternion.Euler(eulers);

        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle));

        private static float Divide(float value, float by) => by == 0f ? 0f : value / by;
    }
}
