// Stands in for Unity's UnityEngine.Collider2D: a 2D shape placed by its transform, which Physics2D queries and pairs into trigger messages.
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        private Vector2 _offset;

        public bool isTrigger { get; set; }

        /// <summary>
        /// Centre of the shape in the object's local space.
        /// </summary>
        public Vector2 offset
        {
            get => _offset;
            set => _offset = value;
        }

        /// <summary>
        /// The world-space box around the shape; z is the object's z with no depth.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                GetWorldBox(out Vector2 min, out Vector2 max);
                float z = transform.position.z;
                return new Bounds(new Vector3((min.x + max.x) * 0.5f, (min.y + max.y) * 0.5f, z), new Vector3(max.x - min.x, max.y - min.y, 0f));
            }
        }

        /// <summary>
        /// The world-space box (min and max corners) around the shape.
        /// </summary>
        internal abstract void GetWorldBox(out Vector2 min, out Vector2 max);

        /// <summary>
        /// Whether the shape touches the box from min to max (edges included).
        /// </summary>
        internal virtual bool OverlapsBox(Vector2 min, Vector2 max)
        {
            GetWorldBox(out Vector2 boxMin, out Vector2 boxMax);
            return boxMin.x <= max.x && boxMax.x >= min.x && boxMin.y <= max.y && boxMax.y >= min.y;
        }

        /// <summary>
        /// Whether the shape touches the circle (edges included).
        /// </summary>
        internal virtual bool OverlapsCircle(Vector2 center, float radius)
        {
            GetWorldBox(out Vector2 min, out Vector2 max);
            float dx = center.x - Mathf.Clamp(center.x, min.x, max.x);
            float dy = center.y - Mathf.Clamp(center.y, min.y, max.y);
            return dx * dx + dy * dy <= radius * radius;
        }

        /// <summary>
        /// Casts a circle of the given radius (0 for a ray) from origin along the unit direction, up to
        /// distance. A start inside the shape hits at distance 0 with the normal against the direction.
        /// </summary>
        internal virtual bool Cast(Vector2 origin, Vector2 direction, float distance, float radius, out float hitDistance, out Vector2 normal)
        {
            GetWorldBox(out Vector2 min, out Vector2 max);
            min -= new Vector2(radius, radius);
            max += new Vector2(radius, radius);
            return Physics2D.CastBox(origin, direction, distance, min, max, out hitDistance, out normal);
        }

        /// <summary>
        /// Whether two shapes touch (edges included).
        /// </summary>
        internal bool Touches(Collider2D other)
        {
            if (other is CircleCollider2D circle)
            {
                return OverlapsCircle(circle.WorldCenter, circle.WorldRadius);
            }

            GetWorldBox(out Vector2 min, out Vector2 max);
            return other.OverlapsBox(min, max);
        }

        /// <summary>
        /// The world corners (min and max) of a local box moved by the transform, rotation and scale
        /// of the whole hierarchy included.
        /// </summary>
        internal void TransformBox(Vector2 localMin, Vector2 localMax, out Vector2 min, out Vector2 max)
        {
            Transform t = transform;
            min = new Vector2(float.MaxValue, float.MaxValue);
            max = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < 4; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? localMin.x : localMax.x, (i & 2) == 0 ? localMin.y : localMax.y, 0f);
                Vector3 p = t.TransformPoint(corner);
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
            }
        }
    }
}
