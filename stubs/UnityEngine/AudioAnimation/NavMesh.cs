// Stand-in for Unity's navigation (UnityEngine.AI): no baked mesh, so an agent walks straight to its destination at its speed.
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        // With no baked mesh every point is on it: the nearest point is the given one.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            // maxDistance and areaMask are ignored, so the result is always true. Unity returns
            // false when no mesh point lies within maxDistance in the given areas.
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        [SerializeField] float m_Speed = 3.5f;
        Vector3 target;
        bool hasTarget;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }
        public bool isStopped { get; set; }
        public Vector3 velocity { get; private set; }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasTarget = true;
            return true;
        }

        public void Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasTarget = false;
            velocity = Vector3.zero;
        }

        internal void Step(float dt)
        {
            Vector3 from = transform.position;
            if (hasTarget && !isStopped && dt > 0f) transform.position = Vector3.MoveTowards(from, target, m_Speed * dt);
            velocity = dt > 0f ? (transform.position - from) / dt : Vector3.zero;
        }

        void OnDisable() { velocity = Vector3.zero; }
    }
}

namespace UnityEngine
{
    internal static partial class Runtime
    {
        static partial void StepBuiltins()
        {
            foreach (NavMeshAgent a in All(typeof(NavMeshAgent), false).Cast<NavMeshAgent>().Where(a => a.enabled).ToList())
                a.Step(Time.deltaTime);
        }
    }
}
