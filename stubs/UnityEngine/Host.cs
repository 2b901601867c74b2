// Stand-in for the Unity engine: the host's frame loop and the engine's global services (time,
// log, application, screen, preferences), with only the members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Plays the host's part: keeps the scene's objects and runs frames over them.
    /// </summary>
    public static class Host
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Vector2> clicks = new List<Vector2>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static void Register(GameObject g)
        {
            objects.Add(g);
        }

        internal static List<GameObject> Live()
        {
            objects.RemoveAll(g => g.destroyed);
            return new List<GameObject>(objects);
        }

        /// <summary>
        /// Calls a message method of any visibility on a component, if its class has one; true when
        /// it had.
        /// </summary>
        internal static bool Call(Component c, string name, object arg = null)
        {
            string key = c.GetType().FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = c.GetType(); t != null && m == null; t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == name && candidate.GetParameters().Length <= 1)
                        {
                            m = candidate;
                        }
                    }
                }
                methods[key] = m;
            }
            if (m == null)
            {
                return false;
            }
            m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { arg });
            return true;
        }

        /// <summary>
        /// Queues a mouse-down at a screen point, delivered to OnGUI in the next frame.
        /// </summary>
        public static void Click(Vector2 screenPoint)
        {
            clicks.Add(screenPoint);
        }

        private static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> running = new List<MonoBehaviour>();
            foreach (GameObject g in Live())
            {
                if (g.active)
                {
                    foreach (Component c in g.components)
                    {
                        if (c is MonoBehaviour && ((MonoBehaviour)c).enabled)
                        {
                            running.Add((MonoBehaviour)c);
                        }
                    }
                }
            }
            return running;
        }

        private static void Each(string message)
        {
            foreach (MonoBehaviour b in Running())
            {
                if (b != null && b.enabled && b.gameObject.active)
                {
                    Call(b, message);
                }
            }
        }

        /// <summary>
        /// Runs one frame: Start where due, Update, the coroutines, LateUpdate, the cameras'
        /// render, then OnGUI once for each queued click and once to repaint.
        /// </summary>
        public static void RunFrame()
        {
            Time.Advance();
            foreach (MonoBehaviour b in Running())
            {
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            Each("Update");
            foreach (MonoBehaviour b in Running())
            {
                foreach (Coroutine c in b.coroutines.ToArray())
                {
                    c.Step();
                }
                b.coroutines.RemoveAll(c => c.done);
            }
            Each("LateUpdate");
            foreach (GameObject g in Live())
            {
                Camera cam = g.GetComponent<Camera>();
                if (g.active && cam != null && cam.enabled)
                {
                    cam.gameObject.SendMessage("OnPreRender", null, SendMessageOptions.DontRequireReceiver);
                    cam.fogAtLastRender = RenderSettings.fog;
                    cam.gameObject.SendMessage("OnPostRender", null, SendMessageOptions.DontRequireReceiver);
                }
            }
            List<Event> events = clicks.ConvertAll(p => new Event(EventType.MouseDown, p));
            clicks.Clear();
            events.Add(new Event(EventType.Repaint, Vector2.zero));
            foreach (Event e in events)
            {
                Event.current = e;
                GUI.drawn.Clear();
                Each("OnGUI");
            }
        }

        /// <summary>
        /// Empties the scene and the engine's state, as loading a new empty game would.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject g in Live())
            {
                Object.Destroy(g);
            }
            objects.Clear();
            clicks.Clear();
            PlayerPrefs.DeleteAll();
            RenderSettings.fog = false;
            Time.time = 0f;
        }
    }

    public static class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>
        /// Game time moves by this fixed step each frame, so runs repeat.
        /// </summary>
        public static float deltaTime = 0.02f;
        public static float time { get; internal set; }

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance()
        {
            time += deltaTime;
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Every line logged, so a run can be read back.
        /// </summary>
        public static readonly List<string> lines = new List<string>();

        public static void Log(object message)
        {
            lock (lines)
            {
                lines.Add("" + message);
                Console.WriteLine(message);
            }
        }

        public static void LogWarning(object message)
        {
            Log("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Log("Error: " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// False: the game runs as a player, not in the editor.
        /// </summary>
        public static readonly bool isEditor = false;

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }
    }

    public static class Screen
    {
        public static int width = 1024;
        public static int height = 768;
    }

    public static class SystemInfo
    {
        public static string operatingSystem
        {
            get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; }
        }

        public static string graphicsDeviceName = "Stand-in renderer";
        public static int graphicsMemorySize = 0;
    }

    public enum QualityLevel
    {
        Fastest, Fast, Simple, Good, Beautiful, Fantastic
    }

    public static class QualitySettings
    {
        public static QualityLevel currentLevel = QualityLevel.Good;
    }

    /// <summary>
    /// The player's preferences, kept in memory.
    /// </summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public static string GetString(string key, string defaultValue)
        {
            string v;
            return values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void DeleteAll()
        {
            values.Clear();
        }
    }
}
