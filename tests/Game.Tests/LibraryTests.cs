/*
 * Tests the game's shared popup, resource, screen, UI-fitting, collision, stats and utility code
 * against the engine world that Play.NewWorld resets. Each test starts a fresh world; most build
 * their objects inside a scene load through SceneBuilder.BuildScene, advance time with Engine.Run
 * or Engine.Step, then assert on statuses, raised events and component state. TestPopups,
 * SpecialPopup and TestPopupController give the popup tests a fixed set of ids and one three-step
 * sequence, and ChildCollisionReceiver records what a child forwards to its parent. The resource
 * tests put a new ResourceManager in place of the singleton and read its private cache by
 * reflection. The JSON test loads the game and an older Newtonsoft.Json into a separate load
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using System.IO;
using DG.Tweening;
using UINamespace;
using UnityEngine;
using UnityEngine.UI;
using Welnora.Core;
using Welnora.Core.UI;
using Welnora.Core.Utils;
using Welnora.Core.Utils.Newtonsoft.Json.Serialization;
using Xunit;
using static Game.Tests.SceneBuilder;

namespace Game.Tests
{
    public class TestPopups : PopupManager
    {
        /// <summary>
        /// The ids match the child object names that BuildPopups creates, and
        /// PopupManager_RegistersChildPopupsByName expects GetPopupById("B") to return the Popup on
        /// child "B".
        /// </summary>
        protected override void RegisterPopups()
        {
            RegisterPopup("A");
            RegisterPopup("B");
            RegisterPopup("C");
            // BuildPopups gives this child no Popup component, and PopupManager_MissingPopupsThrow
            // expects looking up this id to throw.
            RegisterPopup("NoPopup");
        }
    }

    /// <summary>
    /// Only child "A" carries this subclass, so GetPopup&lt;SpecialPopup&gt; can be checked as a
    /// lookup by type rather than by id.
    /// </summary>
    public class SpecialPopup : Popup { }

    public class TestPopupController : PopupController
    {
        protected override void InitPopupSequences()
        {
            base.InitPopupSequences();
            // The first entry is keyed by ExitCodeStart, so StartPopupSequence("S") shows "A".
            // Each later entry maps an exit code to the next popup: hiding A with "next" shows B,
            // and hiding B with "more" shows C.
            var sequence = new PopupSequence();
            sequence.AddEntry(new SequenceEntry(ExitCodeStart, "A"));
            sequence.AddEntry(new SequenceEntry("next", "B"));
            sequence.AddEntry(new SequenceEntry("more", "C"));
            _sequences["S"] = sequence;
        }
    }

    public class ChildCollisionReceiver : MonoBehaviour
    {
        /// <summary>
        /// Public so a test can read what arrived after sending a message to a child.
        /// </summary>
        public List<CollisionInfo> Received = new List<CollisionInfo>();

        /// <summary>
        /// Private and found by Unity message name, so only a SendMessage-style call from a child's
        /// BroadcastCollision fills the list.
        /// </summary>
        void OnChildTriggerEnter2D(CollisionInfo info) => Received.Add(info);
    }

    internal static class SceneBuilder
    {
        /// <summary>
        /// The root is returned right after LoadScene, so it is non-null only if the builder runs
        /// within that call. Each call registers the scene under the same name "T".
        /// </summary>
        public static GameObject BuildScene(Func<GameObject> build)
        {
            GameObject result = null;
            Engine.RegisterScene("T", () => result = build());
            Engine.LoadScene("T");
            return result;
        }

        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            // Passing the component types to the constructor adds them before the object is
            // parented.
            var go = new GameObject(name, components);
            // Passing false keeps the new object's local position, rotation and scale rather than
            // its world ones.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        public static RectTransform UiChild(GameObject parent, string name, float x, float y)
        {
            // Asking for RectTransform makes the object's transform a RectTransform, which the
            // cast depends on.
            var rect = (RectTransform)Child(parent, name, typeof(RectTransform)).transform;
            rect.anchoredPosition = new Vector2(x, y);
            return rect;
        }
    }

    public class LibraryTests
    {
        /// <summary>
        /// The "MainCamera" tag is what makes this camera the one Camera.main returns.
        /// </summary>
        private static Camera MainCamera() => new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();

        private static TestPopups BuildPopups()
        {
            // The four children are created before the manager and controller are added, so the
            // popups already exist under the root when those components start.
            return BuildScene(() =>
            {
                var root = new GameObject("Popups");
                Child(root, "A").AddComponent<SpecialPopup>();
                Child(root, "B").AddComponent<Popup>();
                Child(root, "C").AddComponent<Popup>();
                Child(root, "NoPopup");
                root.AddComponent<TestPopups>();
                root.AddComponent<TestPopupController>();
                return root;
            }).GetComponent<TestPopups>();
        }

        [Fact]
        public void PopupManager_RegistersChildPopupsByName()
        {
            Play.NewWorld();
            var manager = BuildPopups();

            // Only child "A" has SpecialPopup, so the lookup by type must land on it. Its Id
            // equals its object name, and it starts hidden and inactive.
            var a = manager.GetPopup<SpecialPopup>();
            Assert.Equal("A", a.name);
            Assert.Equal("A", a.Id);
            Assert.Same(manager.transform.Find("B").GetComponent<Popup>(), manager.GetPopupById("B"));
            Assert.Equal(Popup.StatusHidden, a.Status);
            Assert.False(a.gameObject.activeSelf);
        }

        [Fact]
        public void PopupManager_MissingPopupsThrow()
        {
            Play.NewWorld();
            var manager = BuildPopups();

            // EndPopup is never created in this scene, so the lookup by type fails; "NoPopup" is
            // registered but has no Popup component, which gives a different message.
            Assert.Equal("There is no such popup", Assert.Throws<Exception>(() => manager.GetPopup<EndPopup>()).Message);
            Assert.Equal("There is no popup with id = NoPopup", Assert.Throws<Exception>(() => manager.GetPopupById("NoPopup")).Message);
        }

        [Fact]
        public void Popup_ShowAndHide_GoThroughTheStatusesAndReportTheExitCode()
        {
            Play.NewWorld();
            var popup = BuildScene(() =>
            {
                var go = new GameObject("P");
                var delay = go.AddComponent<DelayBasedPopupAnimation>();
                // Both delays are 0.5 s, so each Engine.Run(0.6f) below carries one show or hide
                // past its animation.
                delay.showDelay = delay.hideDelay = 0.5f;
                go.AddComponent<Popup>();
                return go;
            }).GetComponent<Popup>();
            var shown = 0;
            var exitCodes = new List<string>();
            popup.ShowEndEvent += () => shown++;
            popup.HideEndEvent += exitCodes.Add;

            popup.Show();
            // Show changes the status and activates the object at once; it reaches StatusShown and
            // raises ShowEndEvent only after the delay.
            Assert.Equal(Popup.StatusShowing, popup.Status);
            Assert.True(popup.gameObject.activeSelf);
            Engine.Run(0.6f);
            Assert.Equal(Popup.StatusShown, popup.Status);
            Assert.Equal(1, shown);

            // The exit code given to Hide is kept in ExitCode and passed to HideEndEvent once
            // hiding ends.
            popup.Hide("submit");
            Assert.Equal(Popup.StatusHiding, popup.Status);
            Engine.Run(0.6f);
            Assert.Equal(Popup.StatusHidden, popup.Status);
            Assert.Equal("submit", popup.ExitCode);
            Assert.False(popup.gameObject.activeSelf);

            popup.Show();
            Engine.Run(0.6f);
            // Hide with no code reports "close", as the list asserted below shows.
            popup.Hide();
            Engine.Run(0.6f);
            Assert.Equal(new[] { "submit", "close" }, exitCodes);
            Play.NoErrors();
        }

        [Fact]
        public void PopupAnimationController_WaitsForEveryAnimation()
        {
            Play.NewWorld();
            var go = BuildScene(() =>
            {
                var p = new GameObject("P");
                p.AddComponent<DOTweenBasedPopupAnimation>();
                // The show animations end at 0.3 s (tween), 0.5 s (animator event) and 1 s
                // (delay); the hide animations end at 0.1 s, 0.5 s and 0.2 s. The popup finishes
                // only when the slowest one does.
                p.AddComponent<DelayBasedPopupAnimation>().showDelay = 1f;
                p.GetComponent<DelayBasedPopupAnimation>().hideDelay = 0.2f;
                p.AddComponent<UnityAnimationBasedPopupAnimation>();
                var animator = p.GetComponent<Animator>();
                // The animator reports the end of its Show and Hide clips through these event
                // names, 0.5 s into each clip.
                animator.AddEvent("Show", "ShowEnd_ANIMATOR", 0.5f);
                animator.AddEvent("Hide", "HideEnd_ANIMATOR", 0.5f);
                p.AddComponent<Popup>();
                return p;
            });
            var popup = go.GetComponent<Popup>();
            var tweened = go.GetComponent<DOTweenBasedPopupAnimation>();

            tweened.ShowTween = go.transform.DOScale(2f, 0.3f);
            popup.Show();
            // At 0.7 s the tween and the animator are done but the 1 s delay is not, so the popup
            // is still showing; by 1.1 s it is shown.
            Engine.Run(0.7f);
            Assert.Equal(Popup.StatusShowing, popup.Status);
            Engine.Run(0.4f);
            Assert.Equal(Popup.StatusShown, popup.Status);

            tweened.HideTween = go.transform.DOScale(1f, 0.1f);
            popup.Hide();
            // At 0.4 s the 0.5 s animator event has not fired yet; by 0.6 s every hide animation
            // has ended.
            Engine.Run(0.4f);
            Assert.Equal(Popup.StatusHiding, popup.Status);
            Engine.Run(0.2f);
            Assert.Equal(Popup.StatusHidden, popup.Status);

            // An animation that completes as it starts counts too.
            tweened.ShowTween = null;
            popup.Show();
            // With no show tween, only the 1 s delay and the animator remain, and 1.1 s covers
            // both.
            Engine.Run(1.1f);
            Assert.Equal(Popup.StatusShown, popup.Status);
            Play.NoErrors();
        }

        [Fact]
        public void PopupController_PlaysASequenceByExitCodes()
        {
            Play.NewWorld();
            var manager = BuildPopups();
            var controller = manager.GetComponent<TestPopupController>();
            Popup a = manager.GetPopupById("A"), b = manager.GetPopupById("B"), c = manager.GetPopupById("C");

            // Each Hide below is followed by an assertion with no Engine.Run in between, so the
            // controller swaps popups as soon as the hide is reported.
            controller.StartPopupSequence("S");
            Assert.Equal(Popup.StatusShown, a.Status);
            a.Hide("next");
            Assert.Equal(Popup.StatusHidden, a.Status);
            Assert.Equal(Popup.StatusShown, b.Status);
            b.Hide("more");
            Assert.Equal(Popup.StatusShown, c.Status);
            // Back from C shows B again rather than ending the sequence.
            c.Hide(PopupController.ExitCodeBack);
            Assert.Equal(Popup.StatusShown, b.Status);
            // While a sequence is still running, starting it again throws a message containing
            // "incomplete".
            Assert.Contains("incomplete", Assert.Throws<Exception>(() => controller.StartPopupSequence("S")).Message);
            b.Hide(PopupController.ExitCodeBack);
            Assert.Equal(Popup.StatusShown, a.Status);
            Assert.Equal(Popup.StatusHidden, b.Status);

            // Close from any step hides every popup and ends the sequence, so "S" can be started
            // again below.
            a.Hide(PopupController.ExitCodeClose);
            Assert.True(new[] { a, b, c }.All(p => p.Status == Popup.StatusHidden));
            controller.StartPopupSequence("S");
            Assert.Equal(Popup.StatusShown, a.Status);
            // Back from the first popup leaves the sequence.
            a.Hide(PopupController.ExitCodeBack);
            Assert.Equal(Popup.StatusHidden, a.Status);
            // This call must not throw, which shows that Back from the first popup ended the
            // running sequence.
            controller.StartPopupSequence("S");
            Assert.Equal("There is no sequence with such name", Assert.Throws<Exception>(() => controller.StartPopupSequence("none")).Message);
        }

        private static ResourceManager FreshResourceManager()
        {
            // Passing true lets Activator call a non-public constructor. Replacing the static
            // instance means scenes registered by an earlier test do not carry over.
            ResourceManager.instance = (ResourceManager)Activator.CreateInstance(typeof(ResourceManager), true);
            return ResourceManager.instance;
        }

        private static string[] Loaded(ResourceManager manager)
        {
            // The cache is the private _resources dictionary. Its keys are sorted so the
            // assertions do not depend on dictionary order.
            var field = typeof(ResourceManager).GetField("_resources", BindingFlags.NonPublic | BindingFlags.Instance);
            return ((Dictionary<string, UnityEngine.Object>)field.GetValue(manager)).Keys.OrderBy(k => k).ToArray();
        }

        [Fact]
        public void ResourceManager_LoadsTheSceneDifferenceAndReleasesTheRest()
        {
            Play.NewWorld();
            foreach (var name in new[] { "p1", "p2", "p3" })
            {
                Engine.RegisterResource(name, Engine.CreatePrefab(name));
            }

            var manager = FreshResourceManager();
            manager.RegisterResources("A", new List<string> { "p1", "p2" });
            manager.RegisterResources("B", new List<string> { "p2", "p3" });
            var completions = 0;
            manager.LoadComplete += () => completions++;

            manager.Load("A");
            Engine.Run(0.1f);
            // Loading scene A needs one frame; LoadComplete is raised once, after p1 and p2 are
            // both in the cache.
            Assert.Equal(new[] { "p1", "p2" }, Loaded(manager));
            Assert.Equal(1, completions);

            manager.Load("B");
            // Load switches CurrentScene and drops p1, which scene B does not list, at once. It
            // keeps the shared p2, and LoadComplete has not fired yet.
            Assert.Equal("B", manager.CurrentScene);
            Assert.Equal(new[] { "p2" }, Loaded(manager));
            Assert.Equal(1, completions);
            Engine.Run(0.1f);
            // After a frame, p3 is added and LoadComplete fires a second time.
            Assert.Equal(new[] { "p2", "p3" }, Loaded(manager));
            Assert.Equal(2, completions);
            Play.NoErrors();
        }

        [Fact]
        public void ResourceManager_RejectsUnknownScenesAndResourcesAndRegisteringTwice()
        {
            Play.NewWorld();
            var manager = FreshResourceManager();
            manager.RegisterResources("A", new List<string>());

            // A scene name may be registered only once. Loading a scene that was never registered
            // and loading an unknown resource also throw; the resource's name appears in the
            // message.
            Assert.Throws<UnityException>(() => manager.RegisterResources("A", new List<string>()));
            Assert.Throws<UnityException>(() => manager.Load("B"));
            Assert.Contains("missing", Assert.Throws<UnityException>(() => manager.LoadResource("missing")).Message);
        }

        [Fact]
        public void UtilCreate_InstantiatesARegisteredPrefab()
        {
            Play.NewWorld();
            FreshResourceManager();
            // The prefab's setup callback adds a Collider2D, so the copy can be checked for the
            // component.
            Engine.RegisterResource("Things/Box", Engine.CreatePrefab("Box", g => g.AddComponent<Collider2D>()));
            Engine.RegisterResource("Things/Mat", new Material((Shader)null));

            var box = Util.Create("Things/Box");
            // Create returns a new instance, not the loaded prefab, and names it by its resource
            // path, not by the prefab's own name "Box".
            Assert.NotSame(Resources.Load("Things/Box"), box);
            Assert.Equal("Things/Box", box.name);
            Assert.NotNull(box.GetComponent<Collider2D>());
            // The generic overload returns the T component of the new copy and names the object by
            // the given string.
            Assert.Equal("Named", Util.Create<Collider2D>("Things/Box", "Named").name);
            // A registered asset that is not a GameObject, here a material, is refused.
            Assert.Contains("not a GameObject", Assert.Throws<UnityException>(() => Util.Create("Things/Mat")).Message);
        }

        [Fact]
        public void ScreenManager_RaisesSizeChangesWithThePreviousSize()
        {
            Play.NewWorld();
            var screen = BuildScene(() =>
            {
                MainCamera();
                return new GameObject("Screen", typeof(ScreenManager));
            }).GetComponent<ScreenManager>();
            var changes = new List<(Vector2 previous, Vector2 current, float ortho)>();
            // Each event carries the previous and current screen sizes and the camera's
            // orthographic size.
            screen.ScreenSizeChange += e => changes.Add((e.PreviousSize, e.CurrentSize, e.OrthographicSize));

            // ScreenManager renames its object from "Screen" to "ScreenEvent".
            Assert.Equal("ScreenEvent", screen.name);
            Engine.Run(0.1f);
            // A frame with no change raises nothing.
            Assert.Empty(changes);
            Engine.SetScreen(1920, 1080);
            Engine.Run(0.1f);
            Camera.main.orthographicSize = 7;
            Engine.Run(0.1f);

            // The first event starts from the portrait default of 1080×1920 with orthographic size
            // 5. The second shows that a change to the camera's size alone raises an event whose
            // two sizes are equal.
            Assert.Equal(new[]
            {
                (new Vector2(1080, 1920), new Vector2(1920, 1080), 5f),
                (new Vector2(1920, 1080), new Vector2(1920, 1080), 7f)
            }, changes);
        }

        [Fact]
        public void ScreenObserver_RaisesOrientationChanges()
        {
            Play.NewWorld();
            // The static observer outlives the engine world of an earlier test; its hidden object is put back.
            RuntimeHelpers.RunClassConstructor(typeof(ScreenObserver).TypeHandle);
            // The nested object is put back only when it is missing, so a world that still has it
            // does not get a second observer.
            if (Engine.FindPath("[ScreenObserver]") == null)
            {
                // The observer's worker type is non-public, so it is found by name and added by
                // reflection.
                new GameObject("[ScreenObserver]").AddComponent(typeof(ScreenObserver).GetNestedType("ScreenObserverImpl", BindingFlags.NonPublic));
            }

            // One frame runs before subscribing, so anything the observer raises on its first
            // frame is not recorded.
            Engine.Step();
            var changes = new List<Orientation>();
            ScreenObserver.OrientationChanged += changes.Add;

            // Starting from the portrait default, each size flips the orientation, with a square
            // screen counting as landscape, so the three steps raise exactly three events.
            foreach (var (width, height) in new[] { (1000, 1000), (1080, 1920), (1920, 1080) })
            {
                Engine.SetScreen(width, height);
                Engine.Step();
            }

            Assert.Equal(new[] { Orientation.Landscape, Orientation.Portrait, Orientation.Landscape }, changes);
            Assert.Equal(Orientation.Landscape, ScreenObserver.Orientation);
        }

        [Fact]
        public void UIChildClipper_DeactivatesChildrenOffScreenAfterItsInterval()
        {
            Play.NewWorld();
            var clipper = BuildScene(() =>
            {
                var root = new GameObject("Canvas", typeof(RectTransform));
                // "In" sits at the middle of a 1080×1920 screen, "Edge" just past the left border
                // and "Out" far beyond it.
                UiChild(root, "In", 540, 960);
                UiChild(root, "Edge", -40, 960);
                UiChild(root, "Out", -500, 960);
                root.AddComponent<UIChildClipper>();
                return root;
            });
            var outside = clipper.transform.Find("Out");

            Assert.True(outside.gameObject.activeSelf);
            // Children are not clipped on the first frame; 0.15 s covers a check, after which only
            // the child far off screen is deactivated while the one just past the edge stays
            // active.
            Engine.Run(0.15f);
            Assert.True(clipper.transform.Find("In").gameObject.activeSelf);
            Assert.True(clipper.transform.Find("Edge").gameObject.activeSelf);
            Assert.False(outside.gameObject.activeSelf);

            ((RectTransform)outside).anchoredPosition = new Vector2(100, 100);
            // Moving the child back on screen reactivates it at the next check.
            Engine.Run(0.15f);
            Assert.True(outside.gameObject.activeSelf);
            Play.NoErrors();
        }

        [Fact]
        public void ScreenRenderingOptimizer_CollidersFollowVisibility()
        {
            Play.NewWorld();
            // These objects are built without a scene because UpdateColliders is a static call
            // that takes the list directly.
            var visible = new GameObject("Visible");
            var visibleCollider = visible.AddComponent<Collider2D>();
            visibleCollider.enabled = false;
            // The only renderer sits on a grandchild, so renderers are searched down the
            // hierarchy; the collider starts disabled so the call must turn it on.
            Child(Child(visible, "Body"), "Art").AddComponent<MeshRenderer>();
            var hidden = new GameObject("Hidden");
            // The only renderer here is disabled, and the collider on a child of this object is
            // expected to be turned off.
            hidden.AddComponent<MeshRenderer>().enabled = false;
            var hiddenChildCollider = Child(hidden, "Part").AddComponent<Collider2D>();
            var gone = new GameObject("Gone");
            UnityEngine.Object.DestroyImmediate(gone);
            var items = new List<GameObject> { visible, gone, hidden };

            ScreenRenderingOptimizer.UpdateColliders(items);

            Assert.True(visibleCollider.enabled);
            Assert.False(hiddenChildCollider.enabled);
            // The destroyed entry is removed from the list in place, and the other entries keep
            // their order.
            Assert.Equal(new[] { visible, hidden }, items);
        }

        [Fact]
        public void CameraFit_ScalesToTheCameraWidthUpToOne()
        {
            Play.NewWorld();
            var element = BuildScene(() =>
            {
                MainCamera();
                var go = new GameObject("Background");
                go.transform.localScale = new Vector3(3, 3, 2);
                // With orthographic size 5 on the 1080×1920 default, the camera is 10 × 1080 /
                // 1920 = 5.625 units wide, half of the 11.25-unit width, hence the expected 0.5.
                go.AddComponent<Primitive2D>().size = new Vector2(11.25f, 4);
                go.AddComponent<CameraFit>();
                return go;
            }).transform;

            // The scale is replaced in x and y, not multiplied by the starting 3, and z keeps its
            // 2.
            Assert.Equal(new Vector3(0.5f, 0.5f, 2), element.localScale);
            Engine.SetScreen(1920, 1080);
            Engine.Step();
            // At 1920×1080 the camera is about 17.8 units wide, which would need a scale above
            // one, so the scale is capped at one.
            Assert.Equal(new Vector3(1, 1, 2), element.localScale);
        }

        [Fact]
        public void BroadcastCollision_ReachesTheParentAsCollisionInfo()
        {
            Play.NewWorld();
            var parent = new GameObject("Parent");
            var receiver = parent.AddComponent<ChildCollisionReceiver>();
            var child = Child(parent, "Child");
            child.AddComponent<BroadcastCollision>();
            var other = new GameObject("Other").AddComponent<Collider2D>();

            // SendMessage stands in for a physics trigger hitting the child.
            child.SendMessage("OnTriggerEnter2D", other);

            var info = Assert.Single(receiver.Received);
            // Self is the child that was hit, not the parent that receives the message.
            Assert.Same(child, info.Self);
            Assert.Same(other, info.Collider);
            Play.NoErrors();
        }

        [Fact]
        public void StatsDisplay_ShowsTheLastWholeSecondsFrameCount()
        {
            Play.NewWorld();
            var text = BuildScene(() => new GameObject("Stats", typeof(Text), typeof(StatsDisplay))).GetComponent<Text>();

            Engine.Run(0.5f);
            // Before a full second has passed, the text shows 0.
            Assert.Equal("0", text.text);
            Engine.Run(0.6f);
            // The engine's 60 frames a second.
            Assert.Equal("60", text.text);
        }

        [Fact]
        public void Util_ParsesEnumsCaseSensitivelyAndComparesByX()
        {
            Play.NewWorld();
            Assert.True(Util.TryParseEnum("Landscape", out Orientation parsed));
            Assert.Equal(Orientation.Landscape, parsed);
            Assert.False(Util.TryParseEnum("landscape", out parsed));
            Assert.False(Util.TryParseEnum("Sideways", out parsed));
            Assert.Equal(default, parsed);

            // The object initializer sets the position through each new object's transform.
            var objects = new[] { 3f, -1f, 3f, 0f }.Select(x => new GameObject { transform = { position = new Vector3(x, 0, 0) } }).ToList();
            objects.Sort(new Util.CompareX());
            Assert.Equal(new[] { -1f, 0f, 3f, 3f }, objects.Select(o => o.transform.position.x));
            // Objects with equal x compare as 0, so the sort leaves their order to List.Sort.
            Assert.Equal(0, new Util.CompareX().Compare(objects[2], objects[3]));
        }

        public class Saved
        {
            /// <summary>
            /// The properties are PascalCase in C#, so the output shows whether the resolver
            /// camel-cases them.
            /// </summary>
            public int MaxDepth { get; set; }
            /// <summary>
            /// The dictionary holds the same type, so a nested object shows both a kept key and
            /// camel-cased properties inside it.
            /// </summary>
            public Dictionary<string, Saved> ByZone { get; set; }
        }

        /// <summary>
        /// The test host brings Newtonsoft.Json 13, which dropped the setter the resolver uses; the
        /// game and the 9.0.1 it is built against are loaded side by side for the serialization.
        /// </summary>
        private class Json9Context : AssemblyLoadContext
        {
            /// <summary>
            /// Only these two names are resolved here; returning null for any other name makes the
            /// runtime fall back to the default load context.
            /// </summary>
            protected override Assembly Load(AssemblyName name)
            {
                // NUGET_PACKAGES overrides the folder; without it, the user's .nuget/packages
                // folder is used.
                var packages = Environment.GetEnvironmentVariable("NUGET_PACKAGES")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".nuget", "packages");
                return name.Name == "Newtonsoft.Json" ? LoadFromAssemblyPath(Path.Combine(packages, "newtonsoft.json", "9.0.1", "lib", "netstandard1.0", "Newtonsoft.Json.dll"))
                    : name.Name == "Game" ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Game.dll"))
                    : null;
            }
        }

        [Fact]
        public void JsonResolver_CamelCasesPropertiesButKeepsDictionaryKeys()
        {
            Play.NewWorld();
            // The types in this context are not the ones the test compiled against, so settings,
            // resolver and serializer are all reached by reflection.
            var context = new Json9Context();
            var json = context.LoadFromAssemblyName(new AssemblyName("Newtonsoft.Json"));
            // The resolver type is looked up by its full name in the Game assembly loaded into
            // this context, so it binds to the older Newtonsoft.Json.
            var resolver = context.LoadFromAssemblyName(new AssemblyName("Game")).GetType(typeof(CamelCasePropertyNamesExceptDictionaryKeysContractResolver).FullName);
            var settingsType = json.GetType("Newtonsoft.Json.JsonSerializerSettings");
            var settings = Activator.CreateInstance(settingsType);
            settingsType.GetProperty("ContractResolver").SetValue(settings, Activator.CreateInstance(resolver));
            var serialize = json.GetType("Newtonsoft.Json.JsonConvert").GetMethod("SerializeObject", new[] { typeof(object), settingsType });
            var saved = new Saved { MaxDepth = 3, ByZone = new Dictionary<string, Saved> { ["ClayFields"] = new Saved { MaxDepth = 9 } } };

            // Property names come out camel-cased while the key "ClayFields" keeps its case, and
            // the unset nested dictionary is written as null.
            Assert.Equal("{\"maxDepth\":3,\"byZone\":{\"ClayFields\":{\"maxDepth\":9,\"byZone\":null}}}", serialize.Invoke(null, new object[] { saved, settings }));
        }

        [Fact]
        public void DeviceFitting_FollowsTheScreenShapeAndKeepsThePositionWithoutANotch()
        {
            Play.NewWorld();
            // The scene is registered directly because it is loaded twice, once for each screen
            // shape.
            Engine.RegisterScene("T", () =>
            {
                var sizeSetter = MainCamera().gameObject.AddComponent<CameraSizeSetter>();
                sizeSetter.fieldOfViewForWide = 50;
                sizeSetter.fieldOfViewForTall = 70;
                var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
                canvas.GetComponent<CanvasScaler>().matchWidthOrHeight = 0.5f;
                canvas.AddComponent<CanvasScaleSetter>();
                UiChild(canvas, "TopBar", 10, 50).gameObject.AddComponent<IPhoneXPositionSetter>().positionY = -100;
            });

            // The screen is set before each load, so the setters read the new size when the scene
            // starts.
            Engine.SetScreen(1080, 2340);
            Engine.LoadScene("T");
            // At 1080×2340 the tall field of view is used, the canvas matches width, and TopBar
            // keeps its position instead of taking positionY.
            Assert.Equal(70f, Camera.main.fieldOfView);
            Assert.Equal(0f, Engine.FindPath("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
            Assert.Equal(new Vector2(10, 50), ((RectTransform)Engine.FindPath("Canvas/TopBar").transform).anchoredPosition);

            Engine.SetScreen(1080, 1944);
            Engine.LoadScene("T");
            // At 1080×1944 the wide field of view is used and the canvas matches height.
            Assert.Equal(50f, Camera.main.fieldOfView);
            Assert.Equal(1f, Engine.FindPath("Canvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
            Play.NoErrors();
        }
    }
}
