// Stand-in for Unity's Application, Screen and Cursor: data folders set by the host, quit at the end of the frame.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        internal static bool quitRequested, hasQuit;
        public static string dataPath { get; internal set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
        public static string persistentDataPath { get; internal set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Program");
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        /// <summary>
        /// This is always true here. Unity gives false for editor code that runs outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate = -1;
        public static event Func<bool> wantsToQuit;
        public static event Action quitting;

        public static void Quit() { quitRequested = true; }

        internal static void QuitPending()
        {
            if (!quitRequested) return;
            quitRequested = false;
            if (wantsToQuit != null)
                foreach (Func<bool> ask in wantsToQuit.GetInvocationList())
                    if (!ask()) return;
            quitting?.Invoke();
            Runtime.Each("OnApplicationQuit");
            hasQuit = true;
        }

        internal static void Reset() { quitRequested = hasQuit = false; wantsToQuit = null; quitting = null; }
    }

    public static class Screen
    {
        /// <summary>
        /// The size starts at a fixed 1920 by 1080 and changes only through SetResolution, not from
        /// a real window as in Unity.
        /// </summary>
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen;
        public static FullScreenMode fullScreenMode;
        public static void SetResolution(int w, int h, FullScreenMode mode) { width = w; height = h; fullScreenMode = mode; }
    }


    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }
}
