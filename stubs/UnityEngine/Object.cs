// Stand-in for Unity's Object (UnityEngine): names, destroyed-equals-null, Instantiate as a deep copy, Destroy, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        private static int nextId = 1;
        private readonly int id = nextId++;
        private string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }

        public override int GetHashCode() { return id; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            t?.SetParent(parent, false);
            return copy;
        }

        /// <summary>A deep copy of the object's hierarchy and its components' fields; references inside the
        /// copied hierarchy point at the copies. Awake and OnEnable run once the whole copy is made.</summary>
        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.Clone(go, go.name + "(Clone)");
            if (original is Component c)
            {
                GameObject copy = Cloner.Clone(c.gameObject, c.gameObject.name + "(Clone)");
                int index = c.gameObject.components.IndexOf(c);
                return copy.components[index];
            }
            Object plain = (Object)Cloner.CopyPlain(original, new Dictionary<object, object>());
            plain.name = original.name + "(Clone)";
            return plain;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            Engine.ScheduleDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// The flag is ignored; Unity refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (obj != null) Engine.DestroyNow(obj); }
        /// <summary>
        /// Empty here, so nothing is kept apart from scene loads; in Unity the object and its
        /// hierarchy survive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject g in Engine.SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(g);
                foreach (Component c in g.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }
    }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }

    /// <summary>Copies objects the way Instantiate does: serialized fields (public or [SerializeField]),
    /// with references into the copied hierarchy remapped to their copies.</summary>
    internal static class Cloner
    {
        internal static GameObject Clone(GameObject original, string name)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyHierarchy(original, map, null);
            copy.name = name;
            foreach (var pair in map.ToList())
                if (pair.Key is Component oc && !(oc is Transform)) CopyFields(oc, pair.Value, map);
            foreach (object c in map.Values) (c as Component)?.Deserialized();
            // As in Unity, the copy stands at the scene's root where the original stands in the world.
            if (original.transform.parent != null && !original.IsAsset)
            {
                copy.transform.localPosition = original.transform.position;
                copy.transform.localRotation = original.transform.rotation;
                copy.transform.localScale = original.transform.lossyScale;
            }
            Engine.AddToScene(copy, null);
            return copy;
        }

        private static GameObject CopyHierarchy(GameObject original, Dictionary<object, object> map, Transform parent)
        {
            var copy = new GameObject(original.name, true);
            map[original] = copy;
            copy.activeSelfField = original.activeSelf;
            copy.layer = original.layer;
            copy.tag = original.tag;
            Transform t = copy.transform, ot = original.transform;
            map[ot] = t;
            t.localPosition = ot.localPosition; t.localRotation = ot.localRotation; t.localScale = ot.localScale;
            if (parent != null) t.AttachTo(parent);
            foreach (Component oc in original.components)
            {
                if (oc is Transform) continue;
                Component c = copy.AttachComponent(oc.GetType(), false, false);
                map[oc] = c;
            }
            foreach (Transform child in ot.children.ToList())
                CopyHierarchy(child.gameObject, map, t);
            return copy;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            // The stand-in's own components keep their state in private fields: all of it is copied.
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null || f.DeclaringType.Assembly == typeof(Object).Assembly;
        }

        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                if (IsSerialized(f)) f.SetValue(to, CopyValue(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabledField = b.enabledField;
        }

        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            Type type = value.GetType();
            if (value is Object) return value;
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && type.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsSerializable && !(value is IEnumerable)) return CopyPlain(value, map);
            return value;
        }

        internal static object CopyPlain(object value, Dictionary<object, object> map)
        {
            object copy = Activator.CreateInstance(value.GetType(), true);
            map[value] = copy;
            for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly) f.SetValue(copy, value is Object && !IsSerialized(f) ? f.GetValue(value) : CopyValue(f.GetValue(value), map));
            return copy;
        }
    }
}
