// Stand-in for the engine's UnityEngine.Object: names, the destroyed-equals-null rule,
// Instantiate (clones a hierarchy and re-points references inside the copy), Destroy and the
// object searches. The engine itself is not here; the host drives it through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, HideInHierarchy = 1 }

    public class Object
    {
        internal bool m_Destroyed;

        string m_Name;

        /// <summary>A component shares the name of its GameObject.</summary>
        public string name
        {
            get => this is Component c && c.gameObjectInternal != null ? c.gameObjectInternal.name : m_Name;
            set { if (this is Component c && c.gameObjectInternal != null) c.gameObjectInternal.name = value; else m_Name = value; }
        }
        public HideFlags hideFlags { get; set; }

        internal static bool IsAlive(Object o) => !(o is null) && !o.m_Destroyed;

        public static implicit operator bool(Object exists) => IsAlive(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x), yAlive = IsAlive(y);
            if (!xAlive || !yAlive) return xAlive == yAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is null ? !IsAlive(this) : ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject go) return (T)(Object)CloneHierarchy(go, null);
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                CloneHierarchy(c.gameObject, map);
                return (T)map[c];
            }
            var copy = (T)original.MemberwiseClone();
            copy.m_Destroyed = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Instantiate(original);
            var t = copy is GameObject g ? g.transform : ((Component)(Object)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        /// <summary>Destruction is carried out at the end of the current frame, as in the engine.</summary>
        public static void Destroy(Object obj)
        {
            if (IsAlive(obj)) EngineHost.pendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsAlive(obj)) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.DestroyNow();
            else obj.m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent == null) go.dontDestroyOnLoad = true;
            else Debug.LogWarning("DontDestroyOnLoad: '" + go.name + "' has a parent, so it is not kept across scene loads");
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>Objects of active GameObjects only, in the order they were made.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in GameObject.all.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T t) found.Add(t);
                foreach (var c in go.components) if (c is T tc && IsAlive(c)) found.Add(tc);
            }
            return found.ToArray();
        }

        // Cloning: a new instance of each component (its field initialisers run, as in the engine),
        // then the serialized fields are copied; references into the cloned hierarchy are re-pointed.
        static GameObject CloneHierarchy(GameObject original, Dictionary<Object, Object> map)
        {
            map ??= new Dictionary<Object, Object>();
            var copy = CloneObjects(original, null, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
            copy.RefreshActive();
            return copy;
        }

        static GameObject CloneObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelfInternal = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            var t = copy.transform;
            t.parentInternal = parent;
            parent?.children.Add(t);
            t.localPosition = original.transform.localPosition;
            t.localRotation = original.transform.localRotation;
            t.localScale = original.transform.localScale;
            foreach (var c in original.components)
            {
                if (c is Transform || !IsAlive(c)) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObjectInternal = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in original.transform.children) CloneObjects(child.gameObject, t, map);
            return copy;
        }

        static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
        {
            if (src is Transform) return;
            for (var type = src.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType ? f.Name.Contains("gameObjectInternal") : !IsSerialized(f)) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, engineType));
                }
            }
        }

        /// <summary>
        /// As the engine's serializer does for a new script: a serialized field that holds no value
        /// gets an empty string, array or list, or a new instance of its serializable class.
        /// </summary>
        internal static void FillSerializedDefaults(object obj, int depth = 0)
        {
            if (depth > 7) return;
            for (var t = obj.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!IsSerialized(f) || f.GetValue(obj) != null) continue;
                    var type = f.FieldType;
                    object value = null;
                    if (type == typeof(string)) value = "";
                    else if (type.IsArray) value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(type);
                    else if (type.IsClass && (type.IsSerializable || type.Assembly == typeof(Object).Assembly) && !type.IsAbstract && !typeof(Object).IsAssignableFrom(type))
                    {
                        // A constructor without parameters, or one that takes only params arrays.
                        var ctor = type.GetConstructors().FirstOrDefault(c => c.GetParameters().All(p => p.IsDefined(typeof(ParamArrayAttribute))));
                        if (ctor == null) continue;
                        value = ctor.Invoke(ctor.GetParameters().Select(p => (object)Array.CreateInstance(p.ParameterType.GetElementType(), 0)).ToArray());
                        FillSerializedDefaults(value, depth + 1);
                    }
                    if (value != null) f.SetValue(obj, value);
                }
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && SerializableType(f.FieldType, true) &&
            ((f.IsPublic && !f.IsNotSerialized) || f.IsDefined(typeof(SerializeField), true));

        static bool SerializableType(Type t, bool allowCollection)
        {
            if (allowCollection && t.IsArray) return SerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && SerializableType(t.GetGenericArguments()[0], false);
            if (t.IsArray || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericType) return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
                t.Assembly == typeof(Object).Assembly || t.IsSerializable;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool keepAll)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return value;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, keepAll), i);
                    return arr;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(CopyValue(item, map, keepAll));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsValueType || !type.IsSerializable || typeof(Delegate).IsAssignableFrom(type)) return keepAll || type.IsValueType ? value : null;
            var copy = Activator.CreateInstance(type, true);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) f.SetValue(copy, CopyValue(f.GetValue(value), map, keepAll));
            return copy;
        }
    }
}
