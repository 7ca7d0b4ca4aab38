// The host program standing in for the engine's player: builds scenes and drives frames from a host script.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    const string Usage = @"usage: Player [SCRIPT]   (commands from SCRIPT, else stdin; one a line, # comments)
  new PATH [TYPE ...]           object at a/b/c (parents made) with these components; objects made by
                                new, with their set lines, stay inactive (Awake deferred) until the next
                                command other than new/set/active/include, then activate in order
  set PATH TYPE MEMBER VALUE    field or property (any access); MEMBER like a.b[2].c, made as needed
  call PATH TYPE METHOD [ARG..] call a method; IEnumerator -> StartCoroutine; a result prints [call]
  get PATH TYPE MEMBER          print [get] value; PATH - (get, set, call): a static member of TYPE
  active PATH true|false        SetActive
  frames N                      run N frames, as fast as they go
  until PATH TYPE MEMBER =|<|> VALUE  run frames until the value compares so (at most 3000);
                                VALUE may be another member: PATH TYPE MEMBER [+|-OFFSET]
  wait SECONDS                  run frames paced to real time (one per 20 ms), so downloads can land
  input NAME true|false         button       input NAME NUMBER        axis
  input key KEYCODE true|false  input mouse X Y    input mousebutton N true|false
  input hit PATH|none           the object a ray from the mouse hits (it needs an enabled Collider)
  scene [NAME]                  print the active scene, or load NAME and run one frame
  show [PATH]                   Text, TextMesh, InputField texts under PATH (default all roots)
  prefs                         print PlayerPrefs
  include FILE                  run FILE (relative to this script)
  scenes DIR                    when a scene NAME loads, run DIR/NAME.txt (DIR relative to this script)
