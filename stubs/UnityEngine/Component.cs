// Stand-in for the engine's Component, Behaviour and MonoBehaviour: the component lifecycle
// (Awake, OnEnable, Start, OnDisable, OnDestroy), the messages the player loop sends, and
// coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectInternal;
        internal bool awoken, enabledState, started;

        public GameObject gameObject => gameObjectInternal;
        public Transform transform => gameObjectInternal.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

        internal virtual bool IsEnabledSelf => true;

        internal bool isActiveAndEnabled => IsAlive(this) && enabledState;

        internal void RefreshState()
        {
            if (m_Destroyed) return;
            bool active = gameObject.activeInHierarchy;
            if (active && !awoken)
            {
                awoken = true;
                SendMessage("Awake");
                if (m_Destroyed || !gameObject.activeInHierarchy) return;
            }
            bool shouldBeEnabled = active && IsEnabledSelf;
            if (shouldBeEnabled == enabledState) return;
            enabledState = shouldBeEnabled;
            if (shouldBeEnabled)
            {
                EngineHost.Register(this);
                SendMessage("OnEnable");
            }
            else
            {
                SendMessage("OnDisable");
                if (!active) EngineHost.StopCoroutinesOf(this);
            }
        }

        internal void DestroyNow()
        {
            if (m_Destroyed) return;
            if (enabledState)
            {
                enabledState = false;
                SendMessage("OnDisable");
            }
            if (awoken) SendMessage("OnDestroy");
            EngineHost.StopCoroutinesOf(this);
            m_Destroyed = true;
            if (!(this is Transform)) gameObject.components.Remove(this);
        }

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(Component); t = t.BaseType)
                foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == message && !candidate.IsAbstract && candidate.GetParameters().Length == 0) { m = candidate; break; }
            return messages[(type, message)] = m;
        }

        internal bool HasMessage(string message) => this is MonoBehaviour && FindMessage(GetType(), message) != null;

        /// <summary>Calls an engine message; an exception is logged and the loop goes on, as in the engine.</summary>
        internal void SendMessage(string message)
        {
            if (!(this is MonoBehaviour mb)) return;
            var method = FindMessage(GetType(), message);
            if (method == null) return;
            try
            {
                var result = method.Invoke(this, null);
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }
    }

    public class Behaviour : Component
    {
        bool enabledSelf = true;

        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                RefreshState();
            }
        }

        internal override bool IsEnabledSelf => enabledSelf;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield; the player loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("StartCoroutine: '" + name + "' is inactive, so the coroutine does not start");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            EngineHost.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.done = true;
        }

        public void StopAllCoroutines() => EngineHost.StopCoroutinesOf(this);
    }
}
