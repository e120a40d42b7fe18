// Stand-in for UnityEngine.GameObject: a named node with a Transform and components, whose
// activation sends Awake, OnEnable and OnDisable as the engine does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool isAsset;
        private bool selfActive = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            transformComponent = new Transform();
            Attach(transformComponent);
            EngineLoop.Register(this);
        }

        public Transform transform => transformComponent;

        /// <summary>
        /// Any int is accepted here, whereas Unity requires a layer from 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf => selfActive;

        public bool activeInHierarchy => selfActive && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (selfActive == value)
                return;
            bool wasActive = activeInHierarchy;
            selfActive = value;
            if (wasActive != activeInHierarchy)
                EngineLoop.HierarchyActivationChanged(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(require.m_Type) == null)
                    AddComponent(require.m_Type);
            if (typeof(Transform).IsAssignableFrom(type))
                return transformComponent.Replace(type);
            var component = (Component)Activator.CreateInstance(type, true);
            Cloner.FillDefaults(component);
            Attach(component);
            if (activeInHierarchy)
                EngineLoop.Awaken(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
            EngineLoop.Register(component);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        internal Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && IsAlive(c));

        public T[] GetComponents<T>() => components.Where(c => IsAlive(c)).OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(go => go.GetComponents<T>()).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => Walk(includeInactive).SelectMany(go => go.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);

        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy)
                    continue;
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        /// <summary>This object and its descendants, depth first; inactive branches only when asked.</summary>
        internal IEnumerable<GameObject> Walk(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                yield break;
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var go in child.gameObject.Walk(includeInactive))
                    yield return go;
        }
    }
}
