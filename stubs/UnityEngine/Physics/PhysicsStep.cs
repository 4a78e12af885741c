// Stands in for Unity's physics step: moves rigidbodies, then sends trigger and collision messages as colliders start, stay and stop overlapping.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static partial class Runtime
    {
        // A pair of colliders in either order, compared by reference (destroyed objects stay distinct).
        internal class PairComparer : IEqualityComparer<KeyValuePair<Component, Component>>
        {
            public bool Equals(KeyValuePair<Component, Component> a, KeyValuePair<Component, Component> b)
            {
                return ReferenceEquals(a.Key, b.Key) && ReferenceEquals(a.Value, b.Value) || ReferenceEquals(a.Key, b.Value) && ReferenceEquals(a.Value, b.Key);
            }
            public int GetHashCode(KeyValuePair<Component, Component> p) { return RuntimeHelpers.GetHashCode(p.Key) ^ RuntimeHelpers.GetHashCode(p.Value); }
        }

        internal static KeyValuePair<Component, Component> Pair(Component a, Component b) { return new KeyValuePair<Component, Component>(a, b); }
        internal static readonly HashSet<KeyValuePair<Component, Component>> ignored = new HashSet<KeyValuePair<Component, Component>>(new PairComparer());
        // Overlapping pairs of the last step, with whether they touched as a trigger.
        static Dictionary<KeyValuePair<Component, Component>, bool> touching = new Dictionary<KeyValuePair<Component, Component>, bool>(new PairComparer());

        static partial void StepPhysics()
        {
            foreach (Rigidbody body in All(typeof(Rigidbody), false).Cast<Rigidbody>().ToList()) body.Step(Time.fixedDeltaTime);
            var now = new Dictionary<KeyValuePair<Component, Component>, bool>(new PairComparer());
            Overlapping(All(typeof(Collider2D), false).Cast<Collider2D>().Where(c => c.enabled).ToList(), c => c.GetComponentInParent<Rigidbody2D>(),
                (a, b) => a.Overlaps(b), c => c.isTrigger, now);
            Overlapping(All(typeof(Collider), false).Cast<Collider>().Where(c => c.enabled).ToList(), c => c.GetComponentInParent<Rigidbody>(),
                (a, b) => !ignored.Contains(Pair(a, b)) && a.Overlaps(b), c => c.isTrigger, now);
            var before = touching;
            touching = now;
            foreach (var p in before)
                if (!now.ContainsKey(p.Key) || now[p.Key] != p.Value) Send(p.Key, p.Value, "Exit");
            foreach (var p in now)
            {
                bool stay;
                Send(p.Key, p.Value, before.TryGetValue(p.Key, out stay) && stay == p.Value ? "Stay" : "Enter");
            }
        }

        // Unity's rule: a pair counts only if at least one side has a rigidbody, and not both the same one.
        static void Overlapping<T>(List<T> cols, System.Func<T, Component> body, System.Func<T, T, bool> overlaps, System.Func<T, bool> trigger,
            Dictionary<KeyValuePair<Component, Component>, bool> now) where T : Component
        {
            Component[] bodies = cols.Select(body).ToArray();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                    if ((bodies[i] != null || bodies[j] != null) && !ReferenceEquals(bodies[i], bodies[j]) && overlaps(cols[i], cols[j]))
                        now[Pair(cols[i], cols[j])] = trigger(cols[i]) || trigger(cols[j]);
        }

        static void Send(KeyValuePair<Component, Component> pair, bool trigger, string phase)
        {
            Send(pair.Key, pair.Value, trigger, phase);
            Send(pair.Value, pair.Key, trigger, phase);
        }

        // To every MonoBehaviour (enabled or not, as Unity) on the collider's object and on its rigidbody's object.
        static void Send(Component self, Component other, bool trigger, string phase)
        {
            if (self.destroyed) return;
            bool is2D = self is Collider2D;
            string name = (trigger ? "OnTrigger" : "OnCollision") + phase + (is2D ? "2D" : "");
            object arg = trigger ? other : is2D ? new Collision2D { collider = (Collider2D)other } : (object)new Collision { collider = (Collider)other };
            Component body = is2D ? (Component)self.GetComponentInParent<Rigidbody2D>() : self.GetComponentInParent<Rigidbody>();
            foreach (GameObject g in new[] { self.gameObject, body == null ? null : body.gameObject }.Distinct())
                if (g != null && g.activeInHierarchy)
                    foreach (MonoBehaviour b in g.GetComponents<MonoBehaviour>())
                        if (!b.destroyed) Call(b, name, arg);
        }
    }
}
