// Plain stand-in for the Unity engine (not the engine itself): camera, renderers, assets (mesh, material,
// texture, sprite), particles, text mesh, animator, 2D physics types, Resources and the Android bridge off a device.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

/// <summary>Projects around its position (rotation ignored): orthographic by default, perspective with fieldOfView otherwise.</summary>
public sealed class Camera : Behaviour
{
    internal static readonly List<Camera> all = new List<Camera>();
    internal override void Attached() => all.Add(this);
    /// <summary>The first enabled camera on an active scene object tagged "MainCamera".</summary>
    public static Camera main
    {
        get
        {
            all.RemoveAll(c => c.destroyed);
            foreach (var c in all) if (!c.go.prefab && c.enabled && c.go.activeInHierarchy && c.go.tag == "MainCamera") return c;
            return null;
        }
    }
    public bool orthographic = true;
    public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, depth;
    public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
    public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
    /// <summary>
    /// Setting aspect is ignored here; in Unity the value set replaces the screen ratio for this
    /// camera until ResetAspect is called.
    /// </summary>
    public float aspect { get => (float)Screen.width / Screen.height; set { } }
    /// <summary>
    /// The pixel size is always the whole screen here; Unity's pixelWidth and pixelHeight shrink
    /// with the camera's viewport rect.
    /// </summary>
    public int pixelWidth => Screen.width;
    public int pixelHeight => Screen.height;
    Vector2 Half(float dz)
    {
        float h = orthographic ? orthographicSize : Math.Max(dz, 1e-4f) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
        return new Vector2(h * aspect, h);
    }
    public Vector3 WorldToViewportPoint(Vector3 p)
    {
        var c = transform.position; var dz = p.z - c.z; var h = Half(dz);
        return new Vector3((p.x - c.x) / (2 * h.x) + 0.5f, (p.y - c.y) / (2 * h.y) + 0.5f, dz);
    }
    public Vector3 ViewportToWorldPoint(Vector3 v)
    {
        var c = transform.position; var h = Half(v.z);
        return new Vector3(c.x + (v.x - 0.5f) * 2 * h.x, c.y + (v.y - 0.5f) * 2 * h.y, c.z + v.z);
    }
    public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
    public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
    public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
    public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
}

public class Renderer : Component
{
    public bool enabled = true;
    Material[] _mats = new Material[1];
    [NoCopy] bool _own;
    public string sortingLayerName = "Default";
    public int sortingLayerID, sortingOrder;
    /// <summary>
    /// Here visibility means only enabled on an active object; Unity's isVisible is true only while
    /// some camera actually sees the renderer.
    /// </summary>
    public bool isVisible => enabled && go is not null && go.activeInHierarchy;
    public Material sharedMaterial { get => _mats.Length > 0 ? _mats[0] : null; set { _mats = new[] { value }; _own = false; } }
    /// <summary>The renderer's own copy of its shared material, made on first use.</summary>
    public Material material
    {
        get { if (!_own && sharedMaterial is not null) { _mats[0] = new Material(sharedMaterial); _own = true; } return sharedMaterial; }
        set { _mats = new[] { value }; _own = true; }
    }
}
public class MeshRenderer : Renderer { }
public class ParticleSystemRenderer : Renderer { }
public class SpriteRenderer : Renderer
{
    public Sprite sprite;
    public Color color = Color.white;
    public bool flipX, flipY;
    public Vector2 size = Vector2.one;
}
public class MeshFilter : Component
{
    public Mesh sharedMesh;
    /// <summary>
    /// The getter hands back the shared mesh itself; Unity's MeshFilter.mesh makes a copy of the
    /// shared mesh on first access and assigns it.
    /// </summary>
    public Mesh mesh { get => sharedMesh; set => sharedMesh = value; }
}

