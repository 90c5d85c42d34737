// Stand-in for Unity's GameObject (UnityEngine): components, activation, lookup by name and path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool inScene;
        private readonly Transform transformField;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { Engine.AddToScene(this, null); }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AttachComponent(t, false);
            Engine.AddToScene(this, null);
        }

        /// <summary>A GameObject outside the scene until Engine.AddToScene: prefabs and copies in the making.</summary>
        internal GameObject(string name, bool detached)
        {
            this.name = name;
            transformField = new Transform();
            transformField.owner = this;
            components.Add(transformField);
        }

        /// <summary>True for prefabs loaded from Resources: they live outside the scene and get no messages.</summary>
        public bool IsAsset { get; internal set; }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";

        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get { return inScene && activeSelfField && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            Engine.ActiveChanged(this, wasActive);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return AttachComponent(type, inScene); }

        /// <summary>Adds the component and, unless it is a copy's (which brings its own), the ones it requires.</summary>
        internal Component AttachComponent(Type type, bool notify, bool require = true)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (require) foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (needed != null && GetComponent(needed) == null) AttachComponent(needed, notify);
            if (notify) Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var found = new List<Component>();
            Collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect(GameObject g, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !(g.IsAsset ? g.activeSelf : g.activeInHierarchy)) return;
            found.AddRange(g.GetComponents(type));
            foreach (Transform child in g.transform.children) Collect(child.gameObject, type, includeInactive, found);
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>A name finds the first active object of that name; "/A/B" or "A/B" follows a path from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Trim('/').Split('/');
                foreach (GameObject root in Engine.Roots())
                    if (root.name == parts[0] && root.activeInHierarchy)
                    {
                        Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                        if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    }
                return null;
            }
            return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var g = new GameObject(type.ToString());
            g.AddComponent<MeshFilter>().sharedMesh = Mesh.Primitive(type);
            g.AddComponent<MeshRenderer>();
            // In this stub every primitive gets a BoxCollider. Unity instead gives a sphere a
            // SphereCollider, a capsule or cylinder a CapsuleCollider, and a plane or quad a
            // MeshCollider.
            g.AddComponent<BoxCollider>();
            return g;
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
