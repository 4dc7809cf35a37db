// Plain stand-in for the Unity engine (not the engine itself): the host-facing driver (Engine) and the
// engine's own bookkeeping: object lifetime, messages, frames, coroutines, scenes, Instantiate, input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine;

/// <summary>The host's handle on the engine: scenes, prefabs, resources, frames, input, presses.</summary>
public static class Engine
{
    internal static int prefabDepth, deferDepth;
    static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<GameObject> pendingWake = new List<GameObject>();
    static readonly List<Behaviour> liveList = new List<Behaviour>();
    static readonly HashSet<Behaviour> inLive = new HashSet<Behaviour>(ReferenceEqualityComparer.Instance);
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<Object> destroyQueue = new List<Object>();
    static readonly List<(Object obj, double at)> delayed = new List<(Object, double)>();
    static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
    static readonly List<Vector2> touchQueue = new List<Vector2>();
    static readonly HashSet<GameObject> pressed = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
    static string pendingScene; static LoadSceneMode pendingMode;

    /// <summary>Game seconds one Step advances (default 1/60).</summary>
    public static float StepSeconds { get; set; } = 1 / 60f;
    /// <summary>Set when the game called Application.Quit.</summary>
    public static bool QuitRequested { get; internal set; }
    /// <summary>Exceptions thrown by game code inside messages, coroutines and handlers (logged, then the frame goes on).</summary>
    public static List<Exception> Errors { get; } = new List<Exception>();

    /// <summary>Destroys every object and forgets scenes, resources, listeners and input; time and screen back to the start.</summary>
    public static void Reset()
    {
        foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
        objects.Clear(); pendingWake.Clear(); liveList.Clear(); inLive.Clear(); coroutines.Clear();
        destroyQueue.Clear(); delayed.Clear(); scenes.Clear(); resources.Clear(); touchQueue.Clear(); pressed.Clear();
        Camera.all.Clear(); Errors.Clear(); SceneManager.Reset(); Input.End();
        pendingScene = null; prefabDepth = deferDepth = 0; QuitRequested = false; StepSeconds = 1 / 60f;
        Time.Reset(); SetScreen(1080, 1920);
    }

    public static void RegisterScene(string name, Action build) => scenes[name] = build;
    public static void RegisterResource(string path, Object asset) => resources[path] = asset;
    internal static bool HasScene(string name) => scenes.ContainsKey(name);

    /// <summary>A prefab root outside any scene; every GameObject made while build runs is a prefab object too (never wakes).</summary>
    public static GameObject CreatePrefab(string name, Action<GameObject> build = null)
    {
        prefabDepth++;
        try { var g = new GameObject(name); build?.Invoke(g); return g; }
        finally { prefabDepth--; }
    }

    public static void LoadScene(string name) { SceneManager.LoadScene(name); Step(); }
    internal static void RequestScene(string name, LoadSceneMode mode) { pendingScene = name; pendingMode = mode; }

    public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
    public static void Seed(int seed) => Random.InitState(seed);
    public static void Touch(Vector2 screenPosition) => touchQueue.Add(screenPosition);

    /// <summary>One frame: scene load, Start, FixedUpdate, Update, coroutines, animators, LateUpdate, destroys.</summary>
    public static void Step()
    {
        Time.Advance(StepSeconds);
        Input.Begin(touchQueue); touchQueue.Clear();
        if (pendingScene != null) DoLoadScene();
        RunStarts();
        while (Time.fixedT + Time.fixedDeltaTime <= Time.t + 1e-7)
        {
            Time.fixedT += Time.fixedDeltaTime;
            var save = Time.dt; Time.dt = Time.fixedDeltaTime;
            Phase("FixedUpdate");
            Time.dt = save;
        }
        RunStarts(); Phase("Update");
        RunCoroutines();
        foreach (var b in Snapshot()) if (b.live && !(b is MonoBehaviour)) Try(b.EngineTick);
        RunStarts(); Phase("LateUpdate");
        EndOfFrame();
        Input.End();
    }
    /// <summary>Steps until that much game time has passed.</summary>
    public static void Run(float seconds)
    {
        var end = Time.t + seconds - 1e-6;
        do Step(); while (Time.t < end);
    }

