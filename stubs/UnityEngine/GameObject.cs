// Stand-in for UnityEngine.GameObject: components, active state, Find, messages; placeholders add what they are asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfFlag = true;
        internal bool inScene;          // false for Resources templates (prefab assets)
        internal bool placeholder;      // stands in for a scene/prefab object: answers GetComponent/Find by adding
        internal bool fillMade;         // made by the placeholder filler for a field
        internal bool built;            // made by a scene builder, which gives it its collider if it has one
        internal int fillDepth;
        internal bool dontDestroy;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true, 0) { PlayerLoop.AddToScene(this); }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool inScene, int depth)
        {
            this.name = name;
            this.inScene = inScene;
            fillDepth = depth;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool CompareTag(string t) { return tag == t; }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return activeSelfFlag && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy); } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool isStatic { get; set; }

        public void SetActive(bool value)
        {
            if (destroyed || activeSelfFlag == value) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            PlayerLoop.ActiveChanged(this, before);
        }
        public void SetActiveRecursively(bool state)
        {
            SetActive(state);
            foreach (Transform c in tr.children.ToArray()) c.go.SetActiveRecursively(state);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) { return PlayerLoop.AddComponent(this, type, true); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            // When no live component of the type is attached, Unity returns null; this stub
            // returns what PlaceholderAdd gives, which is null except on a placeholder, which gets
            // the component added instead.
            return PlaceholderAdd(type);
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (!c.destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        // A placeholder adds the component it lacks (InChildren: on a new child named after the type, as the prefab would have it),
        // but no collider to an object a scene builder made: the scene gives its objects their colliders, so one built without has none.
        internal Component PlaceholderAdd(Type type, bool onChild = false)
        {
            if (!placeholder || destroyed || !typeof(Component).IsAssignableFrom(type) || built && typeof(Collider).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface || type.ContainsGenericParameters) return null;
            GameObject g = onChild ? PlayerLoop.NewPlaceholderChild(this, type.Name, false) : this;
            g.fillDepth = fillDepth;   // filled as deep as the object itself
            return g.AddComponent(type);
        }

        public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }
        public Component[] GetComponents(Type type)
        {
            List<Component> r = new List<Component>();
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) r.Add(c);
            return r.ToArray();
        }

        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            List<Component> r = new List<Component>();
            // Unity searches inactive children only when includeInactive is true, but a
            // placeholder here searches them regardless. When nothing is found, a placeholder gets
            // a new child holding the component instead of a null result.
            Collect(type, includeInactive || placeholder, r, true);
            return r.Count > 0 ? r[0] : PlaceholderAdd(type, true);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> r = new List<Component>();
            Collect(type, includeInactive, r, false);
            return r.ToArray();
        }
        void Collect(Type type, bool includeInactive, List<Component> r, bool first)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) { r.Add(c); if (first) return; }
            foreach (Transform t in tr.children) { t.go.Collect(type, includeInactive, r, first); if (first && r.Count > 0) return; }
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = tr; t != null; t = t.parentTr)
                if (t.go.activeInHierarchy)
                    foreach (Component c in t.go.components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponentsInParent<T>() { return GetComponentsInParent<T>(false); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            List<Component> r = new List<Component>();
            for (Transform t = tr; t != null; t = t.parentTr)
                if (includeInactive || t.go.activeInHierarchy)
                    foreach (Component c in t.go.components) if (c is T && !c.destroyed) r.Add(c);
            return Cast<T>(r.ToArray());
        }

        static T[] Cast<T>(Component[] a) { T[] r = new T[a.Length]; for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i]; return r; }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!PlayerLoop.Send(this, methodName, value, false) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            if (!Broadcast(methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        bool Broadcast(string methodName, object parameter)
        {
            bool any = PlayerLoop.Send(this, methodName, parameter, false);
            foreach (Transform t in tr.children.ToArray())
                if (t.go.activeInHierarchy) any |= t.go.Broadcast(methodName, parameter);
            return any;
        }
        public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (Transform t = tr; t != null; t = t.parentTr) any |= PlayerLoop.Send(t.go, methodName, value, false);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.Trim('/').Split('/');
            bool rooted = name.StartsWith("/");
            foreach (GameObject g in PlayerLoop.SceneObjects())
            {
                if (!g.activeInHierarchy || g.name != parts[0] || (rooted && g.tr.parentTr != null)) continue;
                Transform t = g.tr;
                for (int i = 1; i < parts.Length && t != null; i++) t = t.FindDirect(parts[i]);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject g in PlayerLoop.SceneObjects()) if (g.activeInHierarchy && g.tag == tag) return g;
            return null;
        }
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> r = new List<GameObject>();
            foreach (GameObject g in PlayerLoop.SceneObjects()) if (g.activeInHierarchy && g.tag == tag) r.Add(g);
            return r.ToArray();
        }
    }
}