VALUE: number, true/false, enum member, ""text"" (\n escapes) or bare text, null, 1,2,3 (struct ctor),
  @PATH (the object, its component of the wanted type, or e.g. a Collision with it), @PATH:TYPE,
  file:PATH (a TextAsset of the file, relative to the working directory),
  for an asset type (AudioClip, Material, Sprite ...) any other text: a new asset of that name";

    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
    static readonly Regex Tok = new Regex("\"(?:\\\\.|[^\"\\\\])*\"|\\S+");
    static readonly List<GameObject> pending = new List<GameObject>();
    static readonly List<GameObject> made = new List<GameObject>();
    static List<Type> types = new List<Type>();
    static readonly Queue<string> loaded = new Queue<string>();
    static string sceneDir;
    static int errors;

    static int Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        if (args.Length > 0 && args[0].StartsWith("-")) { Console.WriteLine(Usage); return 0; }
        var seen = new HashSet<string>();
        LoadTypes(Assembly.Load("Assembly-CSharp"), seen);
        EngineHost.Reset();
        EngineHost.SceneLoaded += n => { Console.WriteLine("[scene] " + n); loaded.Enqueue(n); };
        if (args.Length > 0 && !File.Exists(args[0])) { Console.WriteLine("[player] error: no file " + args[0]); return 1; }
        if (args.Length > 0) RunFile(args[0]);
        else Run(Console.In, ".", "stdin");
        Activate();
        return errors > 0 ? 1 : 0;
    }

    static void LoadTypes(Assembly a, HashSet<string> seen)
    {
        if (!seen.Add(a.GetName().Name)) return;
        try { types.AddRange(a.GetTypes()); }
        catch (ReflectionTypeLoadException e) { types.AddRange(e.Types.Where(t => t != null)); }
        foreach (var r in a.GetReferencedAssemblies())
            if (!r.Name.StartsWith("System") && !r.Name.StartsWith("Microsoft") && r.Name != "netstandard" && r.Name != "mscorlib")
                LoadTypes(Assembly.Load(r), seen);
    }

    // Runs a host script in this process, as the tests build their scenes.
    public static void Script(string path)
    {
        if (types.Count == 0)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            LoadTypes(Assembly.Load("Assembly-CSharp"), new HashSet<string>());
            EngineHost.SceneLoaded += n => loaded.Enqueue(n);
        }
        RunFile(path);
        Activate();
    }

    static void RunFile(string path)
    {
        using (var r = new StreamReader(path)) Run(r, Path.GetDirectoryName(Path.GetFullPath(path)), path);
    }

    static void Run(TextReader r, string dir, string name)
    {
        string line;
        for (int no = 1; (line = r.ReadLine()) != null; no++)
        {
            line = line.Trim();
            if (line.Length == 0 || line[0] == '#') continue;
            try { Exec(line, dir); }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                errors++;
                Console.WriteLine("[player] error: " + name + ":" + no + ": " + (e is IndexOutOfRangeException ? "missing argument" : e.Message));
            }
        }
    }

    public static void Exec(string line, string dir)
    {
        var ms = Tok.Matches(line);
        var a = ms.Select(m => m.Value).ToArray();
        if (a[0] != "new" && a[0] != "set" && a[0] != "active" && a[0] != "include") Activate();
        switch (a[0])
        {
            case "new":
                var go = Make(a[1].Trim('/'));
                // Unlike a Unity player, where AddComponent on an active object runs Awake at
                // once, the object is switched off here first, so its components' Awake waits
                // until Activate and the set lines that follow land before it; an object that is
                // already inactive is not queued.
                if (a.Length > 2 && go.activeSelf) { go.SetActive(false); pending.Add(go); }
                foreach (var t in a.Skip(2)) go.AddComponent(FindType(t, typeof(Component)));
                break;
            case "set":
                if (ms.Count < 5) throw new IndexOutOfRangeException();
                if (a[1] == "-") { var sm = Member(FindType(a[2]), Segs(a[3])[0]); SetM(sm, null, SetIn(Get(sm, null), MType(sm), Segs(a[3]), 1, line.Substring(ms[4].Index))); break; }
                var c = Comp(a[1], a[2]);
                SetIn(c, c.GetType(), Segs(a[3]), 0, line.Substring(ms[4].Index));
                break;
            case "call": Call(a[1] == "-" ? null : Comp(a[1], a[2]), a[3], a.Skip(4).ToArray(), a[1] == "-" ? FindType(a[2]) : null); break;
            case "get": Console.WriteLine("[get] " + Show(GetPath(a[1], a[2], a[3]))); break;
            case "active":
                var g = Go(a[1]);
                pending.Remove(g);
                g.SetActive(Bool(a[2]));
                break;
            case "frames": Frames(int.Parse(a[1])); break;
            case "until":
                // frames until the value compares so: what a user waits to see before acting; VALUE may be
                // another object's member, PATH TYPE MEMBER [+|-OFFSET]
                Func<string> want = () => a.Length < 8 ? a[5].Trim('"')
                    : Show(Convert.ToDouble(GetPath(a[5], a[6], a[7])) + (a.Length > 8 ? double.Parse(a[8]) : 0));
                for (int ran = 0; !Holds(Show(GetPath(a[1], a[2], a[3])), a[4], want()); ran++)
                {
                    if (ran == 3000) throw new Exception("until: " + string.Join(" ", a.Skip(1)) + " not seen in 3000 frames");
                    Frames(1);
                }
                break;
            case "wait":
                var sw = System.Diagnostics.Stopwatch.StartNew();
                for (int i = 1; sw.Elapsed.TotalSeconds < double.Parse(a[1]); i++)
                {
                    Frames(1);
                    // Sleeps until frame i is due at i × 20 ms, so wait 1 runs about 50 frames,
                    // and a slow frame just skips the sleep; a Unity player's frame rate follows
                    // vSync and Application.targetFrameRate instead.
                    System.Threading.Thread.Sleep((int)Math.Max(0, i * 20 - sw.ElapsedMilliseconds));
                }
                break;
            case "input":
                if (a[1] == "key") EngineHost.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), a[2], true), Bool(a[3]));
                else if (a[1] == "mouse") EngineHost.SetMouse(float.Parse(a[2]), float.Parse(a[3]));
                else if (a[1] == "mousebutton") EngineHost.SetMouseButton(int.Parse(a[2]), Bool(a[3]));
                else if (a[1] == "hit") EngineHost.SetMouseOver(a[2] == "none" ? null : Go(a[2]));
                else if (bool.TryParse(a[2], out bool b)) EngineHost.SetButton(a[1], b);
                else EngineHost.SetAxis(a[1], float.Parse(a[2]));
                break;
            case "scene":
                if (a.Length == 1) Console.WriteLine("[scene] active " + SceneManager.GetActiveScene().name);
                else { SceneManager.LoadScene(a[1]); Frames(1); }
                break;
            case "show":
                foreach (var r in a.Length > 1 ? new[] { Go(a[1]) } : EngineHost.Roots.ToArray()) ShowTree(r.transform);
                break;
            case "prefs": Prefs(); break;
            case "include": RunFile(Path.Combine(dir, a[1])); break;
            case "scenes": sceneDir = Path.Combine(dir, a[1]); break;
            case "help": Console.WriteLine(Usage); break;
            default: throw new Exception("unknown command " + a[0]);
        }
    }

    static void Activate()
    {
        var l = pending.ToList();
        pending.Clear();
        foreach (var g in l) if (g != null) g.SetActive(true);
    }

    public static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            EngineHost.Frame();
            while (loaded.Count > 0)
            {
                made.Clear();
                // scene names are looked up without regard to case, as the engine does
                var file = loaded.Dequeue() + ".txt";
                var f = sceneDir == null ? null : Directory.GetFiles(sceneDir).FirstOrDefault(p => Path.GetFileName(p).Equals(file, StringComparison.OrdinalIgnoreCase));
                if (sceneDir == null) loaded.Clear();
                else if (f != null) { RunFile(f); Activate(); }
            }
        }
    }

    static Type FindType(string n, Type must = null)
    {
        var c = types.Where(t => must == null || must.IsAssignableFrom(t)).ToList();
        var m = c.Where(t => t.FullName == n || t.FullName.Replace('+', '.') == n).ToList();
        if (m.Count == 0) m = c.Where(t => t.Name == n).ToList();
        if (m.Count == 1) return m[0];
        throw new Exception(m.Count == 0 ? "no type " + n : n + " is ambiguous: " + string.Join(", ", m.Select(t => t.FullName)));
    }

    // A scene's objects are made anew: a kept object of the same name from an earlier scene is not reused.
    static GameObject Make(string path)
    {
        var g = made.LastOrDefault(m => m != null && PathOf(m.transform) == path);
        if (g != null) return g;
        int i = path.LastIndexOf('/');
        g = new GameObject(path.Substring(i + 1));
        if (i >= 0) g.transform.SetParent(Make(path.Substring(0, i)).transform, false);
        made.Add(g);
        return g;
    }

    static GameObject Go(string path)
    {
        var g = made.LastOrDefault(m => m != null && PathOf(m.transform) == path.Trim('/')) ?? EngineHost.Find(path);
        if (g == null) throw new Exception("no object " + path);
        return g;
    }

    static Component Comp(string path, string type)
    {
        var c = Go(path).GetComponent(FindType(type, typeof(Component)));
        if (c == null) throw new Exception(path + " has no " + type);
        return c;
    }

    static List<string> Segs(string s) => Regex.Matches(s, @"[^.\[\]]+|\[[^\]]*").Select(m => m.Value).ToList();

    static MemberInfo Member(Type t, string n)
    {
        for (var s = t; s != null; s = s.BaseType)
        {
            var f = s.GetField(n, All);
            if (f != null) return f;
            var p = s.GetProperty(n, All);
            if (p != null && p.GetIndexParameters().Length == 0) return p;
        }
        throw new Exception(t.Name + " has no member " + n);
    }

    static Type MType(MemberInfo m) => m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType;
    static object Get(MemberInfo m, object o) => m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);

    static void SetM(MemberInfo m, object o, object v)
    {
        if (m is FieldInfo f) f.SetValue(o, v);
        else ((PropertyInfo)m).SetValue(o, v);
    }

    static Type Elem(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

    static object SetIn(object o, Type t, List<string> s, int i, string raw)
    {
        if (i == s.Count) return Val(raw, t);
        if (o == null && typeof(Component).IsAssignableFrom(t)) throw new Exception(s[i - 1] + " is null");
        if (o == null) o = t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : Activator.CreateInstance(t, true);
        if (o is IDictionary d && s[i][0] == '[')
        {
            var g = o.GetType().GetGenericArguments();
            var key = Val(s[i].Substring(1), g[0]);
            d[key] = SetIn(d.Contains(key) ? d[key] : null, g[1], s, i + 1, raw);
        }
        else if (s[i][0] == '[')
        {
            int k = int.Parse(s[i].Substring(1));
            var et = Elem(o.GetType());
            if (o is Array arr && arr.Length <= k)
            {
                var n = Array.CreateInstance(et, k + 1);
                arr.CopyTo(n, 0);
                o = n;
            }
            var l = (IList)o;
            while (l.Count <= k) l.Add(et.IsValueType ? Activator.CreateInstance(et) : null);
            l[k] = SetIn(l[k], et, s, i + 1, raw);
        }
        else
        {
            var m = Member(o.GetType(), s[i]);
            SetM(m, o, SetIn(Get(m, o), MType(m), s, i + 1, raw));
        }
        return o;
    }

    static object GetPath(string path, string type, string member)
    {
        Type t = null;
        object o = null;
        if (path == "-") t = FindType(type);
        else o = Comp(path, type);
        foreach (var s in Segs(member))
        {
            if (o == null && t == null) throw new Exception("null before " + s);
            if (o is IDictionary d && s[0] == '[') o = d[Val(s.Substring(1), o.GetType().GetGenericArguments()[0])];
            else if (s[0] == '[') o = ((IList)o)[int.Parse(s.Substring(1))];
            else o = Get(Member(o != null ? o.GetType() : t, s), o);
            t = null;
        }
        return o;
    }

    static bool Bool(string s) => s == "1" || s != "0" && bool.Parse(s);

    static object Val(string raw, Type t)
    {
        raw = raw.Trim();
        bool q = raw.Length > 1 && raw[0] == '"' && raw[raw.Length - 1] == '"';
        string s = q ? Regex.Unescape(raw.Substring(1, raw.Length - 2)) : raw;
        t = Nullable.GetUnderlyingType(t) ?? t;
        if (q) return t.IsAssignableFrom(typeof(string)) ? s : Val(s, t);
        if (s == "null") return null;
        if (s.StartsWith("@"))
        {
            var p = s.Substring(1).Split(':');
            var go = Go(p[0]);
            if (p.Length == 1 && t.IsInstanceOfType(go)) return go;
            if (p.Length == 1 && t.GetConstructor(new[] { typeof(GameObject) }) is ConstructorInfo gc) return gc.Invoke(new object[] { go });
            var c = go.GetComponent(p.Length > 1 ? FindType(p[1], typeof(Component)) : t);
            if (c == null) throw new Exception(s + " has no " + (p.Length > 1 ? p[1] : t.Name));
            return c;
        }
        if (s.StartsWith("file:"))
        {
            string text = File.ReadAllText(s.Substring(5));
            return t == typeof(string) ? text : new TextAsset(text);
        }
        if (t == typeof(string)) return s;
        if (t.IsEnum) return Enum.Parse(t, s, true);
        if (t == typeof(bool)) return Bool(s);
        if (t == typeof(object))
            return bool.TryParse(s, out bool b) ? b : int.TryParse(s, out int n) ? n : float.TryParse(s, out float f) ? f : (object)s;
        if (t.IsPrimitive || t == typeof(decimal)) return Convert.ChangeType(s, t);
        var parts = s.Trim('(', ')').Split(',');
        var ctor = t.GetConstructors().FirstOrDefault(x => Fits(x, parts.Length) && x.GetParameters().All(p => p.ParameterType.IsPrimitive));
        if (ctor == null && typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject))
        {
            var asset = (UnityEngine.Object)Activator.CreateInstance(t, true);
            asset.name = s;
            return asset;
        }
        if (ctor == null) throw new Exception("cannot make a " + t.Name + " of " + raw);
        return ctor.Invoke(ctor.GetParameters().Select((p, j) => j < parts.Length ? Convert.ChangeType(parts[j].Trim(), p.ParameterType) : p.DefaultValue).ToArray());
    }

    static bool Fits(MethodBase m, int n) => n <= m.GetParameters().Length && n >= m.GetParameters().Count(p => !p.IsOptional);

    static void Call(Component c, string name, string[] args, Type st = null)
    {
        var ms = new List<MethodInfo>();
        for (var t = st ?? c.GetType(); t != null; t = t.BaseType)
            ms.AddRange(t.GetMethods(All).Where(m => m.Name == name && Fits(m, args.Length)));
        var mi = ms.OrderBy(m => m.GetParameters().Length - args.Length).FirstOrDefault();
        if (mi == null) throw new Exception((st ?? c.GetType()).Name + " has no method " + name + " taking " + args.Length + " argument(s)");
        var ps = mi.GetParameters();
        var v = ps.Select((p, j) => j < args.Length ? Val(args[j], p.ParameterType) : p.DefaultValue).ToArray();
        object r;
        try { r = mi.Invoke(mi.IsStatic ? null : c, BindingFlags.DoNotWrapExceptions, null, v, null); }
        catch (Exception e)
        {
            Debug.LogException(e);
            return;
        }
        if (r is IEnumerator en) ((MonoBehaviour)c).StartCoroutine(en);
        else if (mi.ReturnType != typeof(void)) Console.WriteLine("[call] " + Show(r));
    }

    static string Esc(string s) => (s ?? "").Replace("\r", "").Replace("\n", "\\n");

    static string Show(object v)
    {
        if (v == null || v is UnityEngine.Object u && u == null) return "null";
        if (v is string s) return Esc(s);
        if (v is IFormattable f) return f.ToString(null, CultureInfo.InvariantCulture);
        if (v is IEnumerable e) return "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]";
        return Esc(v.ToString());
    }

    static bool Holds(string v, string op, string want) =>
        op == "=" ? v == want : op == "<" ? double.Parse(v) < double.Parse(want) : op == ">" ? double.Parse(v) > double.Parse(want)
        : throw new Exception("until takes =, < or >");

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    static void ShowTree(Transform t)
    {
        var go = t.gameObject;
        foreach (var c in new Component[] { go.GetComponent<Text>(), go.GetComponent<TextMesh>(), go.GetComponent<InputField>() })
            if (c != null)
                Console.WriteLine("[show] " + PathOf(t) + " \"" + Esc(c is Text x ? x.text : c is TextMesh m ? m.text : ((InputField)c).text) + "\""
                    + (go.activeInHierarchy ? "" : " (inactive)"));
        for (int i = 0; i < t.childCount; i++) ShowTree(t.GetChild(i));
    }

    static void Prefs()
    {
        // Saved prefs are read from a JSON file under PersistentDataPath, and nothing is printed
        // if it is missing; a Unity player keeps PlayerPrefs per platform in the registry, a plist
        // or shared preferences rather than in such a file.
        var f = Path.Combine(EngineHost.PersistentDataPath, "prefs", "playerprefs.json");
        if (!File.Exists(f)) return;
        using (var d = System.Text.Json.JsonDocument.Parse(File.ReadAllText(f)))
            foreach (var kv in d.RootElement.EnumerateObject().SelectMany(g => g.Value.EnumerateObject()).OrderBy(x => x.Name, StringComparer.Ordinal))
                Console.WriteLine("[prefs] " + kv.Name + " = " + Esc(kv.Value.ToString()));
    }
}