    public static void Focus(bool hasFocus) { foreach (var b in Snapshot()) if (b.live && b is MonoBehaviour m) Invoke(m, "OnApplicationFocus", hasFocus); }
    public static void Quit() { foreach (var m in LiveObjects(false).SelectMany(g => g.comps).OfType<MonoBehaviour>().ToArray()) if (m.awoken) Invoke(m, "OnApplicationQuit", null); }

    /// <summary>All live scene objects (not prefabs), each root followed by its children.</summary>
    public static IEnumerable<GameObject> SceneObjects()
    {
        var r = new List<GameObject>();
        void Walk(GameObject g) { if ((g.hideFlags & HideFlags.HideInHierarchy) != 0) return; r.Add(g); foreach (var c in g.transform.children) Walk(c.go); }
        foreach (var g in LiveObjects(false).Where(g => g.transform.parent is null).ToArray()) Walk(g);
        return r;
    }
    /// <summary>Object at a hierarchy path like "Canvas/UpgradeButtons/BtnLaser", inactive ones included (the first name is a root; active roots first).</summary>
    public static GameObject FindPath(string path)
    {
        var segs = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
        if (segs.Length == 0) return null;
        foreach (var g in LiveObjects(false).Where(g => g.transform.parent is null && g.name == segs[0]).OrderBy(g => g.activeSelf ? 0 : 1).ToArray())
        {
            var t = segs.Length == 1 ? g.transform : g.transform.Find(string.Join("/", segs.Skip(1)));
            if (t is not null) return t.go;
        }
        return null;
    }

    // ---------- presses, the way the event system would ----------
    public static bool PointerDown(GameObject go)
    {
        // Unlike Unity, whose event system picks the pressed object by raycasting from the
        // pointer, here the host names the object. It is refused only when it is null, destroyed,
        // a prefab or inactive, or when an enabled CanvasGroup on it or a parent has
        // blocksRaycasts off. An object covered by other UI, or one with no raycast target
        // graphic, still gets the press.
        if (!CanReceive(go)) return false;
        pressed.Add(go);
        return Execute<IPointerDownHandler>(go, (h, d) => h.OnPointerDown(d));
    }
    /// <summary>Pointer up to an object the pointer went down on, then a click when it can still receive it.</summary>
    public static bool PointerUp(GameObject go)
    {
        bool wasDown = pressed.Remove(go), can = CanReceive(go);
        if (!can && !wasDown) return false;
        var r = Execute<IPointerUpHandler>(go, (h, d) => h.OnPointerUp(d));
        if (wasDown && can) r |= Execute<IPointerClickHandler>(go, (h, d) => h.OnPointerClick(d));
        return r;
    }
    public static bool Press(GameObject go) { var d = PointerDown(go); return PointerUp(go) | d; }
    public static bool PointerExit(GameObject go) => CanReceive(go) && Execute<IPointerExitHandler>(go, (h, d) => h.OnPointerExit(d));
    public static bool PointerEnter(GameObject go) => CanReceive(go) && Execute<IPointerEnterHandler>(go, (h, d) => h.OnPointerEnter(d));

    static bool CanReceive(GameObject go)
    {
        if (go is null || go.destroyed || go.prefab || !go.activeInHierarchy) return false;
        for (var t = go.transform; t is not null; t = t.parentField)
        {
            var groups = t.go.comps.OfType<CanvasGroup>().Where(c => c.enabled).ToArray();
            if (groups.Any(c => !c.blocksRaycasts)) return false;
            if (groups.Any(c => c.ignoreParentGroups)) break;
        }
        return true;
    }
    // Like the event system: the first object from go upwards that handles the event gets it.
    static bool Execute<T>(GameObject go, Action<T, PointerEventData> send) where T : class
    {
        for (var t = go.transform; t is not null; t = t.parentField)
        {
            var hs = t.go.comps.Where(c => c is T && (!(c is Behaviour b) || b.isActiveAndEnabled)).Cast<T>().ToArray();
            if (hs.Length == 0) continue;
            // Unlike Unity, where position and pressPosition hold the pointer's screen
            // coordinates, both are set to the target's transform position. pointerPress and
            // pointerEnter name the pressed object, not the handler found up the hierarchy.
            var data = new PointerEventData(EventSystem.current) { position = go.transform.position, pressPosition = go.transform.position, pointerPress = go, pointerEnter = go };
            foreach (var h in hs) Try(() => send(h, data));
            return true;
        }
        return false;
    }

