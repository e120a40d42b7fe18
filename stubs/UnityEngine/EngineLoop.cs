// Host side of the engine stand-in (not engine API): the scene registry, the frame loop that
// sends Start, Update and LateUpdate and resumes coroutines, end-of-frame destruction, and the
// setters a host needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Func<bool>> tickers = new List<Func<bool>>();
        private static bool sessionStarted;

        /// <summary>Every log line written through Debug, in order.</summary>
        public static readonly List<(LogType type, string message)> Log = new List<(LogType, string)>();

        /// <summary>Every ray and line drawn through Gizmos or Debug, in order.</summary>
        public static readonly List<(Vector3 from, Vector3 to, Color color)> DrawnLines = new List<(Vector3, Vector3, Color)>();

        /// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, end of frame, destruction.</summary>
        public static void Frame(float deltaTime)
        {
            StartSession();
            Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
            Time.time += deltaTime;
            // realtimeSinceStartup advances only by the given deltaTime, not by the wall clock as
            // in Unity.
            Time.realtimeSinceStartup += deltaTime;
            Time.frameCount++;

            for (var pending = Pending(); pending.Count > 0; pending = Pending())
                foreach (var c in pending)
                {
                    c.started = true;
                    Messages.Send(c, "Start");
                }
            // No FixedUpdate is ever sent here, unlike Unity; a coroutine yielding
            // WaitForFixedUpdate matches the default case in Ready and resumes on the next frame.
            Send("Update");
            foreach (var ticker in tickers.ToArray())
                if (!ticker())
                    tickers.Remove(ticker);
            ResumeCoroutines(false);
            Send("LateUpdate");
            ResumeCoroutines(true);
            DestroyQueued();
        }

        /// <summary>Destroys every object at once and clears the engine's state, for a fresh scene.</summary>
        public static void Reset()
        {
            // Destroying can create objects (a teardown reaching a lazily made helper), so this
            // repeats until the scene stays empty.
            for (int round = 0; round < 10 && gameObjects.Count > 0; round++)
            {
                destroyQueue.AddRange(gameObjects.Where(go => go.transform.parent == null));
                DestroyQueued();
            }
            foreach (var go in gameObjects)
                go.destroyed = true;
            gameObjects.Clear();
            components.Clear();
            coroutines.Clear();
            tickers.Clear();
            Resources.assets.Clear();
            RenderTexture.active = null;
            SceneManagement.SceneManager.Reset();
            UnityEditor.AssetDatabase.Reset();
            Input.axes.Clear();
            Log.Clear();
            DrawnLines.Clear();
            Time.Reset();
            // After Reset the screen is a fixed 1920 by 1080 and the platform LinuxPlayer,
            // whatever machine runs it, where Unity reports the real display and platform.
            Screen.width = 1920;
            Screen.height = 1080;
            Application.platform = RuntimePlatform.LinuxPlayer;
            sessionStarted = false;
        }

        public static void SetScreenSize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        public static void SetAxis(string axisName, float value) => Input.axes[axisName] = value;

        public static void SetResource(string path, Object asset) => Resources.assets[path] = asset;

        public static void SetPlatform(RuntimePlatform platform) => Application.platform = platform;

        public static void SetDataPath(string path) => Application.dataPath = path;

        /// <summary>Makes an object that stands for a prefab asset: it gets no messages and is not in the scene.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.isAsset = true;
            return go;
        }

        internal static void Write(LogType type, object message)
        {
            Log.Add((type, message?.ToString()));
            (type == LogType.Log ? Console.Out : Console.Error).WriteLine($"[{type}] {message}");
        }

        internal static void AddTicker(Func<bool> ticker) => tickers.Add(ticker);

        internal static IEnumerable<GameObject> SceneObjects() => gameObjects.Where(go => Object.IsAlive(go) && !IsAsset(go)).ToArray();

        internal static bool IsAsset(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (t.gameObject.isAsset)
                    return true;
            return false;
        }

        internal static void Register(GameObject go)
        {
            StartSession();
            gameObjects.Add(go);
        }

        internal static void Register(Component component) => components.Add(component);

        /// <summary>Awake, then OnEnable when enabled; only once an object is active in the scene.</summary>
        internal static void Awaken(Component component)
        {
            if (component.awakened || IsAsset(component.gameObject))
                return;
            component.awakened = true;
            Messages.Send(component, "Awake");
            if (Object.IsAlive(component) && component.gameObject.activeInHierarchy && (!(component is Behaviour b) || b.enabled))
                Messages.Send(component, "OnEnable");
        }

        internal static void HierarchyActivationChanged(GameObject root, bool active)
        {
            if (!IsAsset(root))
                ActivationChanged(root, active);
        }

        private static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var c in go.components.ToArray())
            {
                if (active && !c.awakened)
                    Awaken(c);
                else if (c is Behaviour b && b.enabled && c.awakened)
                {
                    if (!active && c is MonoBehaviour mb)
                        StopCoroutines(mb);
                    Messages.Send(c, active ? "OnEnable" : "OnDisable");
                }
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    ActivationChanged(child.gameObject, active);
        }

        internal static void ScheduleDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
                destroyQueue.Add(obj);
        }

        private static List<Component> Pending() => components
            .Where(c => !c.started && c.awakened && Object.IsAlive(c) && c is MonoBehaviour mb && mb.isActiveAndEnabled)
            .ToList();

        private static void Send(string message)
        {
            foreach (var c in components.ToArray())
                if (c.started && c is MonoBehaviour mb && mb.isActiveAndEnabled)
                    Messages.Send(c, message);
        }

        private static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (Object.IsAlive(obj))
                    DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            destroyQueue.Remove(obj);
            if (obj is GameObject go)
                DestroyHierarchy(go);
            else if (obj is Component c && c.owner != null)
                DestroyComponent(c, c.gameObject.activeInHierarchy);
            else
                obj.destroyed = true;
        }

        /// <summary>
        /// As the engine does: the whole hierarchy is disabled first, then every component gets
        /// OnDestroy.
        /// </summary>
        private static void DestroyHierarchy(GameObject go)
        {
            var all = go.Walk(true).ToArray();
            if (go.activeInHierarchy)
                foreach (var c in go.Walk(false).SelectMany(g => g.components).ToArray())
                    if (c.awakened && c is Behaviour b && b.enabled)
                        Messages.Send(c, "OnDisable");
            foreach (var c in all.SelectMany(g => g.components).Where(c => !(c is Transform)).ToArray())
                DestroyComponent(c, false);
            go.transform.Detach();
            foreach (var g in all)
            {
                g.transform.destroyed = true;
                g.destroyed = true;
                gameObjects.Remove(g);
                components.Remove(g.transform);
            }
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c.awakened)
            {
                if (active && c is Behaviour b && b.enabled)
                    Messages.Send(c, "OnDisable");
                Messages.Send(c, "OnDestroy");
            }
            if (c is MonoBehaviour mb)
                StopCoroutines(mb);
            c.destroyed = true;
            c.gameObject.components.Remove(c);
            components.Remove(c);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner))
                c.done = true;
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (!c.done && (!Object.IsAlive(c.owner) || !c.owner.gameObject.activeInHierarchy))
                    c.done = true;
                if (!c.done && Ready(c, endOfFrame))
                    Step(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        private static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (endOfFrame)
                return c.waitingFor is WaitForEndOfFrame;
            if (c.steppedFrame >= Time.frameCount)
                return false;
            switch (c.waitingFor)
            {
                case WaitForEndOfFrame _:
                    return false;
                case WaitForSeconds _:
                    return Time.time >= c.resumeTime;
                case Coroutine other:
                    return other.done;
                case IEnumerator wait:
                    return !wait.MoveNext();
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        private static void Step(Coroutine c)
        {
            c.steppedFrame = Time.frameCount;
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
                return;
            }
            c.waitingFor = c.routine.Current;
            if (c.waitingFor is WaitForSeconds wait)
                c.resumeTime = Time.time + wait.seconds;
            else if (c.waitingFor is IEnumerator nested && !(nested is CustomYieldInstruction))
                c.waitingFor = StartCoroutine(c.owner, nested);
            else if (c.waitingFor is CustomYieldInstruction custom && !custom.keepWaiting)
                c.waitingFor = null;
        }

        private static void StartSession()
        {
            if (sessionStarted)
                return;
            sessionStarted = true;
            // Every loaded assembly built on the engine is searched, as the engine does before the
            // first scene loads.
            var methods = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a.GetReferencedAssemblies().Any(r => r.Name == typeof(EngineLoop).Assembly.GetName().Name))
                .SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute)));
            // Every static method marked with the attribute runs here, at the first Frame or the
            // first GameObject made, with its load type never read and in no set order; Unity runs
            // each at the stage its load type names, by default after the first scene has loaded.
            foreach (var method in methods.ToArray())
                method.Invoke(null, null);
        }
    }

    /// <summary>Finds a message by name from the most derived type up, as the engine does, and sends it.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        public static void Send(Object target, string message)
        {
            var type = target.GetType();
            if (!cache.TryGetValue((type, message), out var method))
            {
                for (var t = type; method == null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                cache[(type, message)] = method;
            }
            if (method == null)
                return;
            try
            {
                // Any message whose method returns an IEnumerator is started as a coroutine here,
                // Update and Awake included, whereas Unity does this only for some messages such
                // as Start.
                if (method.Invoke(target, null) is IEnumerator routine && target is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
