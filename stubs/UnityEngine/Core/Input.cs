// Stand-in for Unity's Input: keys and typed text, fed by the host one frame at a time; no mouse.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> queued = new List<KeyValuePair<KeyCode, bool>>();
        internal static string typed = "";
        public static string inputString { get; private set; } = "";
        /// <summary>
        /// Unity gives the pointer's position in pixels; this stub always gives zero.
        /// </summary>
        public static Vector3 mousePosition { get { return Vector3.zero; } }

        internal static void Queue(KeyCode key, bool press) { queued.Add(new KeyValuePair<KeyCode, bool>(key, press)); }

        internal static void BeginFrame()
        {
            foreach (var k in queued)
            {
                if (k.Value && held.Add(k.Key)) down.Add(k.Key);
                if (!k.Value && held.Remove(k.Key)) up.Add(k.Key);
            }
            queued.Clear();
            inputString = typed;
            typed = "";
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            inputString = "";
        }

        internal static void Reset() { EndFrame(); held.Clear(); queued.Clear(); typed = ""; }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        /// <summary>
        /// A non-empty inputString also counts as a key down here, even in a frame in which no key
        /// was queued.
        /// </summary>
        public static bool anyKeyDown { get { return down.Count > 0 || inputString.Length > 0; } }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
        // The host has no mouse: its axes stay at rest.
        public static float GetAxis(string axisName) { return 0f; }
    }
}