public sealed class Mesh : Object
{
    /// <summary>
    /// These arrays are plain fields here, so changes made in place show at once; Unity's Mesh
    /// returns a fresh copy on each read and changes only on assignment.
    /// </summary>
    public Vector3[] vertices = new Vector3[0];
    public Vector2[] uv = new Vector2[0];
    public int[] triangles = new int[0];
    public Mesh() { }
    public Mesh(string name) { this.name = name; }
}

public sealed class Shader : Object
{
    /// <summary>
    /// A new shader of the given name is always returned; Unity's Shader.Find gives null for a name
    /// it has no shader for.
    /// </summary>
    public static Shader Find(string name) => new Shader { name = name };
}

/// <summary>A material: named properties kept in a table (color is "_Color", mainTexture is "_MainTex").</summary>
public class Material : Object
{
    public Shader shader;
    public int renderQueue = 2000;
    Dictionary<string, object> _props = new Dictionary<string, object>();
    Material() { }
    public Material(Shader shader) { this.shader = shader; }
    public Material(Material source) { shader = source.shader; name = source.name; renderQueue = source.renderQueue; _props = new Dictionary<string, object>(source._props); }
    T Get<T>(string k, T def) => _props.TryGetValue(k, out var v) && v is T t ? t : def;
    public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
    public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
    public Color GetColor(string n) => Get(n, Color.white);
    public void SetColor(string n, Color c) => _props[n] = c;
    public Texture GetTexture(string n) => Get<Texture>(n, null);
    public void SetTexture(string n, Texture t) => _props[n] = t;
    public float GetFloat(string n) => Get(n, 0f);
    public void SetFloat(string n, float f) => _props[n] = f;
    public bool HasProperty(string n) => _props.ContainsKey(n);
}

public class Texture : Object
{
    public int width, height;
}
public sealed class Texture2D : Texture
{
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
}

/// <summary>A sprite: a named rectangle of a texture (placeholder art needs only a name and a size).</summary>
public sealed class Sprite : Object
{
    public Texture2D texture;
    public Rect rect = new Rect(0, 0, 100, 100);
    public Vector2 pivot = new Vector2(50, 50);
    public float pixelsPerUnit = 100;
    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
        new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
}

public sealed class Font : Object { public Font() { } public Font(string name) { this.name = name; } }

public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
public class TextMesh : Component
{
    public string text = "";
    public Color color = Color.white;
    public int fontSize;
}

/// <summary>Particles do not simulate; Play/Stop only track the playing state (main.duration seconds unless looping).</summary>
public sealed class ParticleSystem : Component
{
    public float duration = 5;
    public bool loop = true;
    [NoCopy] bool _playing;
    [NoCopy] double _started;
    public MainModule main => new MainModule(this);
    public bool isPlaying => _playing && (loop || Time.t - _started < duration);
    public bool isStopped => !isPlaying;
    public void Play(bool withChildren = true) { if (!isPlaying) _started = Time.t; _playing = true; Children(withChildren, p => p.Play(false)); }
    public void Stop(bool withChildren = true) { _playing = false; Children(withChildren, p => p.Stop(false)); }
    /// <summary>
    /// Nothing is cleared here because no particles exist; Unity's Clear removes every live
    /// particle.
    /// </summary>
    public void Clear(bool withChildren = true) { }
    void Children(bool yes, Action<ParticleSystem> f) { if (yes) foreach (var p in go.GetComponentsInChildren<ParticleSystem>(true)) if (!ReferenceEquals(p, this)) f(p); }
    public struct MainModule
    {
        readonly ParticleSystem ps;
        internal MainModule(ParticleSystem p) { ps = p; }
        public float duration { get => ps.duration; set => ps.duration = value; }
        public bool loop { get => ps.loop; set => ps.loop = value; }
    }
}

/// <summary>One animation event the host declares: after trigger (null: after the object is enabled) and delay
/// seconds, method is called by name on every MonoBehaviour of the animator's GameObject.</summary>
[Serializable]
public class AnimatorEvent
{
    public string trigger, method;
    public float delay;
}