    // ---------- registry ----------
    internal static void Register(GameObject g) => objects.Add(g);
    internal static List<GameObject> LiveObjects(bool prefabs) => objects.Where(g => !g.destroyed && (prefabs || !g.prefab)).ToList();
    internal static List<Object> AllObjects() => objects.Where(g => !g.destroyed).SelectMany(g => g.comps.Cast<Object>().Prepend(g)).Concat(resources.Values).ToList();

    // ---------- waking ----------
    internal static void WakeAdded(Behaviour b)
    {
        var g = b.go;
        if (g.prefab) return;
        if (deferDepth > 0) { pendingWake.Add(g); return; }
        if (g.activeInHierarchy) WakeOne(b);
    }
    static void WakeOne(Behaviour b)
    {
        if (!b.awoken) { b.awoken = true; Try(b.EngineAwake); }
        if (b.enabled && !b.destroyed && b.go.activeInHierarchy) Enable(b);
    }
    internal static void Enable(Behaviour b)
    {
        if (b.live) return;
        b.live = true;
        if (inLive.Add(b)) liveList.Add(b);
        Try(b.EngineEnable);
    }
    internal static void Disable(Behaviour b)
    {
        if (!b.live) return;
        b.live = false;
        Try(b.EngineDisable);
    }
    internal static void Activate(GameObject g)
    {
        if (g.prefab || g.destroyed) return;
        if (deferDepth > 0) { pendingWake.Add(g); return; }
        if (!g.activeInHierarchy) return;
        foreach (var c in g.comps.ToArray())
        {
            if (!g.activeInHierarchy || g.destroyed) return;
            if (c is Behaviour b && !b.destroyed) WakeOne(b);
        }
        foreach (var ch in g.transform.children.ToArray()) Activate(ch.go);
    }
    internal static void Deactivate(GameObject g)
    {
        if (g.prefab) return;
        foreach (var c in g.comps.ToArray()) if (c is Behaviour b) Disable(b);
        foreach (var co in coroutines) if (ReferenceEquals(co.owner.go, g)) co.done = true;
        foreach (var ch in g.transform.children.ToArray()) if (ch.go.activeSelf) Deactivate(ch.go);
    }
    static void FlushWake()
    {
        var roots = pendingWake.Select(g => g.transform.root.go).Distinct().ToArray();
        pendingWake.Clear();
        foreach (var g in roots) Activate(g);
    }

    // ---------- destroying ----------
    internal static void QueueDestroy(Object o, float t)
    {
        if (o is null) return;
        if (t > 0) delayed.Add((o, Time.t + t)); else destroyQueue.Add(o);
    }
    internal static void DestroyNow(Object o)
    {
        if (o is null || o.destroyed) return;
        switch (o)
        {
            case GameObject g:
                if (g.activeInHierarchy) Deactivate(g);
                DestroyTree(g);
                g.transform.parentField?.children.Remove(g.transform);
                break;
            case Transform _: Debug.LogError("Destroying the transform component is not allowed."); break;
            case Component c:
                if (c is Behaviour b) { Disable(b); if (b.awoken) Try(b.EngineDestroy); }
                c.destroyed = true; c.go?.comps.Remove(c);
                foreach (var co in coroutines) if (ReferenceEquals(co.owner, c)) co.done = true;
                break;
            default: o.destroyed = true; break;
        }
    }
    static void DestroyTree(GameObject g)
    {
        foreach (var c in g.comps.ToArray()) if (c is Behaviour b && b.awoken && !b.destroyed) Try(b.EngineDestroy);
        foreach (var c in g.comps) c.destroyed = true;
        g.destroyed = true;
        foreach (var co in coroutines) if (ReferenceEquals(co.owner.go, g)) co.done = true;
        foreach (var ch in g.transform.children.ToArray()) DestroyTree(ch.go);
    }
    static void EndOfFrame()
    {
        for (int i = 0; i < delayed.Count; i++) if (delayed[i].at <= Time.t + 1e-7) { destroyQueue.Add(delayed[i].obj); delayed.RemoveAt(i--); }
        for (int guard = 0; destroyQueue.Count > 0 && guard < 100; guard++)
        {
            var q = destroyQueue.ToArray(); destroyQueue.Clear();
            foreach (var o in q) DestroyNow(o);
        }
        objects.RemoveAll(g => g.destroyed);
        coroutines.RemoveAll(c => c.done);
    }

