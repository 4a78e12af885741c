// Stands in for Unity's 3D physics: ray tests against the enabled colliders' world shapes (boxes, spheres), colliders and a Rigidbody moved by velocity, forces and gravity.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        // The nearest hit; unlike 2D, a ray starting inside a collider does not hit it.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            direction = direction.normalized;
            foreach (Collider c in Runtime.All(typeof(Collider), false).Cast<Collider>())
            {
                RaycastHit hit;
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.Ray(origin, direction, out hit) && hit.distance <= maxDistance
                    && (hitInfo.collider == null || hit.distance < hitInfo.distance))
                {
                    hit.collider = c;
                    hit.point = origin + direction * hit.distance;
                    hitInfo = hit;
                }
            }
            return hitInfo.collider != null;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            var pair = Runtime.Pair(collider1, collider2);
            if (ignore) Runtime.ignored.Add(pair); else Runtime.ignored.Remove(pair);
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point, normal;
        public float distance;
    }

    public class Collider : Component
    {
        [SerializeField] bool enabledState = true;
        public bool isTrigger;

        public bool enabled { get { return enabledState; } set { enabledState = value; } }
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        /// <summary>
        /// This clamps to the world axis-aligned bounds, so for a sphere or a turned box the point
        /// can lie off the shape; Unity's ClosestPoint gives a point on the collider itself.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }

        internal virtual bool Ray(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            Vector3 n;
            Bounds b = bounds;
            float t = RayBox(origin, direction, b, 3, out n);
            hit = new RaycastHit { distance = b.Contains(origin) ? -1f : t, normal = n };
            return hit.distance >= 0f;
        }

        internal virtual bool Overlaps(Collider other)
        {
            return other is SphereCollider ? other.Overlaps(this) : bounds.Intersects(other.bounds);
        }

        // The world box around a transformed box of the given local center and size (exact for 90-degree turns).
        internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
        {
            Vector3 s = Vector3.Scale(t.lossyScale, size) / 2f;
            Quaternion r = t.rotation;
            Vector3 x = r * new Vector3(s.x, 0f, 0f), y = r * new Vector3(0f, s.y, 0f), z = r * new Vector3(0f, 0f, s.z);
            Vector3 e = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
            return new Bounds(t.TransformPoint(center), e * 2f);
        }

        // Distance along the ray (in units of direction) to where it enters the box over its first dims axes; 0 from inside, -1 for a miss.
        internal static float RayBox(Vector3 origin, Vector3 direction, Bounds b, int dims, out Vector3 normal)
        {
            float enter = 0f, exit = float.PositiveInfinity;
            int axis = -1;
            normal = -direction;
            for (int i = 0; i < dims; i++)
            {
                float o = At(origin, i), d = At(direction, i), lo = At(b.min, i), hi = At(b.max, i);
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < lo || o > hi) return -1f;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > enter) { enter = t1; axis = i; }
                exit = Math.Min(exit, t2);
            }
            if (enter > exit) return -1f;
            if (axis >= 0) normal = new Vector3(axis == 0 ? 1f : 0f, axis == 1 ? 1f : 0f, axis == 2 ? 1f : 0f) * -Math.Sign(At(direction, axis));
            return enter;
        }

        static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Rays and overlaps test this world-aligned box. A box turned by other than a multiple of
        /// 90 degrees is therefore hit over a larger region than in Unity, which tests the turned
        /// box.
        /// </summary>
        public override Bounds bounds { get { return Box(transform, center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }

        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * WorldRadius * 2f); } }

        internal override bool Ray(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            Vector3 m = origin - WorldCenter;
            float r = WorldRadius, b = Vector3.Dot(m, direction), c = m.sqrMagnitude - r * r, disc = b * b - c;
            hit = new RaycastHit { distance = c <= 0f || b > 0f || disc < 0f ? -1f : -b - (float)Math.Sqrt(disc) };
            hit.normal = (m + direction * hit.distance).normalized;
            return hit.distance >= 0f;
        }

        internal override bool Overlaps(Collider other)
        {
            SphereCollider s = other as SphereCollider;
            if (s != null) return (s.WorldCenter - WorldCenter).magnitude <= WorldRadius + s.WorldRadius;
            return (other.bounds.ClosestPoint(WorldCenter) - WorldCenter).magnitude <= WorldRadius;
        }
    }

    // Its mesh is taken as a unit cube under the object's transform.
    public class MeshCollider : Collider
    {
        public override Bounds bounds { get { return Box(transform, Vector3.zero, Vector3.one); } }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        Vector3 force, torque, angularVelocity;

        public Vector3 velocity { get; set; }

        public void AddForce(Vector3 force) { this.force += force; }
        public void AddTorque(Vector3 torque) { this.torque += torque; }

        // One physics step for a body of mass 1 and unit inertia: gravity and the forces added, then the motion.
        internal void Step(float dt)
        {
            // The step only integrates motion. There is no drag and no contact response, so bodies
            // pass through colliders, unlike in Unity's solver.
            Vector3 v = velocity + (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
            Vector3 w = angularVelocity + torque * dt;
            force = torque = Vector3.zero;
            velocity = v = Freeze(v, RigidbodyConstraints.FreezePositionX);
            angularVelocity = w = Freeze(w, RigidbodyConstraints.FreezeRotationX);
            transform.position += v * dt;
            if (w.sqrMagnitude > 0f) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }

        Vector3 Freeze(Vector3 v, RigidbodyConstraints x)
        {
            int c = (int)constraints, b = (int)x;
            return new Vector3((c & b) != 0 ? 0f : v.x, (c & b << 1) != 0 ? 0f : v.y, (c & b << 2) != 0 ? 0f : v.z);
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }
}
