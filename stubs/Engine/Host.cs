// Stand-in for the Unity engine's player loop: the host's part. One global world of GameObjects;
// Step runs one frame (Starts, FixedUpdate, Update, invokes, coroutines, tweens, destroys, scene load).
// The host (example, tests) builds the objects a scene would hold and registers engine assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<GameObject> world = new List<GameObject>();
        static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, float due, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
        static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingScene;
        internal static long frame;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool mouseHeld, mouseDown, mouseUp;

        /// <summary>Every Debug.Log line, in order.</summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>Every Application.OpenURL call.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;
        public static Vector3 MousePosition;

        /// <summary>Empties the world and the clock; PlayerPrefs stay.</summary>
        public static void Reset()
        {
            foreach (var go in world.ToList())
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            world.Clear(); pendingStarts.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); assets.Clear();
            pendingScene = null; frame = 0;
            keysDown.Clear(); mouseHeld = mouseDown = mouseUp = false; MousePosition = Vector3.zero;
            Log.Clear(); OpenedUrls.Clear(); QuitRequested = false;
            Time.time = Time.timeSinceLevelLoad = Time.deltaTime = 0f; Time.timeScale = 1f;
            Screen.width = 1080; Screen.height = 1920;
            Application.loadedLevelName = string.Empty;
            SceneManagement.SceneManager.sceneLoaded = null;
            DG.Tweening.TweenEngine.Reset();
            global::Vendors.Reset();
        }

        /// <summary>Registers an engine asset (prefab, controller, material) for Resources.Load; it leaves the scene.</summary>
        public static void AddAsset(string path, Object asset)
        {
            if (asset is GameObject go) go.isAsset = true;
            assets[path] = asset;
        }
        internal static Object GetAsset(string path) { return assets.TryGetValue(path, out var a) ? a : null; }

        /// <summary>The input of the next frame.</summary>
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void MouseButtonDown() { mouseHeld = true; mouseDown = true; }
        public static void MouseButtonUp() { mouseHeld = false; mouseUp = true; }

        public static void Run(float seconds) { for (float t = 0; t < seconds - 1e-4f; t += 0.02f) Step(); }
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            for (float t = 0; t < maxSeconds; t += 0.02f) { if (done()) return true; Step(); }
            return done();
        }

        /// <summary>One frame of dt seconds.</summary>
        public static void Step(float dt = 0.02f)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            RunStarts();
            // FixedUpdate runs exactly once per Step whatever dt is, whereas Unity runs it zero or
            // more times per frame on its fixed timestep.
            foreach (var mb in Behaviours()) if (mb.started) Call(mb, "FixedUpdate");
            RunStarts();
            // Unlike Unity's player loop, no LateUpdate pass follows; only FixedUpdate and Update
            // are sent each frame.
            foreach (var mb in Behaviours()) if (mb.started) Call(mb, "Update");
            RunInvokes();
            RunCoroutines();
            DG.Tweening.TweenEngine.Step(Time.deltaTime);
            RunDestroys();
            keysDown.Clear(); mouseDown = mouseUp = false;
            if (pendingScene != null) LoadPendingScene();
        }

        // ---- world ----

        internal static void Register(GameObject go) { world.Add(go); }
        internal static IEnumerable<GameObject> Objects() { return world.Where(g => g.InScene).ToList(); }
        internal static IEnumerable<Component> Components() { return Objects().SelectMany(g => g.components).ToList(); }
        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return Components().OfType<MonoBehaviour>().Where(m => m.enabled && !m.destroyed && m.gameObject.activeInHierarchy).ToList();
        }

        internal static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                foreach (var root in Objects().Where(g => g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy))
                {
                    var t = root.transform.Find(parts[1]);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            return Objects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message by name; an IEnumerator Start runs as a coroutine. Exceptions are logged, as the engine does.</summary>
        internal static object Call(Component c, string name)
        {
            var m = Method(c.GetType(), name);
            if (m == null) return null;
            try
            {
                object result = m.Invoke(c, null);
                if (name == "Start" && result is IEnumerator e) StartCoroutine((MonoBehaviour)c, e);
                return result;
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException); return null; }
        }

        internal static void LogException(Exception ex) { Debug.LogError("Exception: " + ex); }

        /// <summary>Awake and OnEnable of a component whose object is active in the scene.</summary>
        internal static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
                if (c is MonoBehaviour m) pendingStarts.Add(m);
            }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
        }

        static void RunStarts()
        {
            foreach (var m in pendingStarts.ToList())
            {
                if (m.destroyed || !m.enabled || !m.gameObject.activeInHierarchy || !m.gameObject.InScene) continue;
                pendingStarts.Remove(m);
                if (m.started) continue;
                m.started = true;
                Call(m, "Start");
            }
        }

        /// <summary>Which objects of this subtree are active in the scene now (before a change).</summary>
        internal static List<(GameObject go, bool was)> ActiveStates(GameObject go)
        {
            return go.transform.SelfAndDescendants().Select(t => (t.gameObject, t.gameObject.InScene && t.gameObject.activeInHierarchy)).ToList();
        }

        /// <summary>Sends Awake/OnEnable or OnDisable to the objects whose active state changed.</summary>
        internal static void ApplyActiveChanges(List<(GameObject go, bool was)> before)
        {
            foreach (var (go, was) in before)
            {
                bool now = go.InScene && go.activeInHierarchy;
                if (now == was) continue;
                foreach (var c in go.components.ToList())
                {
                    if (now) Wake(c);
                    else if (c is Behaviour b && b.enabled && c.awoken) Call(c, "OnDisable");
                }
                if (!now) StopCoroutines(go);
            }
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Transform parent)
        {
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)so.GetType().GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(so, null);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var sourceRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneTree(sourceRoot, map);
            clone.name = sourceRoot.name + "(Clone)";
            foreach (var pair in map.ToList()) if (pair.Value is Component c && !(c is Transform)) RemapFields(c, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            foreach (var t in clone.transform.SelfAndDescendants())
                if (t.gameObject.InScene && t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components.ToList()) Wake(c);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { tag = source.tag, activeFlag = source.activeFlag };
            map[source] = go;
            var memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var c in source.components)
            {
                Component copy;
                if (c is Transform t)
                {
                    var nt = (Transform)Activator.CreateInstance(c.GetType());
                    nt.localPosition = t.localPosition; nt.localScale = t.localScale; nt.localEulerAngles = t.localEulerAngles;
                    if (t is RectTransform rt) ((RectTransform)nt).sizeDelta = rt.sizeDelta;
                    go.transformComponent = nt;
                    copy = nt;
                }
                else
                {
                    // The copy keeps every field of the original, private and non-serialized ones
                    // too, whereas Unity's Instantiate copies only serialized fields and leaves
                    // the rest at their initial values.
                    copy = (Component)memberwise.Invoke(c, null);
                    copy.awoken = false;
                    if (copy is MonoBehaviour mb) mb.started = false;
                }
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        /// <summary>Fields that point inside the copied tree point to the copy; lists, arrays and events are copied.</summary>
        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type type = c.GetType(); type != typeof(Component) && type != null; type = type.BaseType)
            {
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value = f.GetValue(c);
                    if (value == null) continue;
                    if (value is Object o) { if (map.TryGetValue(o, out var n)) f.SetValue(c, n); }
                    else if (value is Events.UnityEventBase ev) f.SetValue(c, ev.Copy());
                    else if (value is Array arr)
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out var n)) copy.SetValue(n, i);
                        f.SetValue(c, copy);
                    }
                    else if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var e in list) copy.Add(e is Object eo && map.TryGetValue(eo, out var n) ? n : e);
                        f.SetValue(c, copy);
                    }
                }
            }
        }

        // ---- destroy ----

        internal static void Destroy(Object obj, float t)
        {
            if (obj is null) return;
            destroys.Add((obj, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.Where(d => d.due <= Time.time + 1e-5f).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants().Reverse().ToList())
                {
                    var g = t.gameObject;
                    bool live = g.InScene && g.activeInHierarchy;
                    foreach (var c in g.components.ToList()) DestroyComponent(c, live);
                    StopCoroutines(g);
                    invokes.RemoveAll(i => i.owner.gameObject == g);
                    g.destroyed = true;
                    world.Remove(g);
                }
                if (go.transform.parentTransform != null) go.transform.parentTransform.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.InScene && c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool live)
        {
            if (c.destroyed) return;
            if (live && c.awoken)
            {
                if (c is Behaviour b && b.enabled) Call(c, "OnDisable");
                Call(c, "OnDestroy");
            }
            if (c is MonoBehaviour m) { StopCoroutines(m, null); invokes.RemoveAll(i => i.owner == m); }
            c.destroyed = true;
        }

        // ---- invokes ----

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            invokes.Add((owner, method, Time.time + time, repeat));
        }
        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == owner && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.Where(i => i.due <= Time.time + 1e-5f).OrderBy(i => i.due).ToList())
            {
                int index = invokes.IndexOf(inv);
                if (index < 0) continue;
                invokes.RemoveAt(index);
                if (inv.owner.destroyed) continue;
                if (inv.repeat > 0) invokes.Add((inv.owner, inv.method, inv.due + inv.repeat, inv.repeat));
                Call(inv.owner, inv.method);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, object which)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && (which == null || c == which || c.stack.Contains(which))).ToList()) Finish(co);
        }
        static void StopCoroutines(GameObject go)
        {
            foreach (var co in coroutines.Where(c => c.owner.gameObject == go).ToList()) Finish(co);
        }
        static void Finish(Coroutine co) { co.done = true; coroutines.Remove(co); }

        static void RunCoroutines()
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || co.resumeFrame >= frame || co.resumeTime > Time.time + 1e-5f) continue;
                if (co.waitFor != null && !co.waitFor.done) continue;
                Advance(co);
            }
        }

        /// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
        static void Advance(Coroutine co)
        {
            co.waitFor = null;
            co.resumeTime = 0f;
            co.resumeFrame = frame;
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); Finish(co); return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (current is WaitForSeconds w) co.resumeTime = Time.time + w.seconds;
                else if (current is Coroutine other) co.waitFor = other;
                return;
            }
            Finish(co);
        }

        // ---- scenes ----

        internal static void RequestScene(string name) { pendingScene = name; }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (var go in world.Where(g => g.transform.parent == null && !g.persistent && !g.isAsset).ToList()) DestroyNow(go);
            Application.loadedLevelName = name;
            Time.timeSinceLevelLoad = 0f;
            SceneManagement.SceneManager.sceneLoaded?.Invoke(new SceneManagement.Scene { name = name }, SceneManagement.LoadSceneMode.Single);
        }
    }
}