    // ---------- scenes ----------
    static void DoLoadScene()
    {
        var name = pendingScene; var mode = pendingMode; pendingScene = null;
        if (!scenes.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: the host did not register it."); return; }
        if (mode == LoadSceneMode.Single)
            foreach (var g in LiveObjects(false)) if (g.transform.parent is null && !g.keep) DestroyNow(g);
        var scene = SceneManager.SetActive(name);
        Time.levelStart = Time.t;
        deferDepth++;
        try { build(); } catch (Exception e) { Report(e); } finally { deferDepth--; }
        FlushWake();
        SceneManager.RaiseLoaded(scene, mode);
    }

    // ---------- frames and messages ----------
    static Behaviour[] Snapshot()
    {
        liveList.RemoveAll(b => { if (b.live) return false; inLive.Remove(b); return true; });
        return liveList.ToArray();
    }
    static void RunStarts()
    {
        for (int pass = 0; pass < 50; pass++)
        {
            var todo = Snapshot().Where(b => !b.started && b is MonoBehaviour).ToArray();
            if (todo.Length == 0) return;
            foreach (var b in todo) if (b.live && !b.started) { b.started = true; Invoke((MonoBehaviour)b, "Start", null); }
        }
    }
    static void Phase(string message)
    {
        foreach (var b in Snapshot()) if (b.live && b.started && b is MonoBehaviour m) Invoke(m, message, null);
    }

    static readonly Dictionary<(Type, string), (MethodInfo m0, MethodInfo m1)> methods = new Dictionary<(Type, string), (MethodInfo, MethodInfo)>();
    static (MethodInfo m0, MethodInfo m1) Lookup(Type type, string name)
    {
        if (methods.TryGetValue((type, name), out var r)) return r;
        const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var m in t.GetMethods(F))
            {
                if (m.Name != name || m.IsGenericMethodDefinition) continue;
                var n = m.GetParameters().Length;
                if (n == 0 && r.m0 == null) r.m0 = m; else if (n == 1 && r.m1 == null) r.m1 = m;
            }
        return methods[(type, name)] = r;
    }
    /// <summary>Calls a message by name (any visibility, base types too); a one-parameter method takes arg (or, for SendMessage, a default). False when there is none.</summary>
    internal static bool Invoke(MonoBehaviour b, string name, object arg, bool anyArity = false)
    {
        var (m0, m1) = Lookup(b.GetType(), name);
        var m = m1 != null && (arg != null && m1.GetParameters()[0].ParameterType.IsInstanceOfType(arg) || m0 == null && anyArity) ? m1 : m0;
        if (m == null) return false;
        object[] args = null;
        if (m == m1) { var pt = m1.GetParameters()[0].ParameterType; args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) }; }
        try { if (m.Invoke(b, args) is IEnumerator e) StartCoroutine(b, e); }
        catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
        catch (Exception e) { Report(e); }
        return true;
    }
    internal static void Send(MonoBehaviour b, string name) => Invoke(b, name, null);
    internal static void SendMessage(IEnumerable<GameObject> targets, string name, object arg, SendMessageOptions o)
    {
        bool any = false;
        foreach (var g in targets.ToArray())
            foreach (var m in g.comps.OfType<MonoBehaviour>().ToArray()) any |= Invoke(m, name, arg, true);
        if (!any && o == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
    }
    internal static void Report(Exception e) { Errors.Add(e); Debug.LogException(e); }
    static void Try(Action a) { try { a(); } catch (Exception e) { Report(e); } }

    // ---------- coroutines ----------
    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine == null) return null;
        if (!owner || !owner.gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the game object '" + owner?.name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { owner = owner, root = routine };
        co.stack.Push(routine);
        coroutines.Add(co);
        Advance(co);
        return co;
    }
    internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
    {
        foreach (var co in coroutines) if (ReferenceEquals(co.owner, owner) && (routine == null || ReferenceEquals(co.root, routine))) co.done = true;
    }
    static void Advance(Coroutine co)
    {
        while (!co.done)
        {
            var top = co.stack.Peek();
            bool moved;
            try { moved = top.MoveNext(); }
            catch (Exception e) { Report(e); co.done = true; return; }
            if (co.done) return;
            if (!moved) { co.stack.Pop(); if (co.stack.Count == 0) co.done = true; continue; }
            var y = top.Current;
            if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
            co.wait = y; co.frame = Time.frameCount;
            if (y is WaitForSeconds w) co.until = Time.t + w.seconds;
            return;
        }
    }
    static bool Ready(Coroutine co)
    {
        switch (co.wait)
        {
            case null: return co.frame < Time.frameCount;
            case WaitForSeconds _: return Time.t + 1e-7 >= co.until && co.frame < Time.frameCount;
            case AsyncOperation op: return op.isDone;
            case Coroutine c: return c.done;
            default: return co.frame < Time.frameCount;
        }
    }
    static void RunCoroutines()
    {
        foreach (var co in coroutines.ToArray())
        {
            if (co.done) continue;
            if (!co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
            bool ready;
            try { ready = Ready(co); } catch (Exception e) { Report(e); co.done = true; continue; }
            if (ready) Advance(co);
        }
    }

    // ---------- Instantiate ----------
    internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
    {
        if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var src = original as GameObject ?? (original as Component)?.go;
        if (src is null)
        {
            var copy = (Object)New(original.GetType());
            CopyFields(original, copy, map);
            copy.name = original.name + "(Clone)";
            return copy;
        }
        var pairs = new List<(Component s, Component d)>();
        var root = CopyStructure(src, map, pairs);
        foreach (var (s, d) in pairs) CopyFields(s, d, map);
        foreach (var (s, d) in pairs) d.Attached();
        root.name = src.name + "(Clone)";
        Transform rt = root.transform, st = src.transform;
        if (parent is not null)
        {
            rt.parentField = parent; parent.children.Add(rt);
            if (worldSpace && !pos.HasValue) { rt.position = st.position; rt.rotation = st.rotation; }
        }
        else if (st.parentField is not null) { rt.localPosition = st.position; rt.localRotation = st.rotation; rt.localScale = st.lossyScale; }
        if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot ?? Quaternion.identity; }
        if (!root.prefab) Activate(root);
        return original is GameObject ? root : (Object)map[original];
    }
    static GameObject CopyStructure(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
    {
        var d = new GameObject(s.name, s.transform is RectTransform) { tag = s.tag, layer = s.layer, activeSelfField = s.activeSelfField, hideFlags = s.hideFlags };
        map[s] = d; map[s.transform] = d.transform; pairs.Add((s.transform, d.transform));
        foreach (var c in s.comps)
        {
            if (c is Transform) continue;
            var n = (Component)New(c.GetType());
            n.go = d; d.comps.Add(n); map[c] = n; pairs.Add((c, n));
        }
        foreach (var ch in s.transform.children)
        {
            var dc = CopyStructure(ch.go, map, pairs);
            dc.transform.parentField = d.transform; d.transform.children.Add(dc.transform);
        }
        return d;
    }
    static object New(Type t)
    {
        try { return Activator.CreateInstance(t, true); }
        catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
    }

    static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
    // Fields a copy takes over: values, strings, engine objects, arrays, lists, interfaces and [Serializable]
    // classes. Delegates, dictionaries and other runtime-only objects keep the copy's own initial value.
    static FieldInfo[] Fields(Type type)
    {
        if (fieldCache.TryGetValue(type, out var r)) return r;
        var l = new List<FieldInfo>();
        for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsDefined(typeof(NoCopyAttribute), false) && Copyable(f.FieldType)) l.Add(f);
        return fieldCache[type] = l.ToArray();
    }
    static bool Copyable(Type ft) =>
        !typeof(Delegate).IsAssignableFrom(ft) &&
        (ft.IsValueType || ft == typeof(string) || ft == typeof(object) || ft.IsInterface || ft.IsArray || typeof(Object).IsAssignableFrom(ft)
         || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) || IsSerializableClass(ft));
    static bool IsSerializableClass(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
    static void CopyFields(object s, object d, Dictionary<object, object> map)
    {
        foreach (var f in Fields(s.GetType())) f.SetValue(d, CopyValue(f.GetValue(s), map));
    }
    static object CopyValue(object v, Dictionary<object, object> map)
    {
        if (v is null || v is string || v is Delegate) return v;
        if (map.TryGetValue(v, out var done)) return done;
        if (v is Object) return v;
        var t = v.GetType();
        if (t.IsValueType) return v;
        if (v is Array a)
        {
            var n = Array.CreateInstance(t.GetElementType(), a.Length); map[v] = n;
            for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
            return n;
        }
        if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
        {
            var n = (IList)Activator.CreateInstance(t); map[v] = n;
            foreach (var e in (IList)v) n.Add(CopyValue(e, map));
            return n;
        }
        if (IsSerializableClass(t)) { var n = New(t); map[v] = n; CopyFields(v, n, map); return n; }
        return v;
    }

    internal static RectTransform MakeRect(GameObject g)
    {
        var old = g.transform;
        var r = new RectTransform { go = g, localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale, parentField = old.parentField, children = old.children };
        if (old.parentField is not null) { var l = old.parentField.children; l[l.IndexOf(old)] = r; }
        foreach (var c in r.children) c.parentField = r;
        g.comps[g.comps.IndexOf(old)] = r; g.transform = r; old.destroyed = true;
        return r;
    }
}

