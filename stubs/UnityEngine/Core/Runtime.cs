// Stand-in for the Unity player loop: live objects, life-cycle messages by name, the frame, Invoke, coroutines, Destroy, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal class InvokeEntry
    {
        public MonoBehaviour target;
        public string method;
        public float time;
    }

    internal static partial class Runtime
    {
        static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<Component> deferred = new List<Component>();
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();
        internal static bool buildingAssets, deferring;
        static float fixedTime;

        static partial void StepPhysics();
        // Per-frame work of built-in components that are not MonoBehaviours (e.g. NavMeshAgent moving), after Update.
        static partial void StepBuiltins();

        internal static void Reset()
        {
            foreach (GameObject g in all) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
            all.Clear(); invokes.Clear(); coroutines.Clear(); destroyQueue.Clear(); deferred.Clear(); touching.Clear(); ignored.Clear();
            buildingAssets = deferring = false;
            fixedTime = 0f;
        }

        internal static void Register(GameObject g) { all.Add(g); }
        internal static IEnumerable<GameObject> Objects() { return all.Where(g => !g.destroyed && !g.isAsset).ToList(); }
        internal static IEnumerable<Object> All(Type type, bool includeInactive, bool includeAssets = false)
        {
            IEnumerable<GameObject> objs = all.Where(g => !g.destroyed && (includeAssets || !g.isAsset) && (includeInactive || g.activeInHierarchy)).ToList();
            if (type == typeof(GameObject) || type == typeof(Object)) return objs.Cast<Object>();
            return objs.SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).Cast<Object>();
        }

        internal static List<GameObject> Tree(GameObject g)
        {
            var list = new List<GameObject> { g };
            foreach (Transform c in g.transform.children) list.AddRange(Tree(c.gameObject));
            return list;
        }

        // ---- messages ----
        internal static MethodInfo Method(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[key] = m;
        }


        internal static void Call(Component c, string name, object arg = null)
        {
            MethodInfo m = Method(c.GetType(), name);
            if (m == null) return;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
        }

        static void Wake(Component c)
        {
            if (c.destroyed || c.owner.isAsset || !c.owner.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.destroyed && c.owner.activeInHierarchy && c is Behaviour b && b.enabledState) Call(c, "OnEnable");
        }

        internal static void Added(Component c)
        {
            if (c.owner.isAsset) return;
            if (deferring) deferred.Add(c);
            else Wake(c);
        }

        internal static void ActiveChanged(List<GameObject> tree, bool[] before)
        {
            for (int i = 0; i < tree.Count; i++)
            {
                GameObject g = tree[i];
                bool now = g.activeInHierarchy;
                if (now == before[i] || g.isAsset) continue;
                foreach (Component c in g.components.ToList())
                {
                    if (now)
                    {
                        if (deferring) deferred.Add(c); else Wake(c);
                    }
                    else
                    {
                        foreach (Coroutine co in coroutines.Where(co => co.owner == c)) co.stopped = true;
                        if (c.awoken && c is Behaviour b && b.enabledState) Call(c, "OnDisable");
                    }
                }
            }
        }

        // Builds objects as a scene or a copy is built: Awake and OnEnable wait until the whole build is done.
        internal static T Build<T>(Func<T> build)
        {
            bool was = deferring;
            deferring = true;
            T result;
            try { result = build(); }
            finally { deferring = was; }
            if (!was)
            {
                List<Component> list = deferred.ToList();
                deferred.Clear();
                foreach (Component c in list) Wake(c);
            }
            return result;
        }

        // ---- frame ----
        // Start for each behaviour new since the last pass (as Unity, before its first physics step and its first Update).
        static void StartFresh()
        {
            List<MonoBehaviour> fresh;
            while ((fresh = Behaviours(false)).Count > 0)
                foreach (MonoBehaviour b in fresh)
                    if (!b.started && Runs(b)) { b.started = true; Call(b, "Start"); }
        }

        internal static void Frame(float dt)
        {
            Time.Advance(dt);
            Input.BeginFrame();
            fixedTime += Time.deltaTime;
            StartFresh();
            // At most 20 fixed steps run per frame, and the leftover time carries into later
            // frames. Unity bounds the catch-up with Time.maximumDeltaTime instead.
            for (int n = 0; fixedTime >= Time.fixedDeltaTime && n < 20; n++)
            {
                fixedTime -= Time.fixedDeltaTime;
                Time.Fixed(true);
                Each("FixedUpdate");
                StepPhysics();
                Time.Fixed(false);
            }
            StartFresh();
            Each("Update");
            StepBuiltins();
            RunInvokes();
            RunCoroutines();
            Each("LateUpdate");
            // OnGUI runs exactly once per frame here. Unity calls it once for each GUI event,
            // which is often several times a frame.
            Each("OnGUI");
            foreach (var d in destroyQueue.Where(d => d.Value <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.Key);
            }
            SceneManager.LoadPending();
            Application.QuitPending();
            Input.EndFrame();
        }

        static bool Runs(Behaviour b) { return !b.destroyed && b.awoken && b.enabledState && !b.owner.isAsset && b.owner.activeInHierarchy; }

        static List<MonoBehaviour> Behaviours(bool started)
        {
            return all.Where(g => !g.destroyed && !g.isAsset && g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<MonoBehaviour>().Where(b => b.started == started && Runs(b)).ToList();
        }

        internal static void Each(string name)
        {
            foreach (MonoBehaviour b in Behaviours(true))
                if (Runs(b)) Call(b, name);
        }

        // ---- Invoke ----
        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
            {
                if (!invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (!i.target.destroyed) Call(i.target, i.method);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0 && !c.stopped)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.stopped = true; break; }
                if (!moved) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.waiting = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
                return;
            }
            c.done = true;
            coroutines.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            object y = c.waiting;
            if (c.frame >= Time.frameCount) return false;
            if (y is WaitForSeconds) return Time.time >= c.resumeAt;
            if (y is Coroutine other) return other.done || other.stopped;
            if (y is AsyncOperation op) return op.isDone;
            // Every other yielded value resumes on a later frame after Update. Waits that Unity
            // resumes at the end of the frame or after a physics step are not honoured here.
            return true;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.stopped || c.owner.destroyed) { coroutines.Remove(c); continue; }
                if (Ready(c)) Advance(c);
            }
        }

        // ---- Destroy ----
        internal static void ScheduleDestroy(Object obj, float time) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, time)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                List<GameObject> tree = Tree(g);
                foreach (GameObject x in tree.Where(x => x.activeInHierarchy && !x.isAsset))
                    foreach (Component c in x.components.ToList())
                        if (c.awoken && c is Behaviour b && b.enabledState) Call(c, "OnDisable");
                foreach (GameObject x in tree)
                    foreach (Component c in x.components.ToList())
                        if (c.awoken) Call(c, "OnDestroy");
                if (g.transform.parentTransform != null) g.transform.parentTransform.children.Remove(g.transform);
                foreach (GameObject x in tree)
                {
                    x.destroyed = true;
                    foreach (Component c in x.components) Forget(c);
                }
                all.RemoveAll(x => x.destroyed);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c.awoken && c.owner.activeInHierarchy && c is Behaviour b && b.enabledState) Call(c, "OnDisable");
                if (c.awoken) Call(c, "OnDestroy");
                c.owner.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            invokes.RemoveAll(i => i.target == c);
            foreach (Coroutine co in coroutines.Where(co => co.owner == c)) co.stopped = true;
        }

        // ---- Instantiate: a deep copy, references inside the copied tree pointed at the copies ----
        internal static Object Clone(Object original, Transform parent, bool worldSpace, Tuple<Vector3, Quaternion> at)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return original;
            var map = new Dictionary<object, object>();
            GameObject copy = Build(() =>
            {
                GameObject root = CopyTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from) CopyFields(from, pair.Value, from.GetType(), map, 0);
                root.name = source.name + "(Clone)";
                Transform t = root.transform;
                if (parent != null)
                {
                    Vector3 pos = source.transform.position;
                    Quaternion rot = source.transform.rotation;
                    t.parentTransform = parent;
                    parent.children.Add(t);
                    foreach (GameObject g in Tree(root)) g.isAsset = parent.gameObject.isAsset;
                    if (worldSpace) { t.position = pos; t.rotation = rot; }
                }
                else if (at == null) { t.localPosition = source.transform.position; t.localRotation = source.transform.rotation; }
                if (at != null) { t.position = at.Item1; t.rotation = at.Item2; }
                foreach (GameObject g in Tree(root))
                    if (g.activeInHierarchy && !g.isAsset) deferred.AddRange(g.components);
                return root;
            });
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(source.name);
            g.activeSelfState = source.activeSelfState;
            g.tag = source.tag;
            g.layer = source.layer;
            map[source] = g;
            foreach (Component c in source.components.Where(c => !c.destroyed))
            {
                Component n = c is Transform ? (c is RectTransform ? g.AddComponent<RectTransform>() : g.transform) : g.Attach(c.GetType());
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cg = CopyTree(child.gameObject, map);
                cg.transform.parentTransform = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        // Unity's serializer leaves no serialized string, list, array or [Serializable] class field null on a component.
        internal static void InitSerialized(object target, Type type, int depth)
        {
            for (Type t = type; depth <= 10 && t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!Serialized(f) || f.GetValue(target) != null || typeof(Object).IsAssignableFrom(ft)) continue;
                    if (ft == typeof(string)) f.SetValue(target, "");
                    else if (ft.IsArray) f.SetValue(target, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(ft));
                    else if (ft.IsClass && ft.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(ft)
                        && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    {
                        object value = Activator.CreateInstance(ft, true);
                        InitSerialized(value, ft, depth + 1);
                        f.SetValue(target, value);
                    }
                }
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    object v;
                    if (CopyValue(f.GetValue(from), f.FieldType, map, depth, out v)) f.SetValue(to, v);
                }
        }

        static bool CopyValue(object value, Type type, Dictionary<object, object> map, int depth, out object result)
        {
            result = value;
            if (value == null || value is string || type.IsPrimitive || type.IsEnum) return true;
            if (value is Object o) { object m; if (map.TryGetValue(o, out m)) result = m; return true; }
            // A struct is kept as it is, so Object references inside it still point at the
            // originals. Unity remaps them like any other serialized field.
            if (type.IsValueType) return true;
            if (depth > 10) return false;
            if (value is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(a.GetValue(i), n.GetType().GetElementType(), map, depth + 1, out e)) n.SetValue(e, i); }
                result = n;
                return true;
            }
            Type vt = value.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList n = (IList)Activator.CreateInstance(vt);
                Type et = vt.GetGenericArguments()[0];
                foreach (object x in (IList)value) { object e; n.Add(CopyValue(x, et, map, depth + 1, out e) ? e : null); }
                result = n;
                return true;
            }
            if (!vt.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(vt)) return false;
            object copy = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(vt, true) : FormatterServices.GetUninitializedObject(vt);
            CopyFields(value, copy, vt, map, depth + 1);
            result = copy;
            return true;
        }
    }
}
