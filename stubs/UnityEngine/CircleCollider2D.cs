// Stands in for Unity's UnityEngine.CircleCollider2D: a circle of radius around offset in the object's local space.
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        private float _radius = 0.5f;

        public float radius
        {
            get => _radius;
            set => _radius = value;
        }

        internal Vector2 WorldCenter => transform.TransformPoint(offset);

        /// <summary>
        /// The radius scaled by the larger of the object's x and y scale, as the engine keeps circles round.
        /// </summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return _radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }

        internal override void GetWorldBox(out Vector2 min, out Vector2 max)
        {
            Vector2 center = WorldCenter;
            float r = WorldRadius;
            min = center - new Vector2(r, r);
            max = center + new Vector2(r, r);
        }

        internal override bool OverlapsBox(Vector2 min, Vector2 max)
        {
            Vector2 center = WorldCenter;
            float dx = center.x - Mathf.Clamp(center.x, min.x, max.x);
            float dy = center.y - Mathf.Clamp(center.y, min.y, max.y);
            float r = WorldRadius;
            return dx * dx + dy * dy <= r * r;
        }

        internal override bool OverlapsCircle(Vector2 center, float radius)
        {
            float r = WorldRadius + radius;
            return (WorldCenter - center).sqrMagnitude <= r * r;
        }

        internal override bool Cast(Vector2 origin, Vector2 direction, float distance, float radius, out float hitDistance, out Vector2 normal)
        {
            return Physics2D.CastCircle(origin, direction, distance, WorldCenter, WorldRadius + radius, out hitDistance, out normal);
        }
    }
}
