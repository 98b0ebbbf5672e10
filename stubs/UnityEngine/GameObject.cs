// Stand-in for the Unity engine's GameObject: components by type and type name, active flags,
// Find by name and path, and the copy that Instantiate makes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset;        // part of a loaded bundle: not in the scene until instantiated
        bool activeSelf = true;
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isAsset = AssetBundle.building;
            AddComponent(typeof(Transform));
            PlayerLoop.gameObjects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }

        public bool active
        {
            get { return activeSelf; }
            set
            {
                bool was = activeSelf;
                activeSelf = value;
                if (value && !was) PlayerLoop.Activated(this);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            active = state;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
        }

        internal bool inScene { get { return !isAsset && !destroyed; } }

        public Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.attachedTo = this;
            // As Unity's serializer does, a component's public GUIStyle fields start with styles of their own.
            foreach (System.Reflection.FieldInfo f in componentType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                if (f.FieldType == typeof(GUIStyle) && f.GetValue(c) == null) f.SetValue(c, new GUIStyle());
            components.Add(c);
            PlayerLoop.Added(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className) { return AddComponent(PlayerLoop.FindType(className)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }

        public Component GetComponentInChildren(Type type)
        {
            Component[] all = GetComponentsInChildren(type);
            return all.Length > 0 ? all[0] : null;
        }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, found);
            return found.ToArray();
        }
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GetComponentsInChildren(typeof(T)).Cast<T>().ToArray();
        }
        void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (!activeSelf && !includeInactive) return;
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            foreach (Transform child in transform.children) child.gameObject.Collect(type, includeInactive, found);
        }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

        // Finds an active object of the scene by name, or by path from a root ("a/b", "/a/b").
        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (GameObject root in PlayerLoop.gameObjects.ToArray())
                {
                    if (!root.inScene || root.transform.parent != null || root.name != parts[0]) continue;
                    Transform t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
                    if (t != null && t.gameObject.activeSelf) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in PlayerLoop.gameObjects.ToArray())
                if (go.inScene && go.activeSelf && go.name == name) return go;
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            // Every primitive gets a MeshCollider here; Unity gives a cube a BoxCollider, a sphere
            // a SphereCollider and a capsule or cylinder a CapsuleCollider, keeping the
            // MeshCollider for the plane.
            go.AddComponent<MeshCollider>();
            return go;
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components) c.destroyed = true;
            destroyed = true;
            transform.SetParentInternal(null);
            PlayerLoop.gameObjects.Remove(this);
        }

        // Deep copy of this tree into the scene; references inside the tree point at the copies.
        internal GameObject Copy(Transform parent)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(parent, map);
            foreach (Object o in map.Values)
                if (o is Component c && !(c is Transform)) RemapFields(c, map);
            foreach (Object o in map.Values)
                if (o is Component c) PlayerLoop.Added(c);
            return copy;
        }

        GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            bool building = AssetBundle.building;
            AssetBundle.building = false;
            GameObject copy = new GameObject(name);
            AssetBundle.building = building;
            copy.layer = layer;
            copy.activeSelf = activeSelf;
            map[this] = copy;
            Transform t = transform, ct = copy.transform;
            map[t] = ct;
            ct.localPosition = t.localPosition;
            ct.localRotation = t.localRotation;
            ct.localScale = t.localScale;
            if (parent != null) ct.SetParentInternal(parent);
            for (int i = 1; i < components.Count; i++)
            {
                Component c = (Component)components[i].CloneShallow();
                c.attachedTo = copy;
                c.started = false;
                c.awoken = false;
                copy.components.Add(c);
                map[components[i]] = c;
            }
            foreach (Transform child in t.children.ToArray()) child.gameObject.CopyTree(ct, map);
            return copy;
        }
    }
}
