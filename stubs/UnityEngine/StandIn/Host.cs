// The stand-in's own host API (not Unity's): what the start and the tests use to play the engine's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Host
    {
        // Errors and exceptions the game logged, as Unity's console would show them.
        public static readonly List<string> Errors = new List<string>();
        public static bool HasQuit { get { return Application.hasQuit; } }

        // Forgets every object, scene builder, key and timer, and points the data folders at the given ones.
        public static void Reset(string dataPath, string persistentDataPath)
        {
            Runtime.Reset();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            Errors.Clear();
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            PlayerPrefs.Reload();
        }

        // Runs the game's [RuntimeInitializeOnLoadMethod] methods, as the player does once at start-up.
        public static void RunInitializers(Assembly game)
        {
            foreach (MethodInfo m in game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)))
                m.Invoke(null, null);
        }

        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            SceneManager.builders[buildIndex] = new KeyValuePair<string, Action>(name, build);
        }

        // Loads a scene at once (the game's own loads happen at the end of a frame).
        public static void LoadScene(int buildIndex)
        {
            SceneManager.LoadScene(buildIndex);
            SceneManager.LoadPending();
        }

        // Objects made inside this call are assets (prefabs): not in the scene, no life cycle, copied by Instantiate.
        public static T Prefab<T>(Func<T> make)
        {
            bool was = Runtime.buildingAssets;
            Runtime.buildingAssets = true;
            try { return make(); }
            finally { Runtime.buildingAssets = was; }
        }

        public static void Step(float deltaTime) { Runtime.Frame(deltaTime); }
        public static void Press(KeyCode key) { Input.Queue(key, true); }
        public static void Release(KeyCode key) { Input.Queue(key, false); }
        public static void Type(string text) { Input.typed += text; }

        // Whether the animator holds a trigger the game set and its state machine has not yet taken.
        public static bool Triggered(Animator animator, string trigger) { return animator.triggers.Contains(trigger); }
    }
}
