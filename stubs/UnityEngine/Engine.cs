// Stand-in for the Unity player itself: the host side (Engine), the frame loop, scenes, prefabs,
// life-cycle callbacks, Instantiate's copy and the serializer's no-null rule; also Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // ---- host side ----
        public static float FrameTime = 0.033f;         // the frame's time before Time.maximumDeltaTime (a real frame is never an exact fraction)
        public static int FrameCount;
        public static List<string> Printed = new List<string>();
        public static bool QuitRequested;
        public static event Action FrameEnded;
        public static Scene ActiveScene => new Scene(activeScene);

        public static void Report(string line) => Printed.Add(line);
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        // An asset: the GameObject and everything made inside build is in no scene and never alive.
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            prefabDepth++;
            try { var g = new GameObject(name); build?.Invoke(g); return g; }
            finally { prefabDepth--; }
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

        public static void Frame()
        {
            Input.BeginFrame();
            while (loads.Count > 0)
            {
                var (name, additive) = loads[0];
                loads.RemoveAt(0);
                Load(name, additive);
            }
            var snap = components.ToArray();
            foreach (var c in snap)
                if (c is MonoBehaviour m && Alive(m) && !m.started) { m.started = true; Call(m, Start); }
            foreach (var c in snap) if (c is MonoBehaviour m && m.started && Alive(m)) Call(m, Update);
            foreach (var c in snap)
                if (c is Animator a) { if (a && a.enabled && a.gameObject.activeInHierarchy) a.time += Time.deltaTime / a.clipLength; }
                else if (c is AudioSource s && s && s.isPlaying) s.Advance(Time.deltaTime);
            foreach (var c in snap) if (c is MonoBehaviour m && m.started && Alive(m)) Call(m, LateUpdate);
            foreach (var c in snap) if (c is MonoBehaviour m && m.started && Alive(m)) Call(m, OnGUI);
            for (int guard = 0; destroyQueue.Count > 0 && guard < 100; guard++)
            {
                var q = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in q) DestroyNow(o);
            }
            Time.time += Time.deltaTime;
            FrameCount++;
            if (FrameEnded != null)
                foreach (Action a in FrameEnded.GetInvocationList())
                    try { a(); } catch (Exception e) { LogException(e); }
            Input.EndFrame();
            Compact();
        }

        // Destroys every loaded scene's objects (OnDestroy runs); keeps registered scenes and prefabs.
        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g && g.transform.parentT == null) DestroyNow(g);
            Compact();
            loads.Clear();
            destroyQueue.Clear();
            activeScene = "";
            Printed.Clear();
            Time.time = 0;
            FrameCount = 0;
            QuitRequested = false;
            Input.Clear();
        }

        // ---- internals ----
        internal static readonly List<GameObject> objects = new List<GameObject>();   // live, non-asset, creation order
        internal static readonly List<Component> components = new List<Component>(); // live, non-asset, not Transforms
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static string building;       // scene whose builder runs
        internal static int prefabDepth;
        internal static string activeScene = "";
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<(string, bool)> loads = new List<(string, bool)>();
        static List<MonoBehaviour> deferred;   // components to wake when the builder returns

        internal static bool CanLoad(string name) => scenes.ContainsKey(name);
        internal static void RequestLoad(string name, bool additive)
        {
            if (!additive) loads.Clear();
            loads.Add((name, additive));
        }

        static void Load(string name, bool additive)
        {
            if (!scenes.TryGetValue(name, out var build)) { Report("exception: scene not registered: " + name); return; }
            if (!additive)
            {
                foreach (var g in objects.ToArray()) if (g && g.transform.parentT == null) DestroyNow(g);
                activeScene = name;
            }
            building = name;
            deferred = new List<MonoBehaviour>();
            try { build(); }
            catch (Exception e) { LogException(e); }
            finally { building = null; }
            var wake = deferred;
            deferred = null;
            foreach (var m in wake) if (m && !m.awoken && m.gameObject.activeInHierarchy) Wake(m);
        }

        internal static bool Unload(string name)
        {
            bool any = false;
            foreach (var g in objects.ToArray())
                if (g && g.transform.parentT == null && g.sceneName == name) { DestroyNow(g); any = true; }
            return any;
        }

        static bool Alive(MonoBehaviour m) => !m.destroyed && m.awoken && m.enabled && m.go.activeInHierarchy;

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        internal static void Attach(GameObject g, Component c)
        {
            c.go = g;
            g.comps.Add(c);
            if (!g.asset && !(c is Transform)) components.Add(c);
            Fill(c, c.GetType(), 0);
        }

        // ---- life cycle ----
        internal const int Awake = 0, OnEnable = 1, Start = 2, Update = 3, LateUpdate = 4, OnGUI = 5, OnDestroy = 6;
        static readonly string[] callbackNames = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnGUI", "OnDestroy" };
        static readonly Dictionary<Type, MethodInfo[]> callbacks = new Dictionary<Type, MethodInfo[]>();

        static MethodInfo[] Callbacks(Type type)
        {
            if (callbacks.TryGetValue(type, out var found)) return found;
            found = new MethodInfo[callbackNames.Length];
            for (int i = 0; i < found.Length; i++)
                for (var t = type; found[i] == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    found[i] = t.GetMethod(callbackNames[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return callbacks[type] = found;
        }

        internal static void Call(MonoBehaviour m, int which)
        {
            var mi = Callbacks(m.GetType())[which];
            if (mi == null) return;
            try { mi.Invoke(m, null); }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
        }

        internal static void LogException(Exception e)
        {
            string at = "";
            foreach (var f in new StackTrace(e).GetFrames())
            {
                var mb = f.GetMethod();
                string ns = mb?.DeclaringType?.Namespace ?? "";
                if (mb?.DeclaringType == null || ns.StartsWith("System") || ns.StartsWith("UnityEngine")) continue;
                at = " at " + mb.DeclaringType.Name + "." + mb.Name;
                break;
            }
            Report("exception: " + e.GetType().Name + ": " + e.Message + at);
        }

        // Awake, then OnEnable if enabled; waits for the builder to return while a scene is built.
        internal static void Wake(MonoBehaviour m)
        {
            if (m.awoken || m.go.asset) return;
            if (deferred != null) { deferred.Add(m); return; }
            m.awoken = true;
            Call(m, Awake);
            if (m.enabled && !m.destroyed && m.go.activeInHierarchy) Call(m, OnEnable);
        }

        // g has just become active in the hierarchy.
        internal static void Activated(GameObject g)
        {
            if (g.asset) return;
            foreach (var c in g.comps.ToArray())
                if (c is Animator a) a.time = 0;   // an animator restarts when its object is activated
                else if (c is MonoBehaviour m && !m.destroyed && g.activeInHierarchy)
                {
                    if (!m.awoken) Wake(m);
                    else if (m.enabled) Call(m, OnEnable);
                }
            foreach (var t in g.transform.children.ToArray())
                if (t.go.activeSelfFlag) Activated(t.go);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed || !dying.Add(o)) return;
            try { Kill(o); } finally { dying.Remove(o); }
        }

        static readonly HashSet<Object> dying = new HashSet<Object>(ReferenceEqualityComparer.Instance);

        static void Kill(Object o)
        {
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                Collect(g.transform, all);
                foreach (var x in all)
                    foreach (var c in x.comps.ToArray())
                        if (c is MonoBehaviour m && m.awoken && !m.destroyed) Call(m, OnDestroy);
                if (g.destroyed) return;
                foreach (var x in all) { x.destroyed = true; foreach (var c in x.comps) c.destroyed = true; }
                g.transform.parentT?.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently ignored here, whereas Unity keeps it but logs
                // an error telling to destroy the GameObject instead.
                if (c is Transform) return;
                if (c is MonoBehaviour m && m.awoken) Call(m, OnDestroy);
                c.destroyed = true;
                c.go.comps.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.go);
            foreach (var c in t.children) Collect(c, all);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return CloneAsset(original);
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var made = new List<(Component, Component)>();
            var root = CloneTree(src.transform, parent, map, made);
            root.m_name = src.m_name + "(Clone)";
            foreach (var (from, to) in made) CopyFields(from, to, map, 0);
            foreach (var (from, to) in made) Fill(to, to.GetType(), 0);
            // The rotation argument is never applied, so the copy keeps the original's rotation,
            // unlike Unity's Instantiate, which sets the given rotation on the copy.
            if (position.HasValue) root.transform.position = position.Value;
            if (!root.asset && root.activeInHierarchy)
                foreach (var (_, to) in made)
                    if (to is MonoBehaviour m && !m.destroyed && m.go.activeInHierarchy) Wake(m);
            return map[original];
        }

        static GameObject CloneTree(Transform t, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> made)
        {
            var g = new GameObject(t.go.m_name);
            g.activeSelfFlag = t.go.activeSelfFlag;
            if (t is RectTransform) g.transform.ToRect();
            if (parent != null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
            map[t.go] = g;
            foreach (var c in t.go.comps)
            {
                var n = c is Transform ? g.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) { n.go = g; g.comps.Add(n); if (!g.asset) components.Add(n); }
                map[c] = n;
                made.Add((c, n));
            }
            foreach (var ch in t.children) CloneTree(ch, g.transform, map, made);
            return g;
        }

        static Object CloneAsset(Object o)
        {
            var n = (Object)Activator.CreateInstance(o.GetType(), true);
            n.m_name = o.m_name + "(Clone)";
            CopyFields(o, n, new Dictionary<Object, Object>(), 0);
            return n;
        }

        // ---- the serializer: which fields, copying, the no-null rule ----
        const int MaxDepth = 7;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Public and [SerializeField] instance fields of serializable types, base classes included.
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            // A field typed object is also taken below, which Unity's serializer skips.
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && (f.FieldType == typeof(object) || Serializable(f.FieldType)))
                        list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static bool Serializable(Type t)
        {
            // Any struct counts here, unlike Unity, which serializes a custom struct only when it
            // is marked [Serializable].
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // As the element test recurses, a list of lists or of arrays, or an array of lists,
            // also counts as serializable here, while Unity does not serialize such nested
            // collections.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return IsSerializableClass(t);
        }

        static bool IsSerializableClass(Type t) => t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
            && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System")
            && t.IsDefined(typeof(SerializableAttribute), false);

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var r) ? r : o;
                case string _: return v;
                case Array a:
                    var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) nl.Add(CopyValue(x, map, depth));
                    return nl;
            }
            var t = v.GetType();
            if (t.IsValueType || !IsSerializableClass(t)) return v;
            if (depth >= MaxDepth) return null;
            var n = New(t);
            CopyFields(v, n, map, depth + 1);
            return n;
        }

        static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
            ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

        // Unity's serializer leaves no serializable field null.
        static void Fill(object o, Type type, int depth)
        {
            foreach (var f in Fields(type))
            {
                var t = f.FieldType;
                var v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                    else if (IsSerializableClass(t) && depth < MaxDepth) v = New(t);
                    else continue;
                    f.SetValue(o, v);
                }
                if (IsSerializableClass(v.GetType()) && depth < MaxDepth) Fill(v, v.GetType(), depth + 1);
                else if (v is IList l && depth < MaxDepth)
                    foreach (var x in l) if (x != null && IsSerializableClass(x.GetType())) Fill(x, x.GetType(), depth + 1);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Each frame lasts a fixed FrameTime (0.033 s unless the host changes it), capped at
        /// maximumDeltaTime, unlike Unity, which measures the real time since the previous frame
        /// before applying the same cap.
        /// </summary>
        public static float deltaTime => Math.Min(Engine.FrameTime, maximumDeltaTime);
        public static float time { get; internal set; }
        public static float maximumDeltaTime = 1f / 3f;
    }
}
