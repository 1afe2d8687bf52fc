// Stand-in for the Unity player loop: object registry, lifecycle messages, frames, start-up hooks.
// It is the stand-in's host surface: the start and the tests boot and drive the game through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Task> requests = new List<Task>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static List<Component> deferredWake;
        internal static Action afterFrame;
        static readonly List<string> tags = new List<string> { "Untagged", "Respawn", "Finish", "EditorOnly", "MainCamera", "Player", "GameController" };
        /// <summary>The project's tags: Unity's built-in ones and every tag given to an object.</summary>
        public static IReadOnlyList<string> Tags => tags;

        /// <summary>Builds a scene by name; set by the start (see SceneManager.LoadScene).</summary>
        public static Action<string> SceneBuilder;
        /// <summary>The game's data folder, read as Application.dataPath.</summary>
        public static string DataPath;
        public static bool QuitRequested { get; internal set; }
        public static bool RequestsInFlight { get { lock (requests) { requests.RemoveAll(t => t.IsCompleted); return requests.Count > 0; } } }

        internal static void Register(GameObject go)
        {
            all.Add(go);
            roots.Add(go);
            go.sceneOf = SceneManager.GetActiveScene();
        }
        internal static IEnumerable<GameObject> SceneObjects() => all.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToArray();
        internal static int RootIndex(GameObject go) => roots.IndexOf(go);
        internal static void AddTag(string tag)
        {
            if (!tags.Contains(tag)) tags.Add(tag);
        }
        internal static void TrackRequest(Task task)
        {
            lock (requests) requests.Add(task);
        }

        static readonly Dictionary<Type, int> orders = new Dictionary<Type, int>();
        static int Order(Type t) => orders.TryGetValue(t, out int o) ? o : orders[t] = t.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;

        static MethodInfo Message(Type type, string name, int args)
        {
            if (messages.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return messages[(type, name)] = m;
        }

        /// <summary>Calls a message method on a MonoBehaviour or ScriptableObject if it has one; exceptions are logged, as Unity does.</summary>
        internal static void Send(Object target, string name, params object[] args)
        {
            if (!(target is MonoBehaviour || target is ScriptableObject) || target.destroyed) return;
            var m = Message(target.GetType(), name, args.Length);
            if (m == null) return;
            try
            {
                if (m.Invoke(target, args) is IEnumerator routine && name == "Start") ((MonoBehaviour)target).StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        /// <summary>Awake (once) and OnEnable for a component whose object is active.</summary>
        internal static void Wake(Component c)
        {
            if (deferredWake != null) { deferredWake.Add(c); return; }
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour mb && !behaviours.Contains(mb))
                {
                    int order = Order(mb.GetType()), i = behaviours.Count;
                    while (i > 0 && Order(behaviours[i - 1].GetType()) > order) i--;
                    behaviours.Insert(i, mb);
                    pendingStart.Add(mb);
                }
                Send(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        /// <summary>The object and its descendants; activeOnly skips inactive children (the object itself may just have been switched off).</summary>
        static IEnumerable<GameObject> Subtree(GameObject go, bool activeOnly)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray())
                if (!activeOnly || child.gameObject.activeSelf)
                    foreach (var g in Subtree(child.gameObject, activeOnly)) yield return g;
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            // Components added while this runs are woken by AddComponent itself.
            foreach (var c in Subtree(go, true).SelectMany(g => g.components).ToArray())
            {
                if (now) Wake(c);
                else Disable(c);
            }
        }

        static void Disable(Component c)
        {
            if (c is Behaviour b && c.awoken && b.enabled) Send(c, "OnDisable");
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is Transform t) obj = t.gameObject;
            if (obj is GameObject go)
            {
                var tree = Subtree(go, false).ToArray();
                if (go.activeInHierarchy)
                    foreach (var g in Subtree(go, true).ToArray())
                        foreach (var c in g.components.ToArray()) Disable(c);
                foreach (var g in tree)
                    foreach (var c in g.components.ToArray()) Finish(c);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                foreach (var g in tree) { g.destroyed = true; all.Remove(g); roots.Remove(g); }
            }
            else if (obj is Component c)
            {
                if (c.gameObject.activeInHierarchy) Disable(c);
                Finish(c);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Finish(Component c)
        {
            if (c.awoken) Send(c, "OnDestroy");
            if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); behaviours.Remove(mb); pendingStart.Remove(mb); }
            c.destroyed = true;
        }

        /// <summary>Builds a scene with Unity's load order: Awake and OnEnable in execution order once all objects exist.</summary>
        internal static void BuildScene(string name)
        {
            deferredWake = new List<Component>();
            try { SceneBuilder?.Invoke(name); }
            finally
            {
                var woken = deferredWake;
                deferredWake = null;
                foreach (var c in woken.OrderBy(c => Order(c.GetType()))) Wake(c);
            }
        }

        /// <summary>Starts the game: hooks before the scene, the scene, hooks after it.</summary>
        public static void Boot(string sceneName, params Assembly[] assemblies)
        {
            QuitRequested = false;
            RunHooks(assemblies, RuntimeInitializeLoadType.BeforeSceneLoad);
            SceneManager.Load(sceneName);
            RunHooks(assemblies, RuntimeInitializeLoadType.AfterSceneLoad);
        }

        static void RunHooks(Assembly[] assemblies, RuntimeInitializeLoadType when)
        {
            foreach (var m in assemblies.SelectMany(a => a.GetTypes()).SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
                if (m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() is RuntimeInitializeOnLoadMethodAttribute a && a.loadType == when)
                {
                    try { m.Invoke(null, null); }
                    catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
                }
        }

        /// <summary>Runs one frame of 1/60 s. While a web request is in flight it first waits real time for one to finish.</summary>
        public static void Frame()
        {
            Task[] waiting;
            lock (requests) waiting = requests.Where(t => !t.IsCompleted).ToArray();
            // Unity's player loop never blocks on a web request. Here the frame stalls until one
            // request completes, so a coroutine polling it sees progress within a few frames.
            if (waiting.Length > 0) Task.WaitAny(waiting);
            Time.Advance();
            foreach (var mb in pendingStart.ToArray())
                if (mb.isActiveAndEnabled) { pendingStart.Remove(mb); Send(mb, "Start"); }
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Call("FixedUpdate");
                Physics.Step();
            }
            Call("Update");
            Resume(c => c.Ready);
            Call("LateUpdate");
            foreach (var o in destroyQueue.ToArray()) DestroyNow(o);
            destroyQueue.Clear();
            var then = afterFrame;
            afterFrame = null;
            then?.Invoke();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        static void Call(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (!pendingStart.Contains(mb) && mb.isActiveAndEnabled) Send(mb, message);
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in coroutines.ToArray())
                if (!c.done && ready(c)) c.Advance();
        }

        /// <summary>Loads an asset whose serialized fields are set: Awake and OnEnable, as Unity does on load.</summary>
        public static T Load<T>(T asset) where T : ScriptableObject
        {
            Send(asset, "Awake");
            Send(asset, "OnEnable");
            return asset;
        }

        /// <summary>Tears every object down (OnDisable, OnDestroy) and resets the clock: a fresh engine for the next test or start.</summary>
        public static void Reset()
        {
            foreach (var root in roots.ToArray()) DestroyNow(root);
            foreach (var c in coroutines.ToArray()) c.Stop();
            foreach (var g in all.ToArray()) { g.destroyed = true; foreach (var c in g.components) c.destroyed = true; }
            all.Clear(); roots.Clear(); behaviours.Clear(); pendingStart.Clear(); destroyQueue.Clear();
            lock (requests) requests.Clear();
            Resources.registry.Clear();
            SceneManager.ResetScenes();
            Physics.Reset();
            Time.Reset();
            AudioListener.volume = 1f;
            QuitRequested = false;
            SceneBuilder = null;
            afterFrame = null;
        }
    }
}
