// Stand-in for the Unity engine (UnityEngine), which can't be had here: only the members that the game's
// scripts and the example call. Player, the stand-in's own class, runs a frame when the host asks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        bool awoken, started;

        object Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        internal void Wake()
        {
            if (!awoken) { awoken = true; Call("Awake"); }
        }

        internal void Tick()
        {
            if (!started) { started = true; Call("Start"); }
            Call("Update");
        }

        public void StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName));
        /// <summary>
        /// Returns nothing, unlike Unity, whose StartCoroutine returns a Coroutine; as in Unity,
        /// the routine runs to its first yield at once.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) => Player.Start(routine);
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal List<MonoBehaviour> Behaviours => components.OfType<MonoBehaviour>().ToList();

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            Player.Objects.Add(this);
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy) (component as MonoBehaviour)?.Wake();
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            activeSelf = value;
            Wake();
        }

        // Awake runs once, when a behaviour's object is first active in the hierarchy.
        void Wake()
        {
            if (!activeInHierarchy) return;
            foreach (MonoBehaviour behaviour in Behaviours) behaviour.Wake();
            foreach (Transform child in transform.children.ToList()) child.gameObject.Wake();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform mParent;
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent
        {
            get => mParent;
            set { mParent?.children.Remove(this); mParent = value; value?.children.Add(this); }
        }

        public Transform GetChild(int index) => children[index];

        public void Rotate(Vector3 eulers)
        {
            Vector3 e = localEulerAngles + eulers;
            localEulerAngles = new Vector3(Wrap(e.x), Wrap(e.y), Wrap(e.z));
        }

        static float Wrap(float angle) => (angle % 360f + 360f) % 360f;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1f;
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0, 1);
    }

    public class Texture2D : Object { }
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Only prints the clip's name, where Unity plays the clip on this source.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Debug.Log("Sound: " + clip.name);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public enum KeyCode { None, Escape }
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor, LinuxPlayer }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == Player.key;
    }

    public static class Time
    {
        internal static double now;
        public static float timeScale = 1f;
        /// <summary>
        /// A fixed step of timeScale/60 per frame, whereas Unity's deltaTime is the measured length
        /// of the last frame, scaled by timeScale.
        /// </summary>
        public static float deltaTime => timeScale / 60f;
        public static float time => (float)now;
    }

    // Kept in a plain text file in the working directory, a key and its value a line.
    public static class PlayerPrefs
    {
        const string Path = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs => prefs ??= File.Exists(Path)
            ? File.ReadAllLines(Path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static string GetString(string key) => Prefs.TryGetValue(key, out string value) ? value : "";
        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Prefs.Clear();
            Save();
        }

        /// <summary>
        /// Each SetString, SetInt and DeleteAll rewrites this whole file, whereas Unity keeps the
        /// keys in the platform's own storage and writes them out on Save or at quit.
        /// </summary>
        static void Save() => File.WriteAllLines(Path, Prefs.Select(p => p.Key + "\t" + p.Value));
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static int loadedLevel;

        public static NetworkReachability internetReachability => NetworkInterface.GetIsNetworkAvailable()
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>
        /// Always LinuxPlayer here, whereas Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url) => Debug.Log("Open URL: " + url);

        public static void Quit()
        {
            Player.Quit = true;
            Debug.Log("Application quit");
        }

        // Scenes are not written: a load only records the scene's index in the host's scene list.
        public static void LoadLevel(int index)
        {
            // The current objects stay in Player.Objects, unlike Unity, where loading a level
            // destroys the current scene's objects and builds the new scene.
            loadedLevel = index;
            Debug.Log("Scene loaded: " + Player.Scenes[index]);
        }

        public static void LoadLevel(string name) => LoadLevel(Array.IndexOf(Player.Scenes, name));

        public static AsyncOperation LoadLevelAsync(string name)
        {
            LoadLevel(name);
            // Already done when returned, unlike Unity, where isDone turns true only after loading
            // over later frames.
            return new AsyncOperation { isDone = true };
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame { }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public class WWW
    {
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }

    // The host's side of the engine: the scene's objects, the scene list, and one frame at a time.
    public static class Player
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static string[] Scenes = { };
        public static bool Quit;
        internal static KeyCode key;
        static int frame;
        static readonly List<Routine> routines = new List<Routine>();

        class Routine
        {
            public IEnumerator body;
            public Func<bool> ready;
            public int frame;
        }

        public static void Reset()
        {
            Objects.Clear();
            routines.Clear();
            Time.now = 0;
            Time.timeScale = 1f;
            Application.loadedLevel = 0;
            Quit = false;
        }

        // One frame of 1/60 s: Start and Update of enabled behaviours on active objects, then coroutines.
        public static void Frame(KeyCode pressed = KeyCode.None)
        {
            frame++;
            key = pressed;
            Time.now += Time.timeScale / 60.0;
            foreach (GameObject go in Objects.ToList())
                foreach (MonoBehaviour behaviour in go.Behaviours)
                    if (behaviour.enabled && go.activeInHierarchy) behaviour.Tick();
            foreach (Routine routine in routines.ToList())
                if (routine.frame < frame && routine.ready()) Step(routine);
            key = KeyCode.None;
        }

        internal static void Start(IEnumerator body)
        {
            Routine routine = new Routine { body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            routine.frame = frame;
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            object yielded = routine.body.Current;
            double until = Time.now + ((yielded as WaitForSeconds)?.seconds ?? 0);
            routine.ready = yielded is AsyncOperation operation ? () => operation.isDone : () => Time.now >= until;
        }
    }
}
