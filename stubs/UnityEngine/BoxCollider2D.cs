// Stands in for Unity's UnityEngine.BoxCollider2D: a box of size around offset in the object's local space.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        private Vector2 _size = new Vector2(1f, 1f);

        public Vector2 size
        {
            get => _size;
            set => _size = value;
        }

        /// <summary>
        /// size * lossyScale around the transformed offset; a rotated box gives the box around its corners.
        /// </summary>
        internal override void GetWorldBox(out Vector2 min, out Vector2 max)
        {
            Vector2 half = _size * 0.5f;
            TransformBox(offset - half, offset + half, out min, out max);
        }
    }
}
