// Stands in for the Unity engine (4.x API): the frame loop, messages, coroutines, Invoke, scene loads
// and the small static services (Time, Application, PlayerPrefs, Input, Debug, Random).
// Host is the stand-in's own entry for the program that plays the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool loading;
        internal static int pendingLoad = -1;
        static float fixedTime;
        public static bool quit;
        public static event Action reset;

        class Routine { public MonoBehaviour owner; public IEnumerator body; public float until; public int frame; }

        public static IEnumerable<GameObject> Active => objects.Where(g => g.activeInHierarchy);
        public static GameObject Find(string name) => Active.FirstOrDefault(g => g.name == name);
        public static void Scene(string name, Action build) => scenes.Add((name, build));
        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.name == name);

        /// <summary>Clears every object, scene, timer and setting, as a new start of the program.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) Kill(g);
            objects.Clear(); behaviours.Clear(); destroyQueue.Clear(); invokes.Clear(); routines.Clear(); scenes.Clear();
            pendingLoad = -1; fixedTime = 0; quit = false;
            Time.time = Time.deltaTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            Input.acceleration = Vector3.zero;
            Random.seed = 1;
            PlayerPrefs.DeleteAll();
            reset?.Invoke();
        }

        /// <summary>One frame of dt seconds: Start, the fixed steps and physics, Update, coroutines,
        /// Invoke, LateUpdate, then destroys and a pending scene load.</summary>
        public static void Frame(float dt)
        {
            Time.frameCount++;
            foreach (var b in Live().Where(b => !b.started)) { b.started = true; Call(b, "Start"); }
            Time.time += dt * Time.timeScale;
            fixedTime += dt * Time.timeScale;
            Time.deltaTime = Time.fixedDeltaTime;
            for (; fixedTime >= Time.fixedDeltaTime - 1e-5f; fixedTime -= Time.fixedDeltaTime)
            {
                foreach (var b in Live()) Call(b, "FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt * Time.timeScale;
            foreach (var b in Live()) Call(b, "Update");
            foreach (var r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.frame < Time.frameCount && Time.time >= r.until && !Advance(r)) routines.Remove(r);
            }
            foreach (var i in invokes.Where(i => Time.time >= i.at).ToList())
            {
                invokes.Remove(i);
                if (i.owner) Call(i.owner, i.method);
            }
            foreach (var b in Live()) Call(b, "LateUpdate");
            foreach (var o in destroyQueue.ToList()) Kill(o);
            destroyQueue.Clear();
            if (pendingLoad >= 0) Load();
        }

        static void Load()
        {
            int index = pendingLoad;
            pendingLoad = -1;
            foreach (var g in objects.ToList()) if (!Root(g).keep) Kill(g);
            Application.loadedLevel = index;
            Application.loadedLevelName = scenes[index].name;
            Console.WriteLine("[scene] " + scenes[index].name);
            Build(scenes[index].build);
        }

        static GameObject Root(GameObject g) => g.transform.parent == null ? g : Root(g.transform.parent.gameObject);

        /// <summary>Creates objects as a scene load does: every field is set before Awake and
        /// OnEnable reach the new behaviours.</summary>
        internal static void Build(Action build)
        {
            if (loading) { build(); return; }
            int first = behaviours.Count;
            loading = true;
            try { build(); } finally { loading = false; }
            foreach (var b in behaviours.Skip(first).ToList())
                if (b && b.gameObject.activeInHierarchy) Enable(b);
        }

        static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                foreach (var c in g.transform.children.ToList()) Kill(c.gameObject);
                foreach (var c in g.components) c.destroyed = true;
                g.transform.parent = null;
                objects.Remove(g);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
            o.destroyed = true;
            behaviours.RemoveAll(b => b.destroyed);
        }

        static List<MonoBehaviour> Live() => behaviours.Where(b => b.awoken && b && b.gameObject.activeInHierarchy).ToList();

        internal static void Enable(MonoBehaviour b)
        {
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            Call(b, "OnEnable");
        }

        internal static void Send(GameObject g, string message, object argument)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, message, argument);
        }

        /// <summary>Calls a message on the most derived class that declares it, public or not.</summary>
        internal static void Call(MonoBehaviour b, string name, params object[] arguments)
        {
            if (!messages.TryGetValue((b.GetType(), name), out var m))
            {
                for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[(b.GetType(), name)] = m;
            }
            if (m == null) return;
            try
            {
                if (m.Invoke(b, m.GetParameters().Length == 0 ? null : arguments) is IEnumerator routine) StartCoroutine(b, routine);
            }
            catch (TargetInvocationException e) { Console.WriteLine("[exception] " + e.InnerException); }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Advance(r)) routines.Add(r);
        }

        static bool Advance(Routine r)
        {
            (r.body.Current as WWW)?.Wait();
            if (!r.body.MoveNext()) return false;
            r.frame = Time.frameCount;
            r.until = r.body.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            return true;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class SerializeField : Attribute { }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1, fixedDeltaTime = 0.02f;
        public static int frameCount;
    }

    public static class Application
    {
        public static int loadedLevel;
        public static string loadedLevelName;
        public static void LoadLevel(string name) => Host.pendingLoad = Host.SceneIndex(name);
        public static void LoadLevel(int index) => Host.pendingLoad = index;
        public static void Quit() { Console.WriteLine("[quit]"); Host.quit = true; }
        /// <summary>
        /// Only prints the address, unlike Unity, which opens it with the device's browser.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("[open url] " + url);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public static class Input
    {
        /// <summary>The device's tilt; the host sets it.</summary>
        public static Vector3 acceleration;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1 here and again by Host.Reset, so every run draws the same numbers. In
        /// Unity the seed differs from run to run.
        /// </summary>
        static System.Random random = new System.Random(1);
        /// <summary>
        /// The seed here can only be set, while Unity's can also be read.
        /// </summary>
        public static int seed { set => random = new System.Random(value); }
        public static int Range(int min, int max) => random.Next(min, max);
    }
}
