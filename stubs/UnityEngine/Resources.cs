// Stand-in for the Unity engine: Resources.Load and the prefabs it returns. A prefab is a view
// file (Resources/<path>.txt), one element a line, indented two spaces per level:
//   [-]Name : Component, Component {Field=Value; ...} = static text
// A leading '-' makes the element start inactive. {...} holds the serialized values of its
// components: a public field or property of that name (an asset, or a comma-separated list of
// them, by resource path), or else a Name/Val item added to a component's list of such items.
// Sprites and textures are blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>Folders searched in order; the host may put an override folder first.</summary>
        public static readonly List<string> Roots = new List<string> { Path.Combine(AppContext.BaseDirectory, "Resources") };

        private static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

        /// <summary>The file for a resource path, tried with the given extensions, or null.</summary>
        public static string FindFile(string path, params string[] extensions)
        {
            foreach (string root in Roots)
            {
                foreach (string ext in extensions)
                {
                    string f = Path.Combine(root, path + ext);
                    if (File.Exists(f)) return f;
                }
            }
            return null;
        }

        /// <summary>
        /// Without a type this loads a GameObject, while Unity's Load(path) returns the first asset
        /// of any type at the path.
        /// </summary>
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = systemTypeInstance.Name + ":" + path;
            if (sCache.TryGetValue(key, out Object cached)) return cached;
            Object result = null;
            // A sprite or texture is made whether or not a file exists, so these two kinds never
            // give null, unlike Unity.
            if (systemTypeInstance == typeof(Sprite))
            {
                result = new Sprite { name = Path.GetFileName(path) };
            }
            else if (typeof(Texture).IsAssignableFrom(systemTypeInstance))
            {
                result = new Texture2D(1, 1) { name = Path.GetFileName(path) };
            }
            else if (systemTypeInstance == typeof(TextAsset))
            {
                string f = FindFile(path, ".txt", ".bytes", ".json", ".csv", ".xml", "");
                if (f != null) result = new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
            }
            else
            {
                string f = FindFile(path, ".txt");
                if (f != null) result = ViewLoader.Load(f);
            }
            if (result == null)
            {
                // Unity returns null here without logging an error.
                Debug.LogError("Resources.Load: nothing at '" + path + "'");
                return null;
            }
            sCache[key] = result;
            return result;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            // Unity loads every asset in the folder at path; this gives at most the one asset at
            // path itself.
            T one = Load<T>(path);
            return one == null ? new T[0] : new T[] { one };
        }

        /// <summary>
        /// Unlike Unity, nothing is freed.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        /// <summary>
        /// Returns an operation that is already done, unlike Unity, which unloads in the
        /// background.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    internal static class ViewLoader
    {
        [ThreadStatic] internal static bool LoadingAsset;
        private static readonly Dictionary<string, Type> sTypes = new Dictionary<string, Type>();

        internal static GameObject Load(string file)
        {
            bool was = LoadingAsset;
            LoadingAsset = true;
            try
            {
                return Parse(File.ReadAllLines(file), file);
            }
            finally
            {
                LoadingAsset = was;
            }
        }

        private static GameObject Parse(string[] lines, string file)
        {
            List<GameObject> stack = new List<GameObject>();
            GameObject root = null;
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n];
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
                int indent = 0;
                while (indent < line.Length && line[indent] == ' ') indent++;
                int depth = indent / 2;
                string body = line.Substring(indent);
                string text = null;
                int eq = body.IndexOf(" = ", StringComparison.Ordinal);
                if (eq >= 0)
                {
                    text = body.Substring(eq + 3).Replace("\\n", "\n");
                    body = body.Substring(0, eq);
                }
                string values = null;
                int brace = body.IndexOf('{');
                if (brace >= 0)
                {
                    values = body.Substring(brace + 1).TrimEnd().TrimEnd('}');
                    body = body.Substring(0, brace);
                }
                string[] nameAndTypes = body.Split(new[] { ':' }, 2);
                string name = nameAndTypes[0].Trim();
                bool inactive = name.StartsWith("-");
                if (inactive) name = name.Substring(1);
                GameObject go = new GameObject(name, typeof(RectTransform));
                if (nameAndTypes.Length > 1)
                {
                    foreach (string t in nameAndTypes[1].Split(','))
                    {
                        string tn = t.Trim();
                        if (tn.Length == 0) continue;
                        Type type = FindType(tn);
                        if (type == null) throw new InvalidDataException(file + ":" + (n + 1) + ": no component type " + tn);
                        go.AddComponent(type);
                    }
                }
                if (text != null) SetText(go, text);
                if (values != null) SetValues(go, values, file + ":" + (n + 1));
                go.mActiveSelf = !inactive;
                if (depth == 0)
                {
                    if (root != null) throw new InvalidDataException(file + ":" + (n + 1) + ": a view has one root");
                    root = go;
                }
                else
                {
                    if (depth > stack.Count) throw new InvalidDataException(file + ":" + (n + 1) + ": indented too far");
                    Transform parent = stack[depth - 1].transform;
                    go.mTransform.mParent = parent;
                    parent.mChildren.Add(go.mTransform);
                }
                if (stack.Count > depth) stack.RemoveRange(depth, stack.Count - depth);
                stack.Add(go);
            }
            return root;
        }

        private static void SetText(GameObject go, string text)
        {
            UI.Text t = go.GetComponent<UI.Text>();
            if (t != null)
            {
                t.text = text;
                return;
            }
            UI.InputField input = go.GetComponent<UI.InputField>();
            if (input != null) input.text = text;
        }

        private static void SetValues(GameObject go, string values, string where)
        {
            foreach (string pair in values.Split(';'))
            {
                int eq = pair.IndexOf('=');
                if (eq < 0) continue;
                string key = pair.Substring(0, eq).Trim();
                string value = pair.Substring(eq + 1).Trim();
                if (!SetValue(go, key, value)) throw new InvalidDataException(where + ": no field " + key);
            }
        }

        private static bool SetValue(GameObject go, string key, string value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
            foreach (Component c in go.mComponents)
            {
                FieldInfo f = c.GetType().GetField(key, flags);
                if (f != null)
                {
                    f.SetValue(c, Convert(value, f.FieldType));
                    return true;
                }
                PropertyInfo p = c.GetType().GetProperty(key, flags);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(c, Convert(value, p.PropertyType));
                    return true;
                }
            }
            foreach (Component c in go.mComponents)
            {
                foreach (FieldInfo f in c.GetType().GetFields(flags))
                {
                    if (!f.FieldType.IsGenericType || f.FieldType.GetGenericTypeDefinition() != typeof(List<>)) continue;
                    Type item = f.FieldType.GetGenericArguments()[0];
                    FieldInfo name = item.GetField("Name"), val = item.GetField("Val");
                    if (name == null || val == null) continue;
                    object entry = Activator.CreateInstance(item);
                    name.SetValue(entry, key);
                    val.SetValue(entry, value);
                    ((System.Collections.IList)f.GetValue(c)).Add(entry);
                    return true;
                }
            }
            return false;
        }

        /// <summary>A text value as a field's type; an asset, or a list of them, is named by its resource path(s).</summary>
        private static object Convert(string value, Type type)
        {
            if (type.IsEnum) return Enum.Parse(type, value);
            if (typeof(Object).IsAssignableFrom(type)) return Resources.Load(value, type);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(type.GetGenericArguments()[0]))
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (string name in value.Split(',')) list.Add(Resources.Load(name.Trim(), type.GetGenericArguments()[0]));
                return list;
            }
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static Type FindType(string name)
        {
            lock (sTypes)
            {
                if (sTypes.TryGetValue(name, out Type found)) return found;
                AssemblyLoadContext alc = AssemblyLoadContext.GetLoadContext(typeof(Object).Assembly) ?? AssemblyLoadContext.Default;
                string[] candidates = { "UnityEngine.UI." + name, "UnityEngine." + name, "UnityEngine.EventSystems." + name, name };
                foreach (string c in candidates)
                {
                    foreach (Assembly a in alc.Assemblies)
                    {
                        Type t = a.GetType(c);
                        if (t != null && typeof(Component).IsAssignableFrom(t))
                        {
                            sTypes[name] = t;
                            return t;
                        }
                    }
                }
                return null;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Always reports done and full progress, unlike Unity, where these change as the work
        /// runs; setting allowSceneActivation changes nothing.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public bool allowSceneActivation { get; set; } = true;
    }
}
