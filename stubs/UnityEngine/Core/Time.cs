// Stand-in for Unity's Time: advanced by the host one frame at a time.
namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
            frameCount++;
        }

        static float frameDeltaTime;

        // Inside FixedUpdate deltaTime is the fixed step, as in Unity; after it, the frame's again.
        internal static void Fixed(bool inside)
        {
            if (inside) frameDeltaTime = deltaTime;
            deltaTime = inside ? fixedDeltaTime : frameDeltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = time = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
