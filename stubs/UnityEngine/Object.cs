// Stand-in for UnityEngine.Object: names, Unity-style null for destroyed objects, Destroy, Instantiate (clone with remapped references), Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public class Object
    {
        internal bool destroyed;
        string mName = "";
        static int nextId;
        readonly int id = System.Threading.Interlocked.Increment(ref nextId);

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return mName; }
        internal virtual void SetName(string v) { mName = v; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return id; }

        static bool IsNull(Object o) { return o is null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : o == null && destroyed; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) PlayerLoop.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) PlayerLoop.DestroyNow(obj, true); }
        /// <summary>
        /// allowDestroyingAssets is ignored, so this acts like the one-argument form. Unity refuses
        /// to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            if (go.transform.parent == null) go.dontDestroy = true;
            else Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in PlayerLoop.FindAll(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type) { return new List<Object>(PlayerLoop.FindAll(type)).ToArray(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> r = new List<T>();
            foreach (Object o in PlayerLoop.FindAll(typeof(T))) r.Add((T)o);
            return r.ToArray();
        }

        public static Object Instantiate(Object original) { return Clone(original, null, false, Vector3.zero, Quaternion.identity); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, position, rotation); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Clone(original, parent, true, position, rotation); }
        public static Object Instantiate(Object original, Transform parent) { return Clone(original, parent, false, Vector3.zero, Quaternion.identity); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo is null)
            {
                // An object without a GameObject is copied field by field with MemberwiseClone.
                // Non-serialized fields come along too, and references held by the original stay
                // shared with the copy. Unity's Instantiate copies only serialized data into the
                // new instance.
                Object copy = (Object)memberwiseClone.Invoke(original, null);
                typeof(Object).GetField("id", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, System.Threading.Interlocked.Increment(ref nextId));
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var p in pairs) CopySerialized(p.Key, p.Value, map);
            if (parent != null) root.transform.SetParentRaw(parent);
            if (placed) { root.transform.position = position; root.transform.rotation = rotation; }
            PlayerLoop.AddToScene(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject g = new GameObject(src.name, true, src.fillDepth);
            g.activeSelfFlag = src.activeSelfFlag;
            g.layer = src.layer;
            g.tag = src.tag;
            g.placeholder = src.placeholder;
            g.fillMade = src.fillMade;
            g.built = src.built;
            map[src] = g;
            Transform st = src.transform, dt = g.transform;
            map[st] = dt;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform) continue;
                Component n;
                try { n = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (Exception e) { Debug.LogException(e); continue; }
                n.go = g;
                g.components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).enabledFlag = b.enabledFlag;
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ch in st.children.ToArray())
                CloneTree(ch.gameObject, map, pairs).transform.SetParentRaw(dt);
            return g;
        }

        // Copies what Unity would serialize: public or [SerializeField] fields of game types, all fields of engine types.
        static void CopySerialized(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in PlayerLoop.SerializedFields(src.GetType()))
            {
                object v = f.GetValue(src);
                if (CopyValue(v, f.FieldType, map, 0, out object copy)) f.SetValue(dst, copy);
            }
        }

        static bool CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = v;
            // A null value stays null in the clone. For a field whose type is a custom
            // serializable class, Unity's serializer would give the clone an empty instance
            // instead.
            if (v == null) return !typeof(Delegate).IsAssignableFrom(t);
            if (v is Object o) { if (map.TryGetValue(o, out Object m)) copy = m; return true; }
            if (v is string || v is Type || t.IsValueType) return true;
            if (v is Delegate || depth > 7) return false;
            if (v is Array a)
            {
                Type et = a.GetType().GetElementType();
                Array na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { CopyValue(a.GetValue(i), et, map, depth + 1, out object e); na.SetValue(e, i); }
                copy = na;
                return true;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = vt.GetGenericArguments()[0];
                IList nl = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v) { CopyValue(e, et, map, depth + 1, out object ce); nl.Add(ce); }
                copy = nl;
                return true;
            }
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !vt.IsAbstract && vt.Namespace?.StartsWith("System") != true)
            {
                object n;
                try { n = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt); }
                catch { return false; }
                foreach (FieldInfo f in PlayerLoop.SerializedFields(vt))
                    if (CopyValue(f.GetValue(v), f.FieldType, map, depth + 1, out object fc)) f.SetValue(n, fc);
                copy = n;
                return true;
            }
            return false;
        }
    }

    public class YieldInstruction { }
}
