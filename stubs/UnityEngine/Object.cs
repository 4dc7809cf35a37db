// Plain stand-in for the Unity engine (not the engine itself): Object, Component, Behaviour, MonoBehaviour,
// coroutine yield instructions, attributes and small enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>Marks engine bookkeeping fields that Instantiate must not copy (the copy keeps its own).</summary>
[AttributeUsage(AttributeTargets.Field)] internal sealed class NoCopyAttribute : Attribute { }

public class Object
{
    static int _nextId;
    [NoCopy] readonly int _id = ++_nextId;
    [NoCopy] internal bool destroyed;
    string _name = "";
    public virtual string name { get => _name; set => _name = value; }
    public HideFlags hideFlags;
    public int GetInstanceID() => _id;
    public override int GetHashCode() => _id;
    public override bool Equals(object o) => o is Object u ? this == u : o is null && destroyed;
    public override string ToString() => name + " (" + GetType().FullName + ")";

    // A destroyed object compares equal to null and is false as a bool; its C# fields stay readable.
    public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    public static bool operator ==(Object a, Object b)
    {
        if (a is null) return b is null || b.destroyed;
        if (b is null) return a.destroyed;
        return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>Destroyed at the end of the frame (or once t seconds have passed), calling OnDestroy.</summary>
    public static void Destroy(Object obj, float t = 0) => Engine.QueueDestroy(obj, t);
    public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
    public static void DontDestroyOnLoad(Object obj)
    {
        var go = obj as GameObject ?? (obj as Component)?.gameObject;
        // For a child object, or a component on one, the hierarchy root is marked to be kept;
        // Unity only accepts root GameObjects and components on them, and gives a warning for
        // anything else.
        if (go is not null) go.transform.root.gameObject.keep = true;
    }

    public static Object Instantiate(Object original) => Engine.Clone(original, null, false, null, null);
    public static Object Instantiate(Object original, Transform parent) => Engine.Clone(original, parent, false, null, null);
    public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Engine.Clone(original, parent, instantiateInWorldSpace, null, null);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, null, true, position, rotation);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Clone(original, parent, true, position, rotation);
    public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, false, null, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent, false, null, null);
    public static T Instantiate<T>(T original, Transform parent, bool worldSpace) where T : Object => (T)Engine.Clone(original, parent, worldSpace, null, null);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, true, position, rotation);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Clone(original, parent, true, position, rotation);

    /// <summary>Components of type T on active scene objects.</summary>
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.LiveObjects(false).Where(g => g.activeInHierarchy).SelectMany(g => g.comps).OfType<T>().ToArray();
    public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
}

public class Component : Object
{
    [NoCopy] internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go?.transform;
    public string tag { get => go.tag; set => go.tag = value; }
    public override string name { get => go is not null ? go.name : base.name; set { if (go is not null) go.name = value; else base.name = value; } }
    public bool CompareTag(string t) => go.CompareTag(t);
    public T GetComponent<T>() => go.GetComponent<T>();
    public Component GetComponent(Type t) => go.GetComponent(t);
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>(bool includeInactive = false) => go.GetComponentInParent<T>(includeInactive);
    public bool TryGetComponent<T>(out T c) => go.TryGetComponent(out c);
    public void SendMessage(string m) => go.SendMessage(m);
    public void SendMessage(string m, object v) => go.SendMessage(m, v);
    public void SendMessage(string m, SendMessageOptions o) => go.SendMessage(m, o);
    public void SendMessage(string m, object v, SendMessageOptions o) => go.SendMessage(m, v, o);
    public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(m, v, o);
    public void SendMessageUpwards(string m, SendMessageOptions o) => go.SendMessageUpwards(m, null, o);
    public void BroadcastMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(m, v, o);
    public void BroadcastMessage(string m, SendMessageOptions o) => go.BroadcastMessage(m, null, o);
    /// <summary>Called once the component belongs to its GameObject (AddComponent or Instantiate).</summary>
    internal virtual void Attached() { }
}

public class Behaviour : Component
{
    bool _enabled = true;
    [NoCopy] internal bool awoken, live, started;
    public bool enabled
    {
        get => _enabled;
        set
        {
            if (_enabled == value) return;
            _enabled = value;
            if (go is null || go.prefab || !awoken) return;
            if (value && go.activeInHierarchy) Engine.Enable(this); else if (!value) Engine.Disable(this);
        }
    }
    public bool isActiveAndEnabled => _enabled && go is not null && go.activeInHierarchy;
    internal virtual void EngineAwake() { }
    internal virtual void EngineEnable() { }
    internal virtual void EngineDisable() { }
    internal virtual void EngineDestroy() { }
    internal virtual void EngineTick() { }
}

/// <summary>Scripts. Messages (Awake, Start, Update...) are found by name on the runtime type and its bases, any visibility.</summary>
public class MonoBehaviour : Behaviour
{
    internal override void EngineAwake() => Engine.Send(this, "Awake");
    internal override void EngineEnable() => Engine.Send(this, "OnEnable");
    internal override void EngineDisable() => Engine.Send(this, "OnDisable");
    internal override void EngineDestroy() => Engine.Send(this, "OnDestroy");
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public void StopCoroutine(Coroutine c) { if (c is not null) c.done = true; }
    public void StopCoroutine(IEnumerator e) => Engine.StopCoroutines(this, e);
    public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
    public static void print(object m) => Debug.Log(m);
}

/// <summary>A plain behaviour class (src adds one to host coroutines).</summary>
public class MonoScript : MonoBehaviour { }

public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
public sealed class WaitForEndOfFrame : YieldInstruction { }

public sealed class Coroutine : YieldInstruction
{
    internal MonoBehaviour owner;
    internal IEnumerator root;
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal object wait;
    internal double until;
    internal int frame;
    internal bool done;
}

/// <summary>Done from the frame after it was made (Resources.UnloadUnusedAssets).</summary>
public class AsyncOperation : YieldInstruction
{
    internal int doneFrame;
    public bool isDone => Time.frameCount >= doneFrame;
    /// <summary>
    /// progress is only ever 0 or 1, and allowSceneActivation is stored without effect; in Unity a
    /// scene load with allowSceneActivation false stops at progress 0.9 and isDone stays false
    /// until it is set back to true.
    /// </summary>
    public float progress => isDone ? 1 : 0;
    public bool allowSceneActivation { get; set; } = true;
}

public class UnityException : Exception
{
    public UnityException() { }
    public UnityException(string message) : base(message) { }
    public UnityException(string message, Exception inner) : base(message, inner) { }
}

/// <summary>HideInHierarchy also hides an object from Engine.SceneObjects.</summary>
[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }
public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Mouse0 = 323 }

[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
[AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string t) { tooltip = t; } }
/// <summary>
/// The height argument is dropped here; Unity's SpaceAttribute keeps it in a public height field.
/// </summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
/// <summary>
/// minLines and maxLines are dropped here; Unity's TextAreaAttribute keeps them in public fields.
/// </summary>
[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public sealed class RequireComponent : Attribute
{
    public Type m_Type0, m_Type1, m_Type2;
    public RequireComponent(Type t) { m_Type0 = t; }
    public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
    public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
}
[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
