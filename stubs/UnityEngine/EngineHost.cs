// Stands in for the engine's player loop; EngineHost is what a host program (the Player, tests) drives.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        static string s_path;
        public static Action<LogType, string> LogHandler = (t, m) =>
            Console.WriteLine((t == LogType.Log ? "[log] " : t == LogType.Warning ? "[warning] " : t == LogType.Exception ? "[exception] " : "[error] ") + m);
        public static event Action<string> SceneLoaded;
        internal static void RaiseSceneLoaded(string n) => SceneLoaded?.Invoke(n);

        // UNITY_PERSISTENT_DATA_PATH, default ./PlayerData
        public static string PersistentDataPath
        {
            get
            {
                s_path ??= Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") is string e && e != "" ? e : "PlayerData");
                Directory.CreateDirectory(s_path);
                return s_path;
            }
            set { s_path = Path.GetFullPath(value); Directory.CreateDirectory(s_path); PlayerPrefs.Load(); }
        }

        // UNITY_RANDOM_SEED, default 0; applied by Reset.
        public static int RandomSeed { get; set; } = int.TryParse(Environment.GetEnvironmentVariable("UNITY_RANDOM_SEED"), out int s) ? s : 0;

        public static void Reset()
        {
            foreach (var g in Engine.objects) { g.m_dead = true; g.m_comps.ForEach(c => c.m_dead = true); }
            Engine.objects.Clear(); Engine.behaviours.Clear(); Engine.coroutines.Clear(); Engine.invokes.Clear(); Engine.destroys.Clear();
            Engine.pendingScene = null; Engine.scene = ""; Engine.sceneNames.Clear(); Engine.sceneNames.Add("");
            Engine.time = Engine.realtime = 0; Engine.frame = 0; Time.timeScale = 1f; Time.deltaTime = Engine.Step;
            Input.Clear();
            Physics.underMouse = null;
            PlayerPrefs.Load();
            Random.rng = new System.Random(RandomSeed);
            QualitySettings.level = 2; AudioListener.pause = false; AudioListener.volume = 1f;
            EventSystem.current = null;
            Engine.context = new Engine.MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(Engine.context);
        }

        public static void Frame() => Engine.Frame();
        public static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

        // The app going to (true) or back from (false) the background.
        public static void Pause(bool paused)
        {
            foreach (var b in Engine.behaviours.ToArray()) if (!b.m_dead && b.isActiveAndEnabled) Engine.Send(b, "OnApplicationPause", paused);
        }

        public static IEnumerable<GameObject> Roots => Engine.objects.Where(g => g.m_tr.m_parent == null).ToList();

        public static GameObject Find(string path)
        {
            var parts = path.Trim('/').Split('/');
            var root = Engine.objects.FirstOrDefault(g => g.m_tr.m_parent == null && g.m_name == parts[0]);
            if (root == null) return null;
            return parts.Length == 1 ? root : root.m_tr.Find(string.Join("/", parts.Skip(1)))?.m_go;
        }

        public static GameObject Create(string path)
        {
            var g = Find(path);
            if (g != null) return g;
            int i = path.Trim('/').LastIndexOf('/');
            g = new GameObject(i < 0 ? path.Trim('/') : path.Trim('/').Substring(i + 1));
            if (i >= 0) g.m_tr.SetParent(Create(path.Trim('/').Substring(0, i)).m_tr, false);
            return g;
        }

        public static void SetButton(string name, bool down) => Input.Set(Input.buttons, name, down);
        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        public static void SetKey(KeyCode key, bool down) => Input.Set(Input.keys, key, down);
        public static void SetMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);
        public static void SetMouseButton(int button, bool down) => Input.Set(Input.mouse, button, down);
        // The object a ray from the mouse hits (null: none).
        public static void SetMouseOver(GameObject g) => Physics.underMouse = g;
    }

    internal static class Engine
    {
        internal const float Step = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal class Pending { public MonoBehaviour target; public Object obj; public string method; public double due; }
        internal static readonly List<Pending> invokes = new List<Pending>(), destroys = new List<Pending>();
        internal static double time, realtime;
        internal static int frame;
        internal static string scene = "", pendingScene;
        internal static readonly List<string> sceneNames = new List<string> { "" };
        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        // As the engine's own context does: callbacks posted to the main thread (WebClient events) run in the frame.
        internal sealed class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue((d, state));
            internal void Run()
            {
                while (posted.TryDequeue(out var p))
                    try { p.Item1(p.Item2); } catch (Exception e) { Debug.LogException(e); }
            }
        }
        internal static MainThreadContext context = new MainThreadContext();

        /// <summary>
        /// Each frame runs FixedUpdate and the body step exactly once, with a fixed 0.02 s step
        /// scaled by timeScale. Unity instead runs them zero or more times per frame on its fixed
        /// timestep and measures deltaTime.
        /// </summary>
        internal static void Frame()
        {
            if (SynchronizationContext.Current != context) SynchronizationContext.SetSynchronizationContext(context);
            frame++;
            Time.deltaTime = Step * Time.timeScale;
            // Both clocks advance by the constant step, not by measured time. realtime ignores
            // timeScale, so 50 frames add one second to it at any scale.
            time += Time.deltaTime; realtime += Step;
            Input.BeginFrame();
            RunStarts();
            ForEach("FixedUpdate");
            foreach (var g in objects.ToArray())
                if (g.activeInHierarchy && g.GetComponent<Rigidbody>() is Rigidbody rb) rb.Step(Time.deltaTime);
            RunCoroutines(true);
            RunStarts();
            ForEach("Update");
            RunCoroutines(false);
            context.Run();
            foreach (var p in invokes.Where(p => p.due <= time + 1e-6).OrderBy(p => p.due).ToList())
            {
                invokes.Remove(p);
                if (p.target.m_dead) continue;
                if (FindMethod(p.target.GetType(), p.method, 0) == null) Debug.LogError("Trying to Invoke method: " + p.target.GetType().Name + "." + p.method + " couldn't be called.");
                else Send(p.target, p.method);
            }
            ForEach("LateUpdate");
            foreach (var p in destroys.Where(p => p.due <= time + 1e-6).ToList()) { destroys.Remove(p); DestroyNow(p.obj); }
            if (pendingScene != null) LoadScene();
        }

        static void RunStarts()
        {
            foreach (var b in behaviours.ToArray())
                if (!b.m_started && b.m_awoken && !b.m_dead && b.isActiveAndEnabled) { b.m_started = true; Send(b, "Start"); }
        }

        static void ForEach(string msg)
        {
            foreach (var b in behaviours.ToArray())
                if (b.m_started && !b.m_dead && b.isActiveAndEnabled) Send(b, msg);
        }

        static void LoadScene()
        {
            string n = pendingScene; pendingScene = null;
            foreach (var g in objects.ToArray()) if (!g.m_dead && g.m_tr.m_parent == null && !g.m_keep) DestroyNow(g);
            destroys.Clear();
            scene = n;
            foreach (var b in behaviours.ToArray()) if (!b.m_dead && b.isActiveAndEnabled) Send(b, "OnLevelWasLoaded", SceneIndex(n));
            EngineHost.RaiseSceneLoaded(n);
        }

        internal static int SceneIndex(string n)
        {
            int i = sceneNames.IndexOf(n);
            if (i < 0) { sceneNames.Add(n); i = sceneNames.Count - 1; }
            return i;
        }

        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (s_methods.TryGetValue((type, name, argc), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && !x.IsGenericMethodDefinition).ToList();
                m = ms.FirstOrDefault(x => x.GetParameters().Length == argc) ?? ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            }
            return s_methods[(type, name, argc)] = m;
        }

        internal static void Send(Behaviour b, string msg, params object[] args)
        {
            var m = FindMethod(b.GetType(), msg, args.Length);
            if (m == null) return;
            try
            {
                var r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
                if (r is IEnumerator e && b is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static Component Add(GameObject g, Type t)
        {
            if (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract) { Debug.LogError("AddComponent asking for invalid type " + t.Name); return null; }
            if (t == typeof(Transform)) return g.m_tr;
            if (t == typeof(RectTransform) || typeof(UIBehaviour).IsAssignableFrom(t)) { var r = MakeRect(g); if (t == typeof(RectTransform)) return r; }
            var c = Create(g, t);
            if (c is Behaviour b && g.activeInHierarchy) Wake(b);
            return c;
        }

        static Component Create(GameObject g, Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.m_go = g;
            g.m_comps.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            return c;
        }

        internal static RectTransform MakeRect(GameObject g)
        {
            if (g.m_tr is RectTransform rt) return rt;
            var old = g.m_tr;
            var r = new RectTransform { m_go = g, m_parent = old.m_parent, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            r.m_children.AddRange(old.m_children);
            r.m_children.ForEach(c => c.m_parent = r);
            if (old.m_parent != null) old.m_parent.m_children[old.m_parent.m_children.IndexOf(old)] = r;
            g.m_comps[0] = g.m_tr = r;
            old.m_dead = true;
            return r;
        }

        static void Wake(Behaviour b)
        {
            if (!b.m_awoken) { b.m_awoken = true; Send(b, "Awake"); }
            if (b.m_enabled && !b.m_dead && b.m_go.activeInHierarchy) Send(b, "OnEnable");
        }

        static void Collect(GameObject g, bool top, List<Behaviour> list)
        {
            if (!top && !g.m_active) return;
            foreach (var c in g.m_comps) if (c is Behaviour b) list.Add(b);
            foreach (var t in g.m_tr.m_children.ToArray()) Collect(t.m_go, false, list);
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (was != g.activeInHierarchy) Notify(g, !was);
        }

        static void Notify(GameObject g, bool now)
        {
            var list = new List<Behaviour>();
            Collect(g, true, list);
            foreach (var b in list)
            {
                if (b.m_dead) continue;
                if (now) { if (b.m_go.activeInHierarchy) Wake(b); }
                else
                {
                    if (b.m_awoken && b.m_enabled) Send(b, "OnDisable");
                    if (b is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
        }

        internal static bool Walk(GameObject g, bool inactive, Func<GameObject, bool> f)
        {
            if (!inactive && !g.activeInHierarchy) return true;
            if (!f(g)) return false;
            foreach (var c in g.m_tr.m_children.ToArray()) if (!Walk(c.m_go, inactive, f)) return false;
            return true;
        }

        internal static void Destroy(Object o, float t)
        {
            if (o == null) return;
            if (o is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            destroys.Add(new Pending { obj = o, due = time + t });
        }

        internal static void DestroyNow(Object o)
        {
            if (o == null) return;
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Notify(g, false);
                var all = new List<GameObject>();
                Walk(g, true, x => { all.Add(x); return true; });
                foreach (var x in all) foreach (var c in x.m_comps.ToArray()) if (c is Behaviour b && b.m_awoken && !b.m_dead) Send(b, "OnDestroy");
                foreach (var x in all) { x.m_dead = true; objects.Remove(x); foreach (var c in x.m_comps) Kill(c); }
                g.m_tr.m_parent?.m_children.Remove(g.m_tr);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b && b.m_awoken)
                {
                    if (b.m_enabled && c.m_go.activeInHierarchy) Send(b, "OnDisable");
                    Send(b, "OnDestroy");
                }
                c.m_go.m_comps.Remove(c);
                Kill(c);
            }
            else o.m_dead = true;
        }

        static void Kill(Component c)
        {
            c.m_dead = true;
            if (c is MonoBehaviour mb) { behaviours.Remove(mb); StopCoroutines(mb); invokes.RemoveAll(p => p.target == mb); }
        }

        internal static void StopCoroutines(MonoBehaviour mb) => coroutines.ForEach(c => { if (c.owner == mb) c.done = true; });

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!mb.m_go.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!"); return null; }
            var c = new Coroutine { owner = mb, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more = false;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); }
            if (!more)
            {
                c.done = true;
                foreach (var p in coroutines.ToArray()) if (p.wait == c && !p.done && !p.owner.m_dead) Advance(p);
                return;
            }
            var y = c.routine.Current;
            c.frame = frame;
            c.wait = y is IEnumerator e2 ? StartCoroutine(c.owner, e2) : y;
            if (y is WaitForSeconds w) c.until = time + w.seconds;
        }

        static void RunCoroutines(bool fixedStep)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done || c.owner.m_dead) continue;
                bool ready = c.wait switch
                {
                    WaitForFixedUpdate _ => fixedStep && c.frame < frame,
                    _ when fixedStep => false,
                    WaitForSeconds _ => c.frame < frame && time >= c.until - 1e-6,
                    WWW w => w.isDone,
                    Coroutine k => k.done,
                    _ => c.frame < frame
                };
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static Object Clone(Object original, Action<Transform> place)
        {
            GameObject src = original as GameObject ?? (original as Component)?.m_go;
            if (src == null) { Debug.LogError("The Object you want to instantiate is null."); return null; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var g = CloneTree(src, null, map);
            g.m_name = src.m_name + "(Clone)";
            place?.Invoke(g.m_tr);
            foreach (var kv in map.ToList()) if (kv.Key is Component sc && (!(sc is Transform) || sc is RectTransform)) CopyFields(sc, (Component)kv.Value, map);
            if (g.activeInHierarchy) Notify(g, true);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(src.m_name) { m_active = src.m_active, tag = src.tag };
            if (src.m_tr is RectTransform) MakeRect(g);
            map[src] = g; map[src.m_tr] = g.m_tr;
            g.m_tr.localPosition = src.m_tr.localPosition; g.m_tr.localRotation = src.m_tr.localRotation; g.m_tr.localScale = src.m_tr.localScale;
            if (parent != null) { g.m_tr.m_parent = parent; parent.m_children.Add(g.m_tr); }
            foreach (var c in src.m_comps) if (!(c is Transform)) map[c] = Create(g, c.GetType());
            foreach (var t in src.m_tr.m_children) CloneTree(t.m_go, g.m_tr, map);
            return g;
        }

        static readonly HashSet<Type> s_base = new HashSet<Type> { typeof(MonoBehaviour), typeof(Behaviour), typeof(Component), typeof(Transform), typeof(Object), typeof(object) };

        static void CopyFields(object s, object d, Dictionary<object, object> map, int depth = 0)
        {
            if (s is Behaviour sb) ((Behaviour)d).m_enabled = sb.m_enabled;
            for (var t = s.GetType(); !s_base.Contains(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && (f.IsNotSerialized || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))) continue;
                    var v = CopyValue(f.GetValue(s), map, engine, depth, out bool ok);
                    if (ok) f.SetValue(d, v);
                }
            }
        }

        // Copies a field's value as the engine's serializer would: engine objects inside the copy are remapped.
        static object CopyValue(object v, Dictionary<object, object> map, bool engine, int depth, out bool ok)
        {
            ok = true;
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (depth > 10) { ok = engine; return engine ? v : null; }
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length && ok; i++) r.SetValue(CopyValue(a.GetValue(i), map, engine, depth + 1, out ok), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) { r.Add(CopyValue(e, map, engine, depth + 1, out ok)); if (!ok) break; }
                return r;
            }
            if (engine && v is IDictionary) return Activator.CreateInstance(t, v);
            if (v is Delegate dl)
            {
                if (!engine) { ok = false; return null; }
                return Delegate.Combine(dl.GetInvocationList().Select(x => x.Target is Object ot && map.TryGetValue(ot, out var nt) ? Delegate.CreateDelegate(t, nt, x.Method) : x).ToArray());
            }
            if (t.IsSerializable && t.Assembly != typeof(object).Assembly && !t.IsAbstract)
            {
                object n;
                try { n = Activator.CreateInstance(t, true); } catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            ok = engine;
            return engine ? v : null;
        }
    }
}
