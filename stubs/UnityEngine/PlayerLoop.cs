// Stands in for the Unity player's loop: owns the scene, runs frames (Start, Update, invokes, coroutines, LateUpdate, destroys, level loads), fills placeholders, and is the host API for the start program and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        // ---- settings (kept by Reset) ----
        public static float FrameStep = 1f / 30f;
        public static bool Quiet;
        public static float NetTimeout = 30f;   // real seconds Frames/RunUntil/WaitIdle wait for pending WWW before a frame
        const int MaxFillDepth = 6;
        static string mResourcesRoot;
        public static string ResourcesRoot { get { return mResourcesRoot; } set { mResourcesRoot = value; Resources.ClearCache(); } }
        public static string PersistentDataPath { get { return Application.persistentDataPath; } set { Application.persistentPath = value; PlayerPrefs.ClearCache(); } }

        // ---- state ----
        public static bool QuitRequested { get; internal set; }
        public static int ExceptionCount { get; internal set; }
        public static Exception LastException { get; internal set; }
        internal static int frame;
        static bool inFrame, building;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<LevelLoad> loads = new List<LevelLoad>();
        static readonly List<Component> buildFill = new List<Component>();
        static readonly HashSet<Component> sceneBuilt = new HashSet<Component>();
        static readonly List<MonoBehaviour> awakePending = new List<MonoBehaviour>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();

        class InvokeEntry { public MonoBehaviour owner; public string method; public float due, rate; public bool cancelled; }
        class LevelLoad { public string name; public AsyncOperation op; public bool additive; }

        // ---- scenes ----
        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }

        // Boot: builds the scene now, destroying nothing.
        public static void LoadScene(string name) { Build(name); }

        // Creates a placeholder scene object ("Root" or "Root/Child": missing parents are made) with these components; fields are filled and Awake runs after the scene builder returns.
        public static GameObject CreateSceneObject(string name, params Type[] components)
        {
            bool outer = !building;
            if (outer) building = true;
            string[] parts = name.Split('/');
            Transform parent = null;
            for (int i = 0; i < parts.Length - 1; i++)
            {
                Transform t = parent == null ? FindRoot(parts[i]) : parent.FindDirect(parts[i]);
                if (t == null) t = parent == null ? NewRootPlaceholder(parts[i]).tr : NewPlaceholderChild(parent.go, parts[i], false).tr;
                parent = t;
            }
            GameObject g = parent == null ? NewRootPlaceholder(parts[parts.Length - 1]) : NewPlaceholderChild(parent.go, parts[parts.Length - 1], false);
            g.built = true;
            g.fillDepth = 0;   // the scene wires its objects however deep they sit (the depth bounds the filler's own nesting)
            foreach (Type t in components)
                if (g.components.Find(x => x.GetType() == t) == null) AddComponent(g, t, false);
            foreach (Component c in g.components) if (!(c is Transform)) { buildFill.Add(c); sceneBuilt.Add(c); }
            if (outer) EndBuild();
            return g;
        }

        static GameObject NewRootPlaceholder(string name)
        {
            GameObject g = new GameObject(name, true, 0);
            g.placeholder = true;
            AddToScene(g);
            return g;
        }

        static Transform FindRoot(string name)
        {
            foreach (GameObject g in SceneObjects()) if (g.tr.parentTr == null && g.name == name) return g.tr;
            return null;
        }

        static void Build(string name)
        {
            if (!scenes.TryGetValue(name, out Action build)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered (PlayerLoop.RegisterScene)."); return; }
            building = true;
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            EndBuild();
            Application.loadedLevelName = name;
            // The level index is the scene's place in registration order. Unity takes it from the
            // scene list in the build settings.
            Application.loadedLevel = sceneOrder.IndexOf(name);
            Time.levelStart = Time.time;
        }

        static void EndBuild()
        {
            for (int i = 0; i < buildFill.Count; i++) if (!buildFill[i].destroyed) Fill(buildFill[i]);
            buildFill.Clear();
            building = false;
            MonoBehaviour[] pending = awakePending.ToArray();
            awakePending.Clear();
            foreach (MonoBehaviour mb in pending)
                if (!mb.destroyed && !mb.awoken && mb.go.activeInHierarchy) AwakeAndEnable(mb);
        }

        internal static AsyncOperation QueueLoad(string name, bool additive)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been registered (PlayerLoop.RegisterScene)."); return null; }
            AsyncOperation op = new AsyncOperation();
            loads.Add(new LevelLoad { name = name, op = op, additive = additive });
            return op;
        }

        static void ProcessLoads()
        {
            while (loads.Count > 0)
            {
                LevelLoad l = loads[0];
                if (!l.op.allowSceneActivation) { l.op.mProgress = 0.9f; break; }
                loads.RemoveAt(0);
                if (!l.additive)
                    foreach (GameObject root in new List<GameObject>(AllRoots))
                        if (!root.dontDestroy) DestroyNow(root, true);
                // A queued load is built completely within one ProcessLoads run, and its progress
                // jumps straight to 1. Unity loads asynchronously in the background over several
                // frames.
                Build(l.name);
                l.op.mProgress = 1f;
                l.op.mDone = true;
            }
        }

        // ---- the frame ----
        public static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("PlayerLoop.Frame is not reentrant");
            inFrame = true;
            try
            {
                frame++;
                // Each frame hands the fixed FrameStep to Time.Advance. Unity measures each
                // frame's time from real elapsed time instead.
                Time.Advance(FrameStep);
                Input.BeginFrame();
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (Runs(mb) && !mb.started) { mb.started = true; Call(mb, Msgs.Of(mb).Start); }
                // FixedUpdate runs exactly once per frame here. Unity runs it zero or more times
                // per frame to keep a fixed timestep.
                RunPhase(m => m.FixedUpdate);
                RunPhase(m => m.Update);
                RunInvokes();
                // Coroutines waiting on WaitForFixedUpdate are resumed here, with the others,
                // after Update. Unity resumes them right after FixedUpdate.
                foreach (Coroutine c in routines.ToArray())
                    if (!c.done && !(c.waitFor is WaitForEndOfFrame) && Ready(c)) Step(c);
                RunPhase(m => m.LateUpdate);
                // OnGUI is called once per frame. Unity calls it several times per frame, once for
                // each GUI event such as layout and repaint.
                RunPhase(m => m.OnGUI);
                GUI.pressed = null;
                foreach (Coroutine c in routines.FindAll(x => !x.done && x.waitFor is WaitForEndOfFrame)) if (!c.done) Step(c);
                ProcessDestroys();
                ProcessLoads();
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                routines.RemoveAll(c => c.done);
                invokes.RemoveAll(i => i.cancelled);
            }
            finally { inFrame = false; }
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++) { AwaitNet(); Frame(); }
        }

        public static bool RunUntil(Func<bool> cond, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++)
            {
                if (cond()) return true;
                AwaitNet();
                Frame();
            }
            return cond();
        }

        // Runs frames (at least one) until no WWW request is pending, no coroutine waits on a WWW or AsyncOperation and no level load is queued.
        public static bool WaitIdle(int maxFrames = 3000)
        {
            Frames(1);
            return RunUntil(IsIdle, maxFrames);
        }

        static bool IsIdle()
        {
            if (WWW.PendingCount > 0 || loads.Count > 0) return false;
            foreach (Coroutine c in routines) if (!c.done && (c.waitFor is WWW || c.waitFor is AsyncOperation)) return false;
            return true;
        }

        static void AwaitNet() { if (WWW.PendingCount > 0) WWW.WaitPending(TimeSpan.FromSeconds(NetTimeout)); }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabledFlag && mb.awoken && mb.go.activeInHierarchy; }

        static void RunPhase(Func<Msgs, MethodInfo> pick)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                MethodInfo m = pick(Msgs.Of(mb));
                if (m != null && mb.started && Runs(mb)) Call(mb, m);
            }
        }

        static object Call(MonoBehaviour mb, MethodInfo m, object[] args = null)
        {
            if (m == null) return null;
            try
            {
                object r = m.Invoke(mb, args);
                if (r is IEnumerator e && m.Name == "Start") StartCoroutine(mb, e, null);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        class Msgs
        {
            /// <summary>
            /// Apart from OnApplicationQuit in QuitNow, the loop itself calls only these messages.
            /// Unity also sends many others, such as physics, trigger and visibility callbacks.
            /// </summary>
            public MethodInfo Awake, Start, Update, LateUpdate, FixedUpdate, OnGUI, OnEnable, OnDisable, OnDestroy;
            static readonly Dictionary<Type, Msgs> cache = new Dictionary<Type, Msgs>();
            public static Msgs Of(MonoBehaviour mb)
            {
                Type t = mb.GetType();
                if (!cache.TryGetValue(t, out Msgs m))
                {
                    m = new Msgs
                    {
                        Awake = M0(t, "Awake"), Start = M0(t, "Start"), Update = M0(t, "Update"), LateUpdate = M0(t, "LateUpdate"),
                        FixedUpdate = M0(t, "FixedUpdate"), OnGUI = M0(t, "OnGUI"), OnEnable = M0(t, "OnEnable"),
                        OnDisable = M0(t, "OnDisable"), OnDestroy = M0(t, "OnDestroy")
                    };
                    cache[t] = m;
                }
                return m;
            }
            static MethodInfo M0(Type t, string name) { MethodInfo m = FindMethod(t, name, null); return m != null && m.GetParameters().Length == 0 ? m : null; }
        }

        // Finds an instance method by name (public or not, most derived first) taking no argument or one that fits the value.
        internal static MethodInfo FindMethod(Type t, string name, object value)
        {
            MethodInfo zero = null, one = null;
            for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && zero == null) zero = m;
                    else if (ps.Length == 1 && one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
                }
            return value == null ? zero ?? one : one ?? zero;
        }

        // SendMessage: calls the method on every MonoBehaviour (enabled or not) of an active GameObject; true if one had it.
        internal static bool Send(GameObject g, string method, object value, bool unused)
        {
            bool any = false;
            if (!g.activeInHierarchy) return false;
            foreach (Component c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = FindMethod(mb.GetType(), method, value);
                if (m == null) continue;
                any = true;
                Call(mb, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            return any;
        }

        // ---- components and active state ----
        internal static Component AddComponent(GameObject g, Type t, bool fill)
        {
            if (g.destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (t == null || !typeof(Component).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type " + t);
                return null;
            }
            if (t == typeof(Transform)) return g.tr;
            foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && g.GetComponents(rt).Length == 0) AddComponent(g, rt, fill);
            Component c;
            try { c = (Component)Activator.CreateInstance(t, true); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
            c.go = g;
            g.components.Add(c);
            if (fill && g.placeholder) Fill(c);
            if (g.inScene && c is MonoBehaviour mb)
            {
                Register(mb);
                if (g.activeInHierarchy) AwakeAndEnable(mb);
            }
            return c;
        }

        static void Register(MonoBehaviour mb)
        {
            if (mb.registered) return;
            mb.registered = true;
            behaviours.Add(mb);
        }

        internal static void AddToScene(GameObject root)
        {
            if (!root.inScene) return;
            RegisterTree(root);
            if (root.activeInHierarchy) ActivateTree(root);
        }

        static void RegisterTree(GameObject g)
        {
            objects.Add(g);
            foreach (Component c in g.components) if (c is MonoBehaviour mb) Register(mb);
            foreach (Transform t in g.tr.children) RegisterTree(t.go);
        }

        static void AwakeAndEnable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                if (building) { if (!awakePending.Contains(mb)) awakePending.Add(mb); return; }
                mb.awoken = true;
                Call(mb, Msgs.Of(mb).Awake);
            }
            if (!mb.destroyed && mb.enabledFlag && !mb.onEnabled && mb.go.activeInHierarchy)
            {
                mb.onEnabled = true;
                Call(mb, Msgs.Of(mb).OnEnable);
            }
        }

        internal static void ActiveChanged(GameObject g, bool before)
        {
            if (!g.inScene || g.destroyed || before == g.activeInHierarchy) return;
            if (before) DeactivateTree(g); else ActivateTree(g);
        }

        static void ActivateTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && mb.registered && g.activeInHierarchy) AwakeAndEnable(mb);
            foreach (Transform t in g.tr.children.ToArray())
                if (t.go.activeSelfFlag && !t.go.destroyed) ActivateTree(t.go);
        }

        static void DeactivateTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    StopAll(mb);
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, Msgs.Of(mb).OnDisable); }
                }
            foreach (Transform t in g.tr.children.ToArray())
                if (t.go.activeSelfFlag && !t.go.destroyed) DeactivateTree(t.go);
        }

        static void StopAll(MonoBehaviour mb)
        {
            foreach (Coroutine c in mb.coroutines.ToArray()) c.Stop();
            CancelInvoke(mb, null);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.registered || mb.destroyed || !mb.awoken || !mb.go.activeInHierarchy) return;
            if (mb.enabledFlag && !mb.onEnabled) { mb.onEnabled = true; Call(mb, Msgs.Of(mb).OnEnable); }
            else if (!mb.enabledFlag && mb.onEnabled) { mb.onEnabled = false; Call(mb, Msgs.Of(mb).OnDisable); }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t) { destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        static void ProcessDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<KeyValuePair<Object, float>> due = destroys.FindAll(d => d.Value <= Time.time);
                if (due.Count == 0) return;
                destroys.RemoveAll(d => d.Value <= Time.time);
                foreach (var d in due) DestroyNow(d.Key, false);
            }
        }

        internal static void DestroyNow(Object obj, bool immediate)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject g)
            {
                if (g.inScene && g.activeInHierarchy) DeactivateTree(g);
                DestroyTree(g);
                g.tr.SetParentRaw(null);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    StopAll(mb);
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, Msgs.Of(mb).OnDisable); }
                    if (mb.awoken) Call(mb, Msgs.Of(mb).OnDestroy);
                }
                c.destroyed = true;
                c.go?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    StopAll(mb);
                    if (mb.awoken) Call(mb, Msgs.Of(mb).OnDestroy);
                }
                c.destroyed = true;
            }
            g.destroyed = true;
            foreach (Transform t in g.tr.children.ToArray()) DestroyTree(t.go);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || owner.go == null || !owner.go.inScene || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, root = routine, methodName = methodName };
            c.stack.Push(routine);
            owner.coroutines.Add(c);
            routines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            c.waitFor = null;
            while (!c.done)
            {
                IEnumerator e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.Stop(); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.Stop(); return; }
                    continue;
                }
                object y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine co && co.done) continue;
                c.waitFor = y;
                c.waitFrame = frame;
                if (y is WaitForSeconds w) c.waitUntil = Time.time + w.seconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            object w = c.waitFor;
            if (w is WWW www) return www.isDone;
            if (w is AsyncOperation op) return op.isDone;
            if (w is Coroutine co) return co.done;
            if (frame <= c.waitFrame) return false;
            if (w is WaitForSeconds) return Time.time >= c.waitUntil;
            return true;
        }

        // ---- invoke ----
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate)
        {
            invokes.Add(new InvokeEntry { owner = mb, method = method, due = Time.time + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry i in invokes) if (i.owner == (object)mb && (method == null || i.method == method)) i.cancelled = true;
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry i in invokes) if (!i.cancelled && i.owner == (object)mb && (method == null || i.method == method)) return true;
            return false;
        }

        static void RunInvokes()
        {
            foreach (InvokeEntry i in invokes.ToArray())
            {
                if (i.cancelled || Time.time < i.due) continue;
                if (i.owner.destroyed) { i.cancelled = true; continue; }
                if (i.rate > 0f) i.due += i.rate; else i.cancelled = true;
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, null);
                if (m == null || m.GetParameters().Length != 0) { Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called."); i.cancelled = true; continue; }
                Call(i.owner, m);
            }
        }

        // ---- placeholders ----
        static readonly Dictionary<string, int> arrayLengths = new Dictionary<string, int>();
        static readonly Dictionary<string, Type> fieldTypes = new Dictionary<string, Type>();
        static readonly Dictionary<string, string> fieldParents = new Dictionary<string, string>();

        public static void SetArrayLength(Type componentType, string field, int length) { arrayLengths[componentType.FullName + "." + field] = length; }
        public static void SetFieldType(Type componentType, string field, Type concrete) { fieldTypes[componentType.FullName + "." + field] = concrete; }
        public static void SetArrayElementType(Type componentType, string field, int index, Type concrete) { fieldTypes[componentType.FullName + "." + field + "[" + index + "]"] = concrete; }
        // The filler makes these fields' objects under the owner's child at `parent` (the screen, popup or panel holding them in the scene), not beside the owner.
        public static void SetFieldParent(Type componentType, string parent, params string[] fields) { foreach (string f in fields) fieldParents[componentType.FullName + "." + f] = parent; }
        public static bool IsPlaceholder(GameObject g) { return g != null && g.placeholder; }

        static bool Lookup<T>(Dictionary<string, T> d, Type t, string key, out T v)
        {
            for (Type k = t; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                if (d.TryGetValue(k.FullName + "." + key, out v)) return true;
            v = default(T);
            return false;
        }

        internal static GameObject NewPlaceholderChild(GameObject parent, string name, bool forField)
        {
            GameObject g = new GameObject(name, parent.inScene, parent.fillDepth + 1);
            g.placeholder = true;
            g.fillMade = forField;
            g.layer = parent.layer;
            g.tr.SetParentRaw(parent.tr);
            AddToScene(g);
            return g;
        }

        static bool IsObjType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

        // Fills the null GameObject/Component fields (and arrays of them) of a component on a placeholder, as a scene's wiring would.
        static void Fill(Component c)
        {
            GameObject g = c.go;
            if (g == null || g.fillDepth >= MaxFillDepth || c.GetType().Assembly == typeof(PlayerLoop).Assembly) return;
            Type ct = c.GetType();
            foreach (FieldInfo f in SerializedFields(ct))
            {
                Type ft = f.FieldType;
                if (IsObjType(ft))
                {
                    if ((Object)f.GetValue(c) == null)
                    {
                        // Unity never creates objects to fill unassigned references; an empty
                        // field simply stays null. Here, components on placeholders get generated
                        // child objects and components instead.
                        Object v = MakeFor(c, f.Name, ft, f.Name, null, -1);
                        if (v != null) f.SetValue(c, v);
                    }
                }
                else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
                    IList cur = (IList)f.GetValue(c);
                    bool hasLen = Lookup(arrayLengths, ct, f.Name, out int len);
                    if (cur != null && (!hasLen || cur.Count == len) && !IsObjType(et)) continue;
                    if (!hasLen) len = cur != null ? cur.Count : 0;
                    IList n = ft.IsArray ? Array.CreateInstance(et, len) : (IList)Activator.CreateInstance(ft);
                    for (int i = 0; i < len; i++)
                    {
                        object e = cur != null && i < cur.Count ? cur[i] : (et.IsValueType ? Activator.CreateInstance(et) : null);
                        if (ft.IsArray) n[i] = e; else n.Add(e);
                    }
                    if (IsObjType(et))
                    {
                        HashSet<Component> used = new HashSet<Component>();
                        for (int i = 0; i < len; i++)
                            if ((Object)n[i] == null)
                            {
                                Object v = MakeFor(c, f.Name, et, f.Name + i, used, i);
                                n[i] = v;
                                if (v is Component vc) used.Add(vc);
                            }
                    }
                    f.SetValue(c, n);
                }
            }
        }

        static Object MakeFor(Component owner, string field, Type declared, string childName, HashSet<Component> used, int index)
        {
            Type ct = owner.GetType();
            Type t = declared;
            if (!(index >= 0 && Lookup(fieldTypes, ct, field + "[" + index + "]", out t)) && !Lookup(fieldTypes, ct, field, out t)) t = declared;
            if (t.IsAbstract || t.IsInterface || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t.ContainsGenericParameters) return null;
            if (typeof(MonoBehaviour).IsAssignableFrom(t) && !IsStandIn(t))
            {
                Component reuse = FindReusable(owner.go.tr.root, t, used);
                if (reuse != null) return reuse;
            }
            GameObject child = NewPlaceholderChild(Lookup(fieldParents, ct, field, out string parent) ? owner.go.tr.Find(parent).go : owner.go, childName, true);
            if (t == typeof(GameObject)) return child;
            if (t == typeof(Transform)) return child.tr;
            return AddComponent(child, t, true);
        }

        // Engine and UI-library widgets (labels, grids, inputs) are never shared between fields; only the game's own scripts are.
        static bool IsStandIn(Type t) { string a = t.Assembly.GetName().Name; return a == "UnityEngine" || a == "NGUI" || a == "Sdk"; }

        // The scene's one component of exactly this type that the scene builder placed in this hierarchy (a field pointing at e.g. the scene's BattleLogic); none where it placed several.
        static Component FindReusable(Transform root, Type type, HashSet<Component> used)
        {
            Component found = null;
            foreach (Component c in root.GetComponentsInChildren(type, true))
                if (c.GetType() == type && !c.destroyed && sceneBuilt.Contains(c) && (used == null || !used.Contains(c)))
                {
                    if (found != null) return null;
                    found = c;
                }
            return found;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Fields Unity would serialize: public or [SerializeField] instance fields of game types (all fields of engine types), up to MonoBehaviour.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] r)) return r;
            List<FieldInfo> l = new List<FieldInfo>();
            for (Type k = type; k != null && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Object) && k != typeof(object); k = k.BaseType)
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    bool engine = k.Assembly == typeof(PlayerLoop).Assembly;
                    if (engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)))) l.Add(f);
                }
            r = l.ToArray();
            fieldCache[type] = r;
            return r;
        }

        // ---- scene queries ----
        internal static IEnumerable<GameObject> SceneObjects()
        {
            for (int i = 0; i < objects.Count; i++) if (!objects[i].destroyed) yield return objects[i];
        }

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject g in SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        public static IEnumerable<GameObject> AllRoots
        {
            get { foreach (GameObject g in SceneObjects()) if (g.tr.parentTr == null) yield return g; }
        }

        public static string Path(GameObject g)
        {
            if (g is null) return null;
            string p = g.name;
            for (Transform t = g.tr.parentTr; t != null; t = t.parentTr) p = t.go.name + "/" + p;
            return p;
        }

        // The scene object at a full path "Root/child/grandchild" (inactive ones too), or null; "path#n" is the n-th shown object at that path (rows of a list share a name).
        public static GameObject FindByPath(string path)
        {
            int hash = path.LastIndexOf('#'), n = 0;
            bool counted = hash >= 0 && int.TryParse(path.Substring(hash + 1), out n);
            if (counted) path = path.Substring(0, hash); else n = 1;
            string[] parts = path.Trim('/').Split('/');
            List<Transform> found = new List<Transform>();
            foreach (GameObject root in AllRoots) if (root.name == parts[0]) found.Add(root.tr);
            for (int i = 1; i < parts.Length; i++) found = found.SelectMany(t => t.children).Where(c => c.go.name == parts[i] && !c.go.destroyed).ToList();
            if (counted) found = found.Where(t => t.go.activeInHierarchy).ToList();
            return n >= 1 && n <= found.Count ? found[n - 1].go : null;
        }

        // ---- input ----
        public static void PressKey(KeyCode key) { Input.Press(key); }
        // The immediate-mode GUI button with this text answers pressed in the next frame's OnGUI.
        public static void PressGuiButton(string text) { GUI.pressed = text; }

        // ---- reset for tests ----
        public static void Reset()
        {
            foreach (GameObject g in objects) MarkDestroyed(g);
            GUI.pressed = null;
            foreach (Coroutine c in routines) c.done = true;
            objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); destroys.Clear(); loads.Clear();
            buildFill.Clear(); sceneBuilt.Clear(); awakePending.Clear();
            frame = 0; inFrame = false; building = false;
            QuitRequested = false; ExceptionCount = 0; LastException = null;
            Time.Reset(); Input.Reset(); Application.ResetState(); Screen.Reset();
            Resources.ClearCache(); PlayerPrefs.ClearCache();
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (Component c in g.components) c.destroyed = true;
            foreach (Transform t in g.tr.children) MarkDestroyed(t.go);
        }

        internal static void QuitNow()
        {
            QuitRequested = true;
            // Only OnApplicationQuit is called, and nothing is destroyed, so OnDisable and
            // OnDestroy do not run. Unity goes on to tear down the scene at quit, which calls
            // them.
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed) { MethodInfo m = FindMethod(mb.GetType(), "OnApplicationQuit", null); if (m != null && m.GetParameters().Length == 0) Call(mb, m); }
        }
    }

    public class MissingReferenceException : Exception { public MissingReferenceException(string message) : base(message) { } }
    public class UnityException : Exception { public UnityException(string message) : base(message) { } }
}
