// Stand-in for the Unity engine (not the engine): the loop the engine runs, with time, input,
// scenes, the application and its log. Host is the stand-in's own: a host program or a test drives
// the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static string sceneToLoad;
        static int frame;

        /// <summary>One frame: Start, Update, coroutines, physics, LateUpdate, destroys, then a scene load.</summary>
        public static void Frame(float deltaTime = 1 / 60f)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Input.NextFrame();
            foreach (MonoBehaviour b in Scripts())
                if (!b.started && b.running)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            Send("Update");
            // Coroutines of an inactive object are skipped and go on once it is active again,
            // unlike Unity, which stops them on deactivation.
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.stopped && !c.done && c.frame != frame && Time.time >= c.resumeAt && c.owner && c.owner.gameObject.activeInHierarchy)
                    Step(c);
            coroutines.RemoveAll(c => c.stopped || c.done || !c.owner);
            // Physics steps once a frame, by the frame's time, after Update and coroutines, unlike
            // Unity, which steps at a fixed interval before Update and calls FixedUpdate, a
            // message this stub never sends.
            Physics.Step(deltaTime);
            Send("LateUpdate");
            foreach (Object o in doomed.ToArray()) DestroyNow(o);
            doomed.Clear();
            if (sceneToLoad != null) LoadScene();
        }

        /// <summary>The game window gains or loses focus.</summary>
        public static void Focus(bool hasFocus)
        {
            foreach (MonoBehaviour b in Scripts())
                if (b.running) Call(b, "OnApplicationFocus", hasFocus);
        }

        /// <summary>Destroys everything and starts afresh, for tests.</summary>
        public static void Reset()
        {
            foreach (GameObject g in GameObject.all.ToArray())
                if (g.transform.parent == null) DestroyNow(g);
            coroutines.Clear();
            doomed.Clear();
            sceneToLoad = null;
            SceneManager.Clear();
            Application.Clear();
            Time.time = Time.deltaTime = 0;
            Input.Clear();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        /// <summary>Characters typed during the next frame.</summary>
        public static void Type(string text) => Input.nextString += text;

        /// <summary>Keys pressed during the next frame; Return and Backspace type their character too.</summary>
        public static void Press(params KeyCode[] keys)
        {
            foreach (KeyCode k in keys)
            {
                Input.nextKeys.Add(k);
                if (k == KeyCode.Return) Type("\r");
                if (k == KeyCode.Backspace) Type("\b");
            }
        }

        /// <summary>A mouse button clicked during the next frame.</summary>
        public static void Click(int button) => Input.nextButtons.Add(button);

        /// <summary>An axis held during the next frame.</summary>
        public static void Axis(string name, float value) => Input.nextAxes[name] = value;

        public static void Mouse(Vector3 position) => Input.mousePosition = position;

        static MonoBehaviour[] Scripts() => GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();

        static void Send(string message)
        {
            foreach (MonoBehaviour b in Scripts())
                if (b.started && b.running) Call(b, message);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a script's method by name as Unity sends its messages; false when it has none.</summary>
        internal static bool Call(MonoBehaviour b, string name, object value = null)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour b) || b.awoken) return;
            b.awoken = true;
            Call(b, "Awake");
            if (b.enabled && b.alive) Call(b, "OnEnable");
        }

        /// <summary>The object and those under it that follow it became active or inactive.</summary>
        internal static void Activate(GameObject g, bool active)
        {
            foreach (Component c in g.components.ToArray())
                if (active) Wake(c);
                else if (c is MonoBehaviour b && b.awoken && b.enabled) Call(b, "OnDisable");
            foreach (Transform child in g.transform.children.ToArray())
                if (child.gameObject.active) Activate(child.gameObject, active);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == owner && c.method == method) c.stopped = true;
        }

        static void Step(Coroutine c)
        {
            c.frame = frame;
            try
            {
                c.done = !c.routine.MoveNext();
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
            }
            c.resumeAt = !c.done && c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        internal static void Doom(Object o)
        {
            if (o && !doomed.Contains(o)) doomed.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToArray()) Kill(c, active);
                g.transform.parent?.children.Remove(g.transform);
                GameObject.all.Remove(g);
            }
            else if (o is Component c && !(c is Transform))
            {
                Kill(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        static void Kill(Component c, bool active)
        {
            if (c is MonoBehaviour b && b.awoken)
            {
                if (active && b.enabled) Call(b, "OnDisable");
                Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        static void LoadScene()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject g in GameObject.all.ToArray())
                if (g.transform.parent == null && !g.keep) DestroyNow(g);
            SceneManager.Loaded(name);
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27 }

    public static class Input
    {
        internal static string nextString = "";
        internal static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        internal static HashSet<int> nextButtons = new HashSet<int>(), buttons = new HashSet<int>();
        internal static Dictionary<string, float> nextAxes = new Dictionary<string, float>(), axes = new Dictionary<string, float>();

        public static string inputString { get; private set; } = "";
        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// A key stays down for one frame only, so GetKey and GetKeyDown agree here; in Unity
        /// GetKey stays true while the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        internal static void NextFrame()
        {
            inputString = nextString;
            (keys, nextKeys, buttons, nextButtons, axes, nextAxes) = (nextKeys, keys, nextButtons, buttons, nextAxes, axes);
            nextString = "";
            nextKeys.Clear();
            nextButtons.Clear();
            nextAxes.Clear();
        }

        internal static void Clear()
        {
            NextFrame();
            NextFrame();
        }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, unlike Unity, which reports the window's.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    /// <summary>Prints to the console's error stream, so that a host's own output stays apart.</summary>
    public static class Debug
    {
        public static void Log(object message) => Application.Log(message?.ToString(), LogType.Log);
        public static void LogError(object message) => Application.Log(message?.ToString(), LogType.Error);
        public static void LogException(Exception exception) => Application.Log(exception.ToString(), LogType.Exception);
    }

    public static class Application
    {
        public static event Action<string, string, LogType> logMessageReceived;
        public static event Action quitting;

        public static bool isPlaying => true;
        public static string dataPath { get; set; } = AppContext.BaseDirectory;

        /// <summary>A folder under HOME, made on use.</summary>
        public static string persistentDataPath
        {
            get
            {
                // This path lacks the company and product subfolders that Unity adds under
                // .config/unity3d on Linux.
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Only raises quitting; unlike in Unity the process does not end, so a host must stop by
        /// itself.
        /// </summary>
        public static void Quit() => quitting?.Invoke();

        /// <summary>
        /// Only logs the address, where Unity opens it in a browser.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);

        internal static void Clear()
        {
            quitting = null;
            logMessageReceived = null;
        }

        internal static void Log(string message, LogType type)
        {
            Console.Error.WriteLine(type == LogType.Log ? message : type + ": " + message);
            logMessageReceived?.Invoke(message, "", type);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static string active = "";

        /// <summary>Raised once a scene has loaded; scenes are not written, so the host builds a scene's objects here.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Host.sceneToLoad = sceneName;

        public static Scene GetActiveScene() => new Scene { name = active };

        internal static void Loaded(string name)
        {
            active = name;
            try
            {
                sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Clear()
        {
            active = "";
            sceneLoaded = null;
        }
    }
}
