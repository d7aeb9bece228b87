// Stand-in for the engine's GameObject: components, activation, tag and layer, and the scene the
// object belongs to.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfInternal = true;
        internal bool dontDestroyOnLoad;
        internal int scene;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            scene = SceneManagement.SceneManager.sceneForNewObjects;
            var t = new Transform { gameObjectInternal = this };
            components.Add(t);
            all.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf => activeSelfInternal;
        public bool activeInHierarchy => activeSelfInternal && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string tag) => this.tag == tag;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        internal Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var needed in new[] { req.m_Type0, req.m_Type1 })
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
            var c = (Component)Activator.CreateInstance(type, true);
            FillSerializedDefaults(c);
            c.gameObjectInternal = this;
            components.Add(c);
            c.RefreshState();
            return c;
        }

        internal Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c) && IsAlive(c));

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.components) if (c is T t && IsAlive(c)) found.Add(t);
            foreach (var child in go.transform.children.ToArray()) Collect(child.gameObject, found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        public void SetActive(bool value)
        {
            if (activeSelfInternal == value) return;
            activeSelfInternal = value;
            RefreshActive();
        }

        /// <summary>Brings Awake, OnEnable and OnDisable in line with the activation of this subtree.</summary>
        internal void RefreshActive()
        {
            if (m_Destroyed) return;
            foreach (var c in components.ToArray()) c.RefreshState();
            foreach (var child in transform.children.ToArray()) child.gameObject.RefreshActive();
        }

        internal void DestroyNow()
        {
            if (m_Destroyed) return;
            foreach (var child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in components.ToArray()) c.DestroyNow();
            transform.parent?.children.Remove(transform);
            m_Destroyed = true;
            all.Remove(this);
        }
    }
}
