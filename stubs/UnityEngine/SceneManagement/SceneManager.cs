// Stand-in for Unity's SceneManager: scenes are built by builders the host registers; loading replaces what is not kept.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Queues a load by build index or name and carries it out in LoadPending: root objects not
    /// marked to be kept are destroyed, then the registered builder runs. Unlike Unity,
    /// LoadSceneAsync ignores its mode, so Additive also replaces the scene.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<int, KeyValuePair<string, Action>> builders = new Dictionary<int, KeyValuePair<string, Action>>();
        static Scene active = new Scene { buildIndex = -1, name = "" };
        static int pending = -1;
        static AsyncOperation pendingOperation;

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }
        public static void LoadScene(string sceneName) { pending = IndexOf(sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(sceneBuildIndex);
            return pendingOperation = new AsyncOperation();
        }

        static int IndexOf(string name)
        {
            foreach (var b in builders) if (b.Value.Key == name) return b.Key;
            return -1;
        }

        internal static void LoadPending()
        {
            if (pending < 0 && pendingOperation == null) return;
            AsyncOperation op = pendingOperation;
            if (op != null && !op.allowSceneActivation) { op.progress = 0.9f; return; }
            int index = pending;
            pending = -1;
            pendingOperation = null;
            foreach (GameObject g in Runtime.Objects().Where(g => g.transform.parent == null && !g.dontDestroyOnLoad)) Runtime.DestroyNow(g);
            KeyValuePair<string, Action> b;
            bool known = builders.TryGetValue(index, out b);
            active = new Scene { buildIndex = index, name = known ? b.Key : "" };
            if (known) Runtime.Build(() => { b.Value(); return 0; });
            if (op != null) { op.progress = 1f; op.isDone = true; }
        }

        internal static void Reset() { builders.Clear(); active = new Scene { buildIndex = -1, name = "" }; pending = -1; pendingOperation = null; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}
