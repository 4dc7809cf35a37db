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
        /// <summary>
        /// Here buildIndex is the position of the name in the order in which scenes were first made
        /// active, unlike Unity, where it is the scene's index in the build settings.
        /// </summary>
        public int buildIndex { get; internal set; }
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
        public static Scene GetActiveScene() => _active;
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!Engine.HasScene(sceneName)) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because the host did not register it.");
            Engine.RequestScene(sceneName, mode);
        }
        internal static Scene SetActive(string name)
        {
            if (!_order.Contains(name)) _order.Add(name);
            _active = new Scene { handle = ++_handles, name = name, buildIndex = _order.IndexOf(name) };
            return _active;
        }
        internal static void RaiseLoaded(Scene s, LoadSceneMode m)
        {
            if (sceneLoaded == null) return;
            foreach (UnityAction<Scene, LoadSceneMode> d in sceneLoaded.GetInvocationList())
                try { d(s, m); } catch (Exception e) { Engine.Report(e); }
        }
        internal static void Reset() { sceneLoaded = null; _active = default; _order.Clear(); }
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
        public static void IsNull<T>(T v, string message = null) where T : class { if (v is Object o ? o : v != null) Fail("Value was not Null", message); }
        public static void IsNotNull<T>(T v, string message = null) where T : class { if (v is Object o ? !o : v == null) Fail("Value was Null", message); }
        public static void AreEqual<T>(T expected, T actual, string message = null) { if (!EqualityComparer<T>.Default.Equals(expected, actual)) Fail("Values are not equal. Expected: " + expected + " But was: " + actual, message); }
    }
}
