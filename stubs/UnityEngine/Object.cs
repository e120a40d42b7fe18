// Stand-in for UnityEngine.Object and ScriptableObject: identity, destroyed-equals-null, Destroy,
// Instantiate and the Find helpers, over the scene kept by EngineLoop.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Gives objects ids from a shared counter and makes destroyed ones equal null; Destroy and
    /// DestroyImmediate pass live objects to EngineLoop, a delayed Destroy polls Time.time in a
    /// ticker, the Find helpers walk EngineLoop's scene, and Instantiate goes through Cloner.
    /// </summary>
    public class Object
    {
        private static int nextInstanceId;
        private readonly int instanceId = ++nextInstanceId;
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            // In this stub the name stays readable after the object is destroyed, unlike Unity,
            // which throws on that access.
            get => objectName;
            set => objectName = value;
        }

        public int GetInstanceID() => instanceId;

        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x), yAlive = IsAlive(y);
            if (!xAlive || !yAlive)
                return !xAlive && !yAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => IsAlive(exists);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && !IsAlive(this);

        public override int GetHashCode() => instanceId;

        public override string ToString() => $"{name} ({GetType().Name})";

        /// <summary>Takes effect at the end of the frame, as in the engine.</summary>
        public static void Destroy(Object obj)
        {
            if (IsAlive(obj))
                EngineLoop.ScheduleDestroy(obj);
        }

        /// <summary>Takes effect at once, in edit mode as well.</summary>
        public static void DestroyImmediate(Object obj)
        {
            if (IsAlive(obj))
                EngineLoop.DestroyNow(obj);
        }

        /// <summary>Destroys the object once t seconds of game time have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            var at = Time.time + t;
            EngineLoop.AddTicker(() =>
            {
                if (Time.time < at)
                    return true;
                Destroy(obj);
                return false;
            });
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>(false).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);

        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            var found = new List<T>();
            foreach (var go in EngineLoop.SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                    continue;
                if (go is T t)
                    found.Add(t);
                foreach (var c in go.components)
                    if (c is T tc && IsAlive(c))
                        found.Add(tc);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, false, default, default);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => Cloner.Clone(original, parent, true, position, rotation);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = (T)Activator.CreateInstance(typeof(T), true);
            Cloner.FillDefaults(instance);
            instance.name = typeof(T).Name;
            Messages.Send(instance, "Awake");
            Messages.Send(instance, "OnEnable");
            return instance;
        }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
    }
}
