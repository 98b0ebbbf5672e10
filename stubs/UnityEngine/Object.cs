// Stand-in for the Unity engine's Object: names, destroyed-is-null comparison, Destroy,
// DontDestroyOnLoad and Instantiate as a copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;
        internal bool keepOnLoad;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            PlayerLoop.ScheduleDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (ReferenceEquals(obj, null)) return;
            obj.DestroyNow();
        }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
            else if (target != null) target.keepOnLoad = true;
        }

        // The active objects of the scene, or their components, of the type.
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in PlayerLoop.gameObjects.ToArray())
            {
                if (!go.inScene || !go.active) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go) return go.Copy(null);
            if (original is Component c) return c.gameObject.Copy(null).GetComponent(c.GetType());
            // A plain Object is copied field by field, so its reference fields stay shared with
            // the original and its name is kept unchanged, whereas Unity copies the serialized
            // data and appends "(Clone)" to the name.
            Object copy = (Object)original.MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
            if (go != null)
            {
                go.transform.position = position;
                go.transform.rotation = rotation;
            }
            return copy;
        }

        internal Object CloneShallow() { return (Object)MemberwiseClone(); }

        // Points references into the copied tree at their copies, as the engine does for
        // serialized fields; [Serializable] classes and arrays are copied on the way.
        internal static object Remap(object value, Dictionary<Object, Object> map, Type fieldType)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            Type t = value.GetType();
            if (t.IsArray && value is Array arr)
            {
                Type et = t.GetElementType();
                if (et.IsPrimitive || et == typeof(string)) return arr.Clone();
                Array copy = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map, et), i);
                return copy;
            }
            if (t.IsClass && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Delegate).IsAssignableFrom(t))
            {
                object copy = CloneMethod.Invoke(value, null);
                RemapFields(copy, map);
                return copy;
            }
            return value;
        }

        static readonly MethodInfo CloneMethod = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static void RemapFields(object target, Dictionary<Object, Object> map)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                // Every instance field except readonly ones is remapped here, private and
                // [NonSerialized] fields included, whereas Unity carries over only the fields it
                // serializes.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.FieldType.IsValueType || f.FieldType == typeof(string) || f.IsInitOnly) continue;
                    object v = f.GetValue(target);
                    object r = Remap(v, map, f.FieldType);
                    if (!ReferenceEquals(v, r)) f.SetValue(target, r);
                }
            }
        }
    }
}
