// Stands in for Unity's UnityEngine.Physics2D: queries against the colliders' world shapes and the trigger messages between overlapping colliders.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Only enabled colliders on active objects take part. A box collider counts as its world box
    /// (rotation gives the box around the corners), a circle collider as its circle; touching edges
    /// count as overlapping. Nothing moves: bodies are moved by the game itself.
    /// </summary>
    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        private static Dictionary<PairKey, Pair> _contacts = new Dictionary<PairKey, Pair>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        /// <summary>
        /// Every collider the ray crosses within distance, nearest first.
        /// </summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return CastAll(origin, direction, distance, 0f, layerMask).ToArray();
        }

        /// <summary>
        /// Every collider a circle moved from origin along direction touches within distance, nearest
        /// first; a zero direction gives the colliders that touch the circle where it is.
        /// </summary>
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return CastAll(origin, direction, distance, radius, layerMask).ToArray();
        }

        /// <summary>
        /// Fills results with the colliders the line from start to end crosses, nearest first, and
        /// returns how many (at most results.Length).
        /// </summary>
        public static int LinecastNonAlloc(Vector2 start, Vector2 end, RaycastHit2D[] results, int layerMask = DefaultRaycastLayers)
        {
            Vector2 line = end - start;
            List<RaycastHit2D> hits = CastAll(start, line, line.magnitude, 0f, layerMask);
            int count = Math.Min(hits.Count, results.Length);
            for (int i = 0; i < count; i++)
            {
                results[i] = hits[i];
            }

            return count;
        }

        /// <summary>
        /// Fills results with the colliders that touch the box with corners pointA and pointB (any two
        /// opposite corners), and returns how many (at most results.Length).
        /// </summary>
        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            var min = new Vector2(Mathf.Min(pointA.x, pointB.x), Mathf.Min(pointA.y, pointB.y));
            var max = new Vector2(Mathf.Max(pointA.x, pointB.x), Mathf.Max(pointA.y, pointB.y));
            int count = 0;
            foreach (var collider in ActiveColliders())
            {
                if (count >= results.Length)
                {
                    break;
                }

                if (InMask(collider, layerMask) && collider.OverlapsBox(min, max))
                {
                    results[count++] = collider;
                }
            }

            return count;
        }

        /// <summary>
        /// Called by the frame loop after each fixed step: for every two overlapping colliders on
        /// different objects (and not on one body), at least one of them a trigger, each object gets
        /// OnTriggerEnter2D(other) the first step, OnTriggerStay2D(other) on later steps, and
        /// OnTriggerExit2D(other) once they stop overlapping or one is disabled or destroyed. Exits
        /// are sent first, then enters, then stays.
        /// </summary>
        internal static void Step()
        {
            List<Collider2D> colliders = ActiveColliders();
            var bodies = new Rigidbody2D[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                bodies[i] = colliders[i].GetComponentInParent<Rigidbody2D>();
            }

            var enters = new List<Pair>();
            var stays = new List<Pair>();
            var contacts = new Dictionary<PairKey, Pair>();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider2D a = colliders[i];
                GameObject goA = a.gameObject;
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D b = colliders[j];
                    if (!a.isTrigger && !b.isTrigger)
                    {
                        continue;
                    }

                    GameObject goB = b.gameObject;
                    if (ReferenceEquals(goA, goB) || (bodies[i] != null && ReferenceEquals(bodies[i], bodies[j])))
                    {
                        continue;
                    }

                    if (!a.Touches(b))
                    {
                        continue;
                    }

                    var key = new PairKey(a, b);
                    if (_contacts.TryGetValue(key, out var known))
                    {
                        stays.Add(known);
                        contacts[key] = known;
                    }
                    else
                    {
                        var pair = new Pair(a, b, goA, goB);
                        enters.Add(pair);
                        contacts[key] = pair;
                    }
                }
            }

            var exits = new List<Pair>();
            foreach (var contact in _contacts)
            {
                if (!contacts.ContainsKey(contact.Key))
                {
                    exits.Add(contact.Value);
                }
            }

            _contacts = contacts;

            foreach (var pair in exits)
            {
                pair.Send("OnTriggerExit2D");
            }

            foreach (var pair in enters)
            {
                pair.Send("OnTriggerEnter2D");
            }

            foreach (var pair in stays)
            {
                pair.Send("OnTriggerStay2D");
            }
        }

        internal static bool CastBox(Vector2 origin, Vector2 direction, float distance, Vector2 min, Vector2 max, out float hitDistance, out Vector2 normal)
        {
            hitDistance = 0f;
            normal = -direction;
            if (origin.x >= min.x && origin.x <= max.x && origin.y >= min.y && origin.y <= max.y)
            {
                return true;
            }

            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            Vector2 enterNormal = Vector2.zero;
            for (int axis = 0; axis < 2; axis++)
            {
                float o = axis == 0 ? origin.x : origin.y;
                float d = axis == 0 ? direction.x : direction.y;
                float lo = axis == 0 ? min.x : min.y;
                float hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < lo || o > hi)
                    {
                        return false;
                    }

                    continue;
                }

                float t1 = (lo - o) / d;
                float t2 = (hi - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }

                if (t1 > enter)
                {
                    enter = t1;
                    enterNormal = axis == 0 ? new Vector2(-Math.Sign(d), 0f) : new Vector2(0f, -Math.Sign(d));
                }

                exit = Math.Min(exit, t2);
            }

            if (enter > exit || exit < 0f || enter < 0f || enter > distance)
            {
                return false;
            }

            hitDistance = enter;
            normal = enterNormal;
            return true;
        }

        internal static bool CastCircle(Vector2 origin, Vector2 direction, float distance, Vector2 center, float radius, out float hitDistance, out Vector2 normal)
        {
            hitDistance = 0f;
            normal = -direction;
            Vector2 m = origin - center;
            float c = Vector2.Dot(m, m) - radius * radius;
            if (c <= 0f)
            {
                return true;
            }

            float b = Vector2.Dot(m, direction);
            float discriminant = b * b - c;
            if (b > 0f || discriminant < 0f)
            {
                return false;
            }

            float t = -b - (float)Math.Sqrt(discriminant);
            if (t > distance)
            {
                return false;
            }

            hitDistance = t;
            normal = (origin + direction * t - center).normalized;
            return true;
        }

        private static List<RaycastHit2D> CastAll(Vector2 origin, Vector2 direction, float distance, float radius, int layerMask)
        {
            var hits = new List<RaycastHit2D>();
            var order = new List<float>();
            float length = direction.magnitude;
            bool still = length < 1e-12f;
            Vector2 unit = still ? Vector2.zero : direction / length;
            foreach (var collider in ActiveColliders())
            {
                if (!InMask(collider, layerMask))
                {
                    continue;
                }

                float hitDistance;
                Vector2 normal;
                if (still)
                {
                    if (!collider.OverlapsCircle(origin, radius))
                    {
                        continue;
                    }

                    hitDistance = 0f;
                    normal = Vector2.zero;
                }
                else if (!collider.Cast(origin, unit, distance, radius, out hitDistance, out normal))
                {
                    continue;
                }

                Vector2 centre = origin + unit * hitDistance;
                Vector2 point = centre - normal * radius;
                float fraction = distance > 0f && !float.IsInfinity(distance) ? hitDistance / distance : 0f;
                var hit = new RaycastHit2D(collider, point, normal, hitDistance, fraction);

                int index = order.Count;
                while (index > 0 && order[index - 1] > hitDistance)
                {
                    index--;
                }

                order.Insert(index, hitDistance);
                hits.Insert(index, hit);
            }

            return hits;
        }

        private static bool InMask(Collider2D collider, int layerMask)
        {
            return ((1 << collider.gameObject.layer) & layerMask) != 0;
        }

        private static List<Collider2D> ActiveColliders()
        {
            var result = new List<Collider2D>();
            foreach (var collider in Object.FindObjectsOfType<Collider2D>())
            {
                if (collider != null && collider.enabled && collider.gameObject.activeInHierarchy)
                {
                    result.Add(collider);
                }
            }

            return result;
        }

        private readonly struct PairKey : IEquatable<PairKey>
        {
            private readonly Collider2D _a;
            private readonly Collider2D _b;

            public PairKey(Collider2D a, Collider2D b)
            {
                _a = a;
                _b = b;
            }

            public bool Equals(PairKey other)
            {
                return (ReferenceEquals(_a, other._a) && ReferenceEquals(_b, other._b))
                    || (ReferenceEquals(_a, other._b) && ReferenceEquals(_b, other._a));
            }

            public override bool Equals(object obj) => obj is PairKey other && Equals(other);

            public override int GetHashCode() => RuntimeHelpers.GetHashCode(_a) ^ RuntimeHelpers.GetHashCode(_b);
        }

        private sealed class Pair
        {
            private readonly Collider2D _a;
            private readonly Collider2D _b;
            private readonly GameObject _goA;
            private readonly GameObject _goB;

            public Pair(Collider2D a, Collider2D b, GameObject goA, GameObject goB)
            {
                _a = a;
                _b = b;
                _goA = goA;
                _goB = goB;
            }

            /// <summary>
            /// Sends the message to each object that still exists, with the other collider as argument,
            /// as GameObject.SendMessage does but without asking for a receiver.
            /// </summary>
            public void Send(string message)
            {
                if (_goA != null)
                {
                    Messages.Send(_goA, message, _b);
                }

                if (_goB != null)
                {
                    Messages.Send(_goB, message, _a);
                }
            }
        }
    }
}