/// <summary>Records triggers and parameters; plays the animation events the host declared with AddEvent.</summary>
public sealed class Animator : Behaviour
{
    public List<AnimatorEvent> events = new List<AnimatorEvent>();
    public float speed = 1;
    /// <summary>Every trigger set, oldest first.</summary>
    [NoCopy] public List<string> Triggers = new List<string>();
    /// <summary>Every state played with Play, oldest first.</summary>
    [NoCopy] public List<string> PlayedStates = new List<string>();
    [NoCopy] readonly List<(double at, string method)> _due = new List<(double, string)>();
    Dictionary<string, object> _params = new Dictionary<string, object>();
    public string LastTrigger => Triggers.Count > 0 ? Triggers[^1] : null;

    public void AddEvent(string trigger, string method, float delay) => events.Add(new AnimatorEvent { trigger = trigger, method = method, delay = delay });
    public void SetTrigger(string name) { Triggers.Add(name); _params[name] = true; if (live) Schedule(name); }
    public void ResetTrigger(string name) => _params.Remove(name);
    public void SetBool(string n, bool v) => _params[n] = v;
    public bool GetBool(string n) => _params.TryGetValue(n, out var v) && v is bool b && b;
    public void SetFloat(string n, float v) => _params[n] = v;
    public float GetFloat(string n) => _params.TryGetValue(n, out var v) && v is float f ? f : 0;
    public void SetInteger(string n, int v) => _params[n] = v;
    public int GetInteger(string n) => _params.TryGetValue(n, out var v) && v is int i ? i : 0;
    /// <summary>
    /// Only the state name is recorded, and layer and normalizedTime are ignored; Unity's Play
    /// moves the animator into that state.
    /// </summary>
    public void Play(string state, int layer = -1, float normalizedTime = 0) => PlayedStates.Add(state);

    void Schedule(string trigger)
    {
        foreach (var e in events)
            if (e.trigger == trigger && speed > 0) _due.Add((Time.t + e.delay / speed, e.method));
    }
    internal override void EngineEnable() => Schedule(null);
    internal override void EngineDisable() => _due.Clear();
    internal override void EngineTick()
    {
        for (int i = 0; i < _due.Count && live; i++)
            if (_due[i].at <= Time.t + 1e-7)
            {
                var m = _due[i].method; _due.RemoveAt(i--);
                Engine.SendMessage(new[] { go }, m, null, SendMessageOptions.DontRequireReceiver);
            }
    }
}
public class Collider2D : Behaviour
{
    public bool isTrigger;
}
public class Collision2D
{
    public Collider2D collider { get; set; }
    public Collider2D otherCollider { get; set; }
    public GameObject gameObject => collider?.gameObject;
    public Transform transform => collider?.transform;
}

/// <summary>What the host registered with Engine.RegisterResource.</summary>
public static class Resources
{
    public static Object Load(string path) => Engine.resources.TryGetValue(path, out var o) && o ? o : null;
    public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
    public static Object Load(string path, Type type)
    {
        var o = Load(path);
        if (type.IsInstanceOfType(o)) return o;
        if (o is GameObject g && typeof(Component).IsAssignableFrom(type)) return g.GetComponent(type);
        return null;
    }
    /// <summary>Done the next frame.</summary>
    public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { doneFrame = Time.frameCount + 1 };
    public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.AllObjects().OfType<T>().Distinct().ToArray();
}

/// <summary>Off a device: no Java class is found and fields read 0.</summary>
public static class AndroidJNI
{
    public static IntPtr FindClass(string name) => IntPtr.Zero;
    public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) => IntPtr.Zero;
    public static int GetStaticIntField(IntPtr clazz, IntPtr field) => 0;
}
public class AndroidJavaObject : IDisposable
{
    public AndroidJavaObject(string className, params object[] args) { }
    public T Call<T>(string method, params object[] args) => default;
    public void Call(string method, params object[] args) { }
    public T Get<T>(string field) => default;
    public T GetStatic<T>(string field) => default;
    public void Dispose() { }
}
public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) : base(className) { } }
