// Plain stand-in for the Unity engine (not the engine itself): GameObject, Transform, RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> comps = new List<Component>();
    internal bool activeSelfField = true, prefab, keep;
    /// <summary>
    /// Any string is accepted as a tag here and CompareTag only compares strings; Unity throws when
    /// a tag not defined in its tag list is assigned, and logs an error when one is compared.
    /// </summary>
    public string tag = "Untagged";
    /// <summary>
    /// Any int is stored as the layer here; Unity only accepts layers 0 to 31 and logs an error for
    /// others.
    /// </summary>
    public int layer;
    public Transform transform { get; internal set; }
    public GameObject gameObject => this;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, false) { }
    public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)))
    {
        foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
    }
    internal GameObject(string name, bool rect)
    {
        this.name = name;
        prefab = Engine.prefabDepth > 0;
        var tr = rect ? new RectTransform() : new Transform();
        tr.go = this; transform = tr; comps.Add(tr);
        Engine.Register(this);
    }

    public bool activeSelf => activeSelfField;
    public bool activeInHierarchy => activeSelfField && (transform.parent is null || transform.parent.go.activeInHierarchy);

    public void SetActive(bool value)
    {
        if (activeSelfField == value) return;
        var was = activeInHierarchy;
        activeSelfField = value;
        var now = activeInHierarchy;
        if (was && !now) Engine.Deactivate(this); else if (!was && now) Engine.Activate(this);
    }

    public bool CompareTag(string t) => tag == t;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type t)
    {
        if (typeof(Transform).IsAssignableFrom(t))
        {
            if (t == typeof(RectTransform) && !(transform is RectTransform)) return Engine.MakeRect(this);
            return transform;
        }
        if (t.IsAbstract || t.IsInterface) { Debug.LogError("Cannot add component of abstract type " + t.Name); return null; }
        foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
            foreach (var rt in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                if (rt != null && GetComponent(rt) is null && !rt.IsAbstract) AddComponent(rt);
        var c = (Component)Activator.CreateInstance(t, true);
        c.go = this; comps.Add(c); c.Attached();
        if (c is Behaviour b) Engine.WakeAdded(b);
        return c;
    }

    public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
    public Component GetComponent(Type t) { foreach (var c in comps) if (t.IsInstanceOfType(c)) return c; return null; }
    public bool TryGetComponent<T>(out T c) { c = GetComponent<T>(); return c != null; }
    public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
    IEnumerable<GameObject> Tree(bool inactive)
    {
        if (!inactive && !activeInHierarchy) yield break;
        yield return this;
        foreach (var ch in transform.children.ToArray()) foreach (var g in ch.go.Tree(inactive)) yield return g;
    }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.comps).OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInParent<T>(bool includeInactive = false)
    {
        var r = new List<T>();
        for (var t = transform; t is not null; t = t.parent) if (includeInactive || t.go.activeInHierarchy) r.AddRange(t.go.comps.OfType<T>());
        return r.ToArray();
    }
    public T GetComponentInParent<T>(bool includeInactive = false) => GetComponentsInParent<T>(includeInactive).FirstOrDefault();

    public void SendMessage(string m) => SendMessage(m, null, SendMessageOptions.RequireReceiver);
    public void SendMessage(string m, object v) => SendMessage(m, v, SendMessageOptions.RequireReceiver);
    public void SendMessage(string m, SendMessageOptions o) => SendMessage(m, null, o);
    public void SendMessage(string m, object v, SendMessageOptions o) => Engine.SendMessage(new[] { this }, m, v, o);
    public void SendMessageUpwards(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver)
    {
        var l = new List<GameObject>(); for (var t = transform; t is not null; t = t.parent) l.Add(t.go);
        Engine.SendMessage(l, m, v, o);
    }
    public void SendMessageUpwards(string m, SendMessageOptions o) => SendMessageUpwards(m, null, o);
    public void BroadcastMessage(string m, object v = null, SendMessageOptions o = SendMessageOptions.RequireReceiver) => Engine.SendMessage(Tree(true).ToList(), m, v, o);
    public void BroadcastMessage(string m, SendMessageOptions o) => BroadcastMessage(m, null, o);

    /// <summary>Active scene object by name, or by path "a/b" (a leading "/" means a root).</summary>
    public static GameObject Find(string name)
    {
        var parts = name.Split('/');
        bool rooted = name.StartsWith("/");
        var segs = parts.Where(p => p.Length > 0).ToArray();
        if (segs.Length == 0) return null;
        foreach (var g in Engine.LiveObjects(false))
        {
            if (g.name != segs[^1] || !g.activeInHierarchy) continue;
            var t = g.transform; var ok = true;
            for (int i = segs.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t is not null && t.name == segs[i]; }
            if (ok && (!rooted || t.parent is null)) return g;
        }
        return null;
    }
}

