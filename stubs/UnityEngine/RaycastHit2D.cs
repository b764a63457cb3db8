// Stands in for Unity's UnityEngine.RaycastHit2D: what a 2D ray, line or shape cast hit; converts to false when it hit nothing.
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        private readonly Collider2D _collider;
        private readonly Vector2 _point;
        private readonly Vector2 _normal;
        private readonly float _distance;
        private readonly float _fraction;

        internal RaycastHit2D(Collider2D collider, Vector2 point, Vector2 normal, float distance, float fraction)
        {
            _collider = collider;
            _point = point;
            _normal = normal;
            _distance = distance;
            _fraction = fraction;
        }

        public Collider2D collider => _collider;

        public Transform transform => _collider != null ? _collider.transform : null;

        /// <summary>
        /// Where the cast shape's centre is when it first touches the collider.
        /// </summary>
        public Vector2 point => _point;

        public Vector2 normal => _normal;

        /// <summary>
        /// From the cast's origin to the point.
        /// </summary>
        public float distance => _distance;

        /// <summary>
        /// Share of the cast's length at which it hit (for a line cast, of the line).
        /// </summary>
        public float fraction => _fraction;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit._collider != null;
        }
    }
}