public static class Time
{
    internal static double t, ut, fixedT, levelStart;
    internal static float dt, udt;
    public static float time => (float)t;
    public static float deltaTime => dt;
    public static float unscaledDeltaTime => udt;
    public static float unscaledTime => (float)ut;
    /// <summary>
    /// Unlike Unity, where this is wall-clock time since the player started, it is the sum of the
    /// unscaled Step lengths, so it advances only when the host steps.
    /// </summary>
    public static float realtimeSinceStartup => (float)ut;
    public static float timeSinceLevelLoad => (float)(t - levelStart);
    public static float fixedTime => (float)fixedT;
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float timeScale { get; set; } = 1;
    public static int frameCount { get; private set; }
    /// <summary>
    /// Each frame lasts exactly the step the host passes in, normally StepSeconds. Unity measures
    /// the real frame time instead.
    /// </summary>
    internal static void Advance(float step) { frameCount++; udt = step; dt = step * timeScale; t += dt; ut += step; }
    internal static void Reset() { t = ut = fixedT = levelStart = 0; dt = udt = 0; frameCount = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
}

public static class Screen
{
    public static int width { get; internal set; } = 1080;
    public static int height { get; internal set; } = 1920;
    /// <summary>
    /// Unity reports the device's dpi and makes it read-only. Here it is a settable fixed value.
    /// </summary>
    public static float dpi { get; set; } = 420;
    /// <summary>
    /// Unlike Unity, which leaves out notches and rounded corners on devices that have them, the
    /// safe area is always the whole screen.
    /// </summary>
    public static Rect safeArea => new Rect(0, 0, width, height);
    public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
}
public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
public struct Touch
{
    public int fingerId { get; set; }
    public Vector2 position { get; set; }
    public int tapCount { get; set; }
    public TouchPhase phase { get; set; }
}

/// <summary>Touches the host queued with Engine.Touch, for one frame, with phase Began.</summary>
public static class Input
{
    static Touch[] _touches = new Touch[0];
    internal static void Begin(List<Vector2> q) => _touches = q.Select((p, i) => new Touch { position = p, fingerId = i, tapCount = 1, phase = TouchPhase.Began }).ToArray();
    internal static void End() => _touches = new Touch[0];
    public static int touchCount => _touches.Length;
    public static Touch[] touches => (Touch[])_touches.Clone();
    public static Touch GetTouch(int i) => _touches[i];
    /// <summary>
    /// Unlike Unity, which tracks the mouse cursor, this gives the first touch queued for this
    /// frame, or zero when there is none. The value persists only for the frame the touch was
    /// queued in.
    /// </summary>
    public static Vector3 mousePosition => _touches.Length > 0 ? (Vector3)_touches[0].position : Vector3.zero;
    /// <summary>
    /// Gives true for button 0 on every frame that has at least one queued touch. Other buttons
    /// always give false.
    /// </summary>
    public static bool GetMouseButtonDown(int b) => b == 0 && _touches.Length > 0;
    /// <summary>
    /// Unlike Unity, which reports key presses, no key is ever pressed here.
    /// </summary>
    public static bool GetKeyDown(KeyCode k) => false;
}

public static class Application
{
    public static string persistentDataPath
    {
        get
        {
            // Unity gives a fixed per-application folder for each platform. Here the path comes
            // from the DIGGER_DATA_PATH environment variable, or from a folder under the system
            // temp directory when that variable is unset or empty. The folder is created on every
            // read.
            var p = Environment.GetEnvironmentVariable("DIGGER_DATA_PATH");
            if (string.IsNullOrEmpty(p)) p = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "digger-data");
            System.IO.Directory.CreateDirectory(p);
            return p;
        }
    }
    public static int targetFrameRate { get; set; } = -1;
    /// <summary>
    /// Unity's platform is read-only and reports where the player actually runs. Here it is a
    /// settable value that starts as Android.
    /// </summary>
    public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
    /// <summary>
    /// Unlike Unity, which gives true when running inside the Editor, this is always false.
    /// </summary>
    public static bool isEditor => false;
    /// <summary>
    /// Unity's version is read-only and comes from the player settings. Here it is settable and
    /// starts as "1.0".
    /// </summary>
    public static string version { get; set; } = "1.0";
    /// <summary>Off a device nothing exits: Engine.QuitRequested is set for the host.</summary>
    public static void Quit() { Engine.QuitRequested = true; Debug.Log("Application.Quit"); }
}

public static class SystemInfo
{
    /// <summary>
    /// Unity reads the device model and device type from the hardware and makes both read-only.
    /// Here they are settable fixed values.
    /// </summary>
    public static string deviceModel { get; set; } = "PC";
    public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
}
public enum DeviceType { Unknown, Handheld, Console, Desktop }

/// <summary>Debug.Log writes to standard output; warnings and errors to standard error.</summary>
public static class Debug
{
    public static void Log(object m) => Console.Out.WriteLine(m);
    /// <summary>
    /// Unity uses the context object to link the message to that object in the Editor. Here it is
    /// ignored and only the message is written.
    /// </summary>
    public static void Log(object m, Object context) => Log(m);
    public static void LogFormat(string f, params object[] a) => Log(string.Format(f, a));
    public static void LogWarning(object m) => Console.Error.WriteLine("Warning: " + m);
    public static void LogWarning(object m, Object context) => LogWarning(m);
    public static void LogError(object m) => Console.Error.WriteLine("Error: " + m);
    public static void LogError(object m, Object context) => LogError(m);
    public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    public static void Assert(bool c) { if (!c) LogError("Assertion failed"); }
    public static void Assert(bool c, object m) { if (!c) LogError("Assertion failed: " + m); }
}
