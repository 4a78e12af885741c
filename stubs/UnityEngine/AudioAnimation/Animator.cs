// Stand-in for Unity's Animator: no clips, so it holds the parameters set and times the current state (1 s long).
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        [SerializeField] RuntimeAnimatorController controller;
        internal readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        float animSpeed = 1f, stateTime, mark;

        float StateTime { get { return stateTime + (Time.time - mark) * animSpeed; } }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; EnterState(); }
        }

        public float speed
        {
            get { return animSpeed; }
            set { stateTime = StateTime; mark = Time.time; animSpeed = value; }
        }

        /// <summary>
        /// Triggers stay set until ResetTrigger, since no transition consumes them as Unity's do.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void SetBool(string name, bool value) { bools[name] = value; }

        /// <summary>
        /// layerIndex is ignored here, while Unity reports the state of that layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = StateTime, length = 1f };
        }

        void EnterState() { stateTime = 0f; mark = Time.time; }
        void OnEnable() { EnterState(); }
    }
}