/// <summary>Position, rotation and scale in a parent/child hierarchy. Rotation does not take part in
/// composing world positions: position = parent.position + Scale(parent.lossyScale, localPosition).</summary>
public class Transform : Component, IEnumerable
{
    [NoCopy] internal Transform parentField;
    [NoCopy] internal List<Transform> children = new List<Transform>();
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = Vector3.one;

    public Transform parent { get => parentField; set => SetParent(value, true); }
    public Transform root { get { var t = this; while (t.parentField is not null) t = t.parentField; return t; } }
    public int childCount => children.Count;
    public Transform GetChild(int i) => children[i];
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public Vector3 lossyScale => parentField is null ? localScale : Vector3.Scale(parentField.lossyScale, localScale);
    public Vector3 position
    {
        get => parentField is null ? localPosition : parentField.position + Vector3.Scale(parentField.lossyScale, localPosition);
        set => localPosition = parentField is null ? value : Div(value - parentField.position, parentField.lossyScale);
    }
    public Quaternion rotation
    {
        get => parentField is null ? localRotation : parentField.rotation * localRotation;
        set => localRotation = parentField is null ? value : Quaternion.Inverse(parentField.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    static float D(float a, float b) => b == 0 ? 0 : a / b;
    static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z));

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (ReferenceEquals(p, parentField)) return;
        for (var t = p; t is not null; t = t.parentField) if (ReferenceEquals(t, this)) return;
        bool was = go.activeInHierarchy;
        Vector3 pos = position, scale = lossyScale; var rot = rotation;
        parentField?.children.Remove(this);
        parentField = p;
        p?.children.Add(this);
        if (worldPositionStays) { position = pos; rotation = rot; localScale = p is null ? scale : Div(scale, p.lossyScale); }
        bool now = go.activeInHierarchy;
        if (was && !now) Engine.Deactivate(go); else if (!was && now) Engine.Activate(go);
    }
    public void Translate(Vector3 d) => position += d;
    /// <summary>
    /// TransformPoint and InverseTransformPoint use only position and lossyScale, so a rotated
    /// transform maps points as if it were unrotated; Unity also applies the rotation in both
    /// directions.
    /// </summary>
    public Vector3 TransformPoint(Vector3 p) => position + Vector3.Scale(lossyScale, p);
    public Vector3 InverseTransformPoint(Vector3 p) => Div(p - position, lossyScale);

    /// <summary>
    /// A root transform reports index 0 here, and SetSiblingIndex does nothing for it; Unity orders
    /// root transforms among the scene's roots, so both work for roots there.
    /// </summary>
    public int GetSiblingIndex() => parentField?.children.IndexOf(this) ?? 0;
    public void SetSiblingIndex(int i)
    {
        if (parentField is null) return;
        var l = parentField.children; l.Remove(this); l.Insert(Mathf.Clamp(i, 0, l.Count), this);
    }
    public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

    /// <summary>Child by name or path "a/b", including inactive children; null when missing.</summary>
    public Transform Find(string path)
    {
        var t = this;
        foreach (var seg in path.Split('/'))
        {
            if (seg.Length == 0) continue;
            t = t.children.FirstOrDefault(c => c.go.name == seg);
            if (t is null) return null;
        }
        return t;
    }
}

/// <summary>UI transform. The anchored position is the local x/y (anchors are taken as the parent's centre).</summary>
public sealed class RectTransform : Transform
{
    public Vector2 sizeDelta = new Vector2(100, 100);
    public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f), pivot = new Vector2(0.5f, 0.5f);
    public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
    public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
    /// <summary>Corners bottom-left, top-left, top-right, bottom-right in world space.</summary>
    public void GetWorldCorners(Vector3[] corners)
    {
        var r = rect;
        corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin)); corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
        corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax)); corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
    }
}

public static class RectTransformUtility
{
    /// <summary>UI positions are taken as screen pixels: the local point is the screen point seen from the rect.</summary>
    public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
    {
        // The cam argument is ignored and true is always returned; Unity projects the point
        // through the camera onto the rect's plane and returns false when it cannot reach that
        // plane.
        localPoint = rect.InverseTransformPoint(screenPoint);
        return true;
    }
}
