// Plain stand-in for the Unity engine (not the engine itself): scene loading (the host registers scenes with
// Engine.RegisterScene) and UnityEngine.Assertions.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public string path => name == null ? null : "Assets/Scenes/" + name + ".unity";
        public bool isLoaded => handle != 0;
        public bool IsValid() => handle != 0;
        public bool Equals(Scene o) => handle == o.handle;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    /// <summary>LoadScene takes effect at the start of the next frame (see Engine.Step).</summary>
    public static class SceneManager
    {
        static Scene _active;
        static int _handles;
        static readonly List<string> _order = new List<string>();
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static int sceneCount => _active.IsValid() ? 1 : 0;
        public static Scene GetActiveScene() => _active;
        public static Scene GetSceneByName(string name) => _active.name == name ? _active : default;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Engine.HasScene(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because the host did not register it.");
            Engine.RequestScene(sceneName, mode);
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            LoadScene(sceneName, mode);
            return new AsyncOperation { doneFrame = Time.frameCount + 1 };
        }
        internal static Scene SetActive(string name)
        {
            var old = _active;
            if (!_order.Contains(name)) _order.Add(name);
            _active = new Scene { handle = ++_handles, name = name, buildIndex = _order.IndexOf(name) };
            if (old.IsValid()) sceneUnloaded?.Invoke(old);
            activeSceneChanged?.Invoke(old, _active);
            return _active;
        }
        internal static void RaiseLoaded(Scene s, LoadSceneMode m)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> d in sceneLoaded.GetInvocationList())
                try { d(s, m); } catch (Exception e) { Engine.Report(e); }
        }
        internal static void Reset() { sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; _active = default; _order.Clear(); }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(message + (userMessage == null ? "" : " " + userMessage)) { } }

    /// <summary>Throws AssertionException on failure.</summary>
    public static class Assert
    {
        static void Fail(string m, string u) => throw new AssertionException(m, u);
        public static void IsTrue(bool c, string message = null) { if (!c) Fail("Value was False", message); }
        public static void IsFalse(bool c, string message = null) { if (c) Fail("Value was True", message); }
        public static void IsNull<T>(T v, string message = null) where T : class { if (v is Object o ? o : v != null) Fail("Value was not Null", message); }
        public static void IsNotNull<T>(T v, string message = null) where T : class { if (v is Object o ? !o : v == null) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " But was: " + actual, message); }
        public static void AreNotEqual<T>(T expected, T actual, string message = null) { if (EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are equal: " + actual, message); }
        public static void AreApproximatelyEqual(float expected, float actual, float tolerance = 1e-5f, string message = null) { if (Math.Abs(expected - actual) > tolerance) Fail("Values are not close. Expected: " + expected + " But was: " + actual, message); }
    }
}
