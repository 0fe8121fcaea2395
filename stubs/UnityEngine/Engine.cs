// Stand-in for the game engine (UnityEngine): the frames that run the scripts, which the host calls through
// Engine, and the engine's static services that the scripts call. Nothing is drawn or heard.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: the scene's objects and a frame.
    /// </summary>
    public static class Engine
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<(MonoBehaviour behaviour, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        /// <summary>
        /// Empties the scene for a new one.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            invokes.Clear();
            coroutines.Clear();
            Resources.assets.Clear();
            Input.Reset();
            Time.time = 0;
            Application.quitRequested = false;
        }

        /// <summary>
        /// Takes an object and its children out of the scene, to serve as an original that is copied and
        /// never runs.
        /// </summary>
        public static GameObject Prefab(GameObject original)
        {
            objects.RemoveAll(Tree(original).Contains);
            return original;
        }

        internal static List<GameObject> Tree(GameObject root) =>
            root.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(root).ToList();

        internal static void Enter(GameObject root)
        {
            var entering = Tree(root);
            objects.AddRange(entering);
            entering.SelectMany(g => g.components).ToList().ForEach(c => Call(c, "Awake"));
        }

        internal static void Call(object target, string method) =>
            target.GetType().GetMethod(method, Flags, Type.EmptyTypes)?.Invoke(target, null);

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            foreach (var b in Live().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Live().Where(b => b.started))
                Call(b, "Update");
            foreach (var due in invokes.Where(i => i.time <= Time.time).ToList())
            {
                invokes.Remove(due);
                if (objects.Contains(due.behaviour.gameObject))
                    Call(due.behaviour, due.method);
            }
            foreach (var routine in coroutines.ToList())
                if (!routine.MoveNext())
                    coroutines.Remove(routine);
            Live().ForEach(b => b.Advance(deltaTime));
            Live().ForEach(b => Call(b, "LateUpdate"));
            foreach (var gone in doomed.ToList())
            {
                gone.transform.parent?.children.Remove(gone.transform);
                objects.RemoveAll(Tree(gone).Contains);
            }
            doomed.Clear();
        }

        /// <summary>
        /// The enabled behaviours of the active objects.
        /// </summary>
        static List<Behaviour> Live() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Behaviour>().Where(b => b.enabled).ToList();
    }

    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public enum KeyCode { None, Escape }

    /// <summary>
    /// The host sets the pointer, the left button, the touches and a key; the frame sees a press or a
    /// release in the first frame after it.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static int touchCount;
        public static bool mouseHeld;
        public static KeyCode keyPressed;

        static bool held, down, up;
        static KeyCode key;

        internal static void Reset()
        {
            mouseHeld = held = false;
            touchCount = 0;
        }

        internal static void NextFrame()
        {
            down = mouseHeld && !held;
            up = !mouseHeld && held;
            held = mouseHeld;
            key = keyPressed;
            keyPressed = KeyCode.None;
        }

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetKeyDown(KeyCode code) => code != KeyCode.None && code == key;
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// Set by Quit, for the host to end.
        /// </summary>
        public static bool quitRequested;

        public static void Quit()
        {
            quitRequested = true;
        }

        /// <summary>
        /// The scripts and their plug-ins are built for an Android device.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>
        /// The engine makes its data folder itself.
        /// </summary>
        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "data")).FullName;

        public static string dataPath => AppContext.BaseDirectory;
    }

    /// <summary>
    /// What the host registered under each name.
    /// </summary>
    public static class Resources
    {
        public static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path) => assets.TryGetValue(path, out var asset) ? asset : null;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static float value => (float)random.NextDouble();

        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 600;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
