// Stands in for Unity's 2D physics: ray tests against the enabled colliders' world shapes (boxes, edges), and the 2D collider types.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        }

        // One hit per collider, nearest first; a ray starting inside a collider hits it at distance 0, as Unity's 2D queries do.
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 d = ((Vector3)direction).normalized;
            var hits = new List<RaycastHit2D>();
            foreach (Collider2D c in Runtime.All(typeof(Collider2D), false).Cast<Collider2D>())
            {
                RaycastHit2D hit;
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.Ray(origin, d, out hit) && hit.distance <= distance)
                {
                    hit.collider = c;
                    hit.point = origin + (Vector2)(d * hit.distance);
                    hits.Add(hit);
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); } }

        internal virtual bool Ray(Vector3 origin, Vector3 direction, out RaycastHit2D hit)
        {
            Vector3 n;
            hit = new RaycastHit2D { distance = Collider.RayBox(origin, direction, bounds, 2, out n) };
            return hit.distance >= 0f;
        }

        internal virtual bool Overlaps(Collider2D other)
        {
            if (other is EdgeCollider2D) return other.Overlaps(this);
            Bounds a = bounds, b = other.bounds;
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        /// <summary>
        /// Rays and overlaps use the world-aligned box around this shape. When the rotation is not
        /// a multiple of 90 degrees, that box is larger than the turned box Unity tests.
        /// </summary>
        public override Bounds bounds { get { return Collider.Box(transform, offset, size); } }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, 0f), new Vector2(0.5f, 0f) };

        Vector3[] World() { return points.Select(p => (Vector3)(Vector2)transform.TransformPoint(offset + p)).ToArray(); }

        public override Bounds bounds
        {
            get
            {
                Vector3[] w = World();
                Vector3 lo = new Vector3(w.Min(p => p.x), w.Min(p => p.y)), hi = new Vector3(w.Max(p => p.x), w.Max(p => p.y));
                return new Bounds((lo + hi) / 2f, hi - lo);
            }
        }

        internal override bool Ray(Vector3 origin, Vector3 direction, out RaycastHit2D hit)
        {
            hit = new RaycastHit2D { distance = -1f };
            Vector3[] w = World();
            for (int i = 0; i + 1 < w.Length; i++)
            {
                // origin + t*direction = w[i] + u*e, solved with 2D cross products
                Vector3 e = w[i + 1] - w[i], ao = w[i] - origin;
                float den = direction.x * e.y - direction.y * e.x;
                if (System.Math.Abs(den) < 1e-9f) continue;
                float t = (ao.x * e.y - ao.y * e.x) / den, u = (ao.x * direction.y - ao.y * direction.x) / den;
                if (t >= 0f && u >= 0f && u <= 1f && (hit.distance < 0f || t < hit.distance)) hit.distance = t;
            }
            return hit.distance >= 0f;
        }

        internal override bool Overlaps(Collider2D other)
        {
            if (other is EdgeCollider2D) return false;
            Bounds b = other.bounds;
            Vector3[] w = World();
            Vector3 n;
            for (int i = 0; i + 1 < w.Length; i++)
            {
                float t = Collider.RayBox(w[i], w[i + 1] - w[i], b, 2, out n);
                if (t >= 0f && t <= 1f) return true;
            }
            return false;
        }
    }

    // Scenes attach it so their colliders take part in trigger and collision messages, as in Unity.
    public class Rigidbody2D : Component
    {
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }
}
