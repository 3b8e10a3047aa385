// Stand-in for UnityEngine.Resources and TextAsset: text files under the game's Resources folder; missing art is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string mText;
        byte[] mBytes;
        public TextAsset() { }
        public TextAsset(string text) { mText = text; mBytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(string name, byte[] bytes, string text) { this.name = name; mBytes = bytes; mText = text; }
        public string text { get { return mText; } }
        public byte[] bytes { get { return mBytes; } }
        public override string ToString() { return mText; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string root;
        static bool rootSearched;
        static readonly HashSet<string> binaryExt = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            ".png", ".jpg", ".jpeg", ".tga", ".psd", ".gif", ".bmp", ".mp3", ".wav", ".ogg", ".prefab", ".mat", ".anim",
            ".controller", ".asset", ".fbx", ".ttf", ".otf", ".shader", ".meta", ".unity"
        };

        // PlayerLoop.ResourcesRoot, env UNITY_RESOURCES, <app>/Resources, else src/Resources found walking up from the working directory.
        internal static string Root
        {
            get
            {
                if (!string.IsNullOrEmpty(PlayerLoop.ResourcesRoot)) return PlayerLoop.ResourcesRoot;
                if (rootSearched) return root;
                rootSearched = true;
                root = Environment.GetEnvironmentVariable("UNITY_RESOURCES");
                if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
                {
                    root = Path.Combine(AppContext.BaseDirectory, "Resources");
                    for (DirectoryInfo d = new DirectoryInfo(Directory.GetCurrentDirectory()); !Directory.Exists(root) && d != null; d = d.Parent)
                        root = Path.Combine(d.FullName, "src", "Resources");
                    if (!Directory.Exists(root)) root = null;
                }
                return root;
            }
        }

        static string FindFile(string path)
        {
            string dir = Root;
            if (dir == null || string.IsNullOrEmpty(path)) return null;
            string[] parts = path.Replace('\\', '/').Trim('/').Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                string next = null;
                foreach (string d in Directory.GetDirectories(dir))
                    if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { next = d; if (Path.GetFileName(d) == parts[i]) break; }
                if (next == null) return null;
                dir = next;
            }
            string last = parts[parts.Length - 1], found = null;
            foreach (string f in Directory.GetFiles(dir))
            {
                string fn = Path.GetFileName(f);
                if (fn.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                if (string.Equals(Path.GetFileNameWithoutExtension(fn), last, StringComparison.OrdinalIgnoreCase) || string.Equals(fn, last, StringComparison.OrdinalIgnoreCase))
                {
                    if (found == null || Path.GetFileNameWithoutExtension(fn) == last) found = f;
                }
            }
            return found;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (type == null) type = typeof(Object);
            string file = FindFile(path);
            string last = path.Replace('\\', '/').TrimEnd('/');
            last = last.Substring(last.LastIndexOf('/') + 1);
            bool text = file != null && !binaryExt.Contains(Path.GetExtension(file));
            if (text && type.IsAssignableFrom(typeof(TextAsset)))
                return Cached("text|" + file, () => new TextAsset(last, File.ReadAllBytes(file), File.ReadAllText(file)));
            if (type == typeof(TextAsset)) return null;
            // Unlike Unity, which gives null for a path with no asset, this stub makes a
            // placeholder GameObject named after the path's last part for any such path. It is
            // cached per lower-cased path, so repeated loads return the same object. A Component
            // type is then asked of that object with GetComponent.
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject g = (GameObject)Cached("go|" + path.ToLowerInvariant(), () => new GameObject(last, false, 0) { placeholder = true });
                return type == typeof(Object) || type == typeof(GameObject) ? g : g.GetComponent(type);
            }
            // A texture or material load never gives null here, unlike Unity for a missing asset:
            // each lower-cased path gets one cached blank 2x2 texture or one material built on the
            // Diffuse shader.
            if (type == typeof(Texture) || type == typeof(Texture2D)) return Cached("tex|" + path.ToLowerInvariant(), () => new Texture2D(2, 2) { name = last });
            if (type == typeof(Material)) return Cached("mat|" + path.ToLowerInvariant(), () => new Material(Shader.Find("Diffuse")) { name = last });
            if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type)) return null;
            return Cached(type.FullName + "|" + path.ToLowerInvariant(), () => { Object o = (Object)Activator.CreateInstance(type, true); o.name = last; return o; });
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (!cache.TryGetValue(key, out Object o) || o == null) cache[key] = o = make();
            return o;
        }

        /// <summary>
        /// Unity unloads unused assets over later frames; this stub frees nothing and returns an
        /// operation that is already done, with progress 1.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { mDone = true, mProgress = 1f }; }
        /// <summary>
        /// An empty body: Unity unloads the given asset from memory, while this stub leaves the
        /// asset and its cache entry untouched.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        internal static void ClearCache()
        {
            foreach (Object o in cache.Values) o.destroyed = true;
            cache.Clear();
            root = null;
            rootSearched = false;
        }
    }
}
