// Stand-in for the Unity engine's Application, AssetBundle and Resources. Scenes are not
// written: LoadLevel records the level and drops the objects not kept by DontDestroyOnLoad.
// An asset bundle is a short text file (missing art is a blank placeholder):
//   AssetBundle                      first line, marks the file as a bundle
//   Main                             the main object; every path starts with its name
//   Main/DropBox : SomeDropBox_Mono  a GameObject by path, then the components that it gets
//                                    (after the first ':' that a space follows; names may hold ':')
// Loading builds that tree and fills each component's serialized fields (public fields and the
// [Serializable] classes inside them) with the child of the field's name where there is one,
// else with a blank object of the field's type. "name[N]" after the components, as in
// "Main/DropBox : Box clips[3]", gives the array field clips N blank elements. "position=X;Y;Z"
// after the ':', as in "Main/DropBox/start : position=4;0;-7", sets the object's local position.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.OSXPlayer;
        public static string dataPath = Directory.GetCurrentDirectory();
        public static bool isEditor { get { return false; } }
        public static string loadedLevelName { get; internal set; } = "";
        internal static bool quitRequested;
        /// <summary>The pages that OpenURL was asked to open, oldest first.</summary>
        public static readonly List<string> openedURLs = new List<string>();

        public static bool isQuitting { get { return quitRequested; } }

        public static void Quit() { quitRequested = true; }
        public static void OpenURL(string url) { openedURLs.Add(url); Debug.Log("OpenURL " + url); }
        public static void LoadLevel(string name) { loadedLevelName = name; PlayerLoop.LoadLevel(); }
        public static void LoadLevel(int index) { LoadLevel(index.ToString()); }
    }

    public sealed class AssetBundle : Object
    {
        internal static bool building;
        readonly List<Object> assets = new List<Object>();
        public Object mainAsset { get; private set; }

        public Object[] LoadAll() { return assets.ToArray(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object o in assets) o.DestroyNow();
            assets.Clear();
        }

        internal static AssetBundle FromFile(string path)
        {
            return File.Exists(path) ? FromText(File.ReadAllText(path)) : null;
        }

        internal static AssetBundle FromText(string text)
        {
            string[] lines = text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0 && !l.StartsWith("#")).ToArray();
            if (lines.Length < 2 || lines[0] != "AssetBundle") return null;
            AssetBundle bundle = new AssetBundle();
            building = true;
            try
            {
                GameObject main = null;
                List<(Component, Dictionary<string, int>)> filled = new List<(Component, Dictionary<string, int>)>();
                foreach (string line in lines.Skip(1))
                {
                    string[] halves = new System.Text.RegularExpressions.Regex(@":(?=\s)").Split(line, 2);
                    string[] path = halves[0].Trim().Split('/');
                    if (main == null) { main = new GameObject(path[0]); bundle.Add(main); bundle.mainAsset = main; }
                    if (path[0] != main.name) throw new FormatException("bundle path outside " + main.name + ": " + line);
                    Transform t = main.transform;
                    foreach (string part in path.Skip(1))
                    {
                        Transform next = t.Find(part);
                        if (next == null)
                        {
                            GameObject child = new GameObject(part);
                            child.transform.SetParentInternal(t);
                            bundle.Add(child);
                            next = child.transform;
                        }
                        t = next;
                    }
                    if (halves.Length < 2) continue;
                    Dictionary<string, int> sizes = new Dictionary<string, int>();
                    List<Component> added = new List<Component>();
                    foreach (string word in halves[1].Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int open = word.IndexOf('[');
                        float[] xyz = word.StartsWith("position=") ? word.Substring(9).Split(';').Select(v => float.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray() : null;
                        if (xyz != null) t.localPosition = new Vector3(xyz[0], xyz[1], xyz[2]);
                        else if (open > 0) sizes[word.Substring(0, open)] = int.Parse(word.Substring(open + 1).TrimEnd(']'));
                        else added.Add(t.gameObject.AddComponent(word));
                    }
                    foreach (Component c in added) filled.Add((c, sizes));
                }
                foreach ((Component c, Dictionary<string, int> sizes) in filled) bundle.Fill(c, c.gameObject, sizes);
            }
            finally { building = false; }
            return bundle;
        }

        void Add(Object o) { assets.Add(o); }

        void Fill(object target, GameObject owner, Dictionary<string, int> sizes)
        {
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.FieldType.IsValueType || f.FieldType == typeof(string) || f.GetValue(target) != null) continue;
                if (f.FieldType.IsArray)
                {
                    sizes.TryGetValue(f.Name, out int n);
                    Array arr = Array.CreateInstance(f.FieldType.GetElementType(), n);
                    for (int i = 0; i < n; i++) arr.SetValue(Blank(f.FieldType.GetElementType(), f.Name + i, owner, sizes), i);
                    f.SetValue(target, arr);
                }
                else f.SetValue(target, Blank(f.FieldType, f.Name, owner, sizes));
            }
        }

        object Blank(Type type, string name, GameObject owner, Dictionary<string, int> sizes)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                Transform found = FindDeep(owner.transform, name);
                if (found == null)
                {
                    GameObject child = new GameObject(name);
                    child.transform.SetParentInternal(owner.transform);
                    Add(child);
                    found = child.transform;
                }
                if (type == typeof(GameObject)) return found.gameObject;
                return found.gameObject.GetComponent(type) ?? found.gameObject.AddComponent(type);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (type.IsAbstract) return null;
                Object o = type == typeof(Texture2D) ? new Texture2D(4, 4) : (Object)Activator.CreateInstance(type, true);
                o.name = name;
                Add(o);
                return o;
            }
            if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object inner = Activator.CreateInstance(type);
                Fill(inner, owner, sizes);
                return inner;
            }
            return null;
        }

        static Transform FindDeep(Transform t, string name)
        {
            foreach (Transform c in t.children)
            {
                if (c.name == name) return c;
                Transform found = FindDeep(c, name);
                if (found != null) return found;
            }
            return null;
        }
    }

    public static class Resources
    {
        // The project ships no art: each texture it asks for is a blank placeholder.
        public static Object Load(string path)
        {
            return new Texture2D(4, 4) { name = path };
        }
    }
}
