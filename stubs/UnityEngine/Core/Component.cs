// Stand-in for Unity's Component, Behaviour and MonoBehaviour: owner object, enabled state, Invoke and coroutines.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, started;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        /// <summary>
        /// This is a plain string comparison, so a tag that was never defined just gives false,
        /// where Unity reports an error.
        /// </summary>
        public bool CompareTag(string t) { return owner.tag == t; }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool enabledState = true;
        public bool enabled
        {
            get { return enabledState; }
            set
            {
                if (value == enabledState) return;
                enabledState = value;
                if (owner.activeInHierarchy && awoken && !Runtime.deferring) Runtime.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return enabledState && owner.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) { Debug.Log(message); }

        public void Invoke(string methodName, float time) { Runtime.invokes.Add(new InvokeEntry { target = this, method = methodName, time = Time.time + time }); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
        public void StopAllCoroutines() { foreach (Coroutine c in Runtime.coroutines.Where(c => c.owner == this)) c.stopped = true; }
    }
}
