/*
 * Runs Unity components in a simulated world and checks what they do to their objects. Every test
 * starts with Play.NewWorld. Objects are built either directly or inside SceneBuilder.BuildScene,
 * whose lambda returns the root it builds, and Child adds named children. Time passes through
 * Engine.Step and Engine.Run, and Engine.Press reports whether a press reached a button. Several
 * tests end with Play.NoErrors so that any error logged on the way fails them.
 */
using System.Collections.Generic;
using System.Linq;
using Gameplay;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Welnora.Core.UI;
using Xunit;
using static Game.Tests.SceneBuilder;

namespace Game.Tests
{
    public class SceneComponentTests
    {
        [Fact]
        public void ScaleSetter_RestoresThePrefabScaleOnSpawn()
        {
            Play.NewWorld();
            var pool = PoolManager.Pools.Create("T");
            pool.AddPrefab(Engine.CreatePrefab("Gem", g =>
            {
                g.transform.localScale = new Vector3(2, 2, 2);
                g.AddComponent<ScaleSetter>();
            }));

            // A spawned gem is scaled to 5, despawned and spawned again. The pool hands back the
            // same instance, and ScaleSetter has put the prefab's scale of 2 back.
            var gem = pool.Spawn("Gem");
            gem.localScale = new Vector3(5, 5, 5);
            pool.Despawn(gem);
            var again = pool.Spawn("Gem");

            Assert.Same(gem, again);
            Assert.Equal(new Vector3(2, 2, 2), again.localScale);
        }

        [Fact]
        public void SortingLayerSetter_AppliesEachEntryOnWake()
        {
            Play.NewWorld();
            var root = BuildScene(() =>
            {
                var go = new GameObject("Hero");
                // Each entry pairs a new child's MeshRenderer with a sorting layer name and order.
                SortingLayer Entry(string child, string layer, int order) =>
                    new SortingLayer { meshRenderer = Child(go, child, typeof(MeshRenderer)).GetComponent<MeshRenderer>(), sortingLayerName = layer, sortingLayerOrder = order };
                go.AddComponent<SortingLayerSetter>().sortingLayersList = new List<SortingLayer> { Entry("Body", "Front", 3), Entry("Shadow", "Back", -1) };
                return go;
            });

            // The checks follow BuildScene directly, with no Engine step, so the entries were
            // already applied while the scene was built.
            var body = root.transform.Find("Body").GetComponent<MeshRenderer>();
            var shadow = root.transform.Find("Shadow").GetComponent<MeshRenderer>();
            Assert.Equal(("Front", 3), (body.sortingLayerName, body.sortingOrder));
            Assert.Equal(("Back", -1), (shadow.sortingLayerName, shadow.sortingOrder));
        }

        [Fact]
        public void GaugeProgressBar_ColoursByThreeThresholds()
        {
            Play.NewWorld();
            var bar = new GameObject("Bar", typeof(RectTransform)).AddComponent<GaugeProgressBar>();
            bar.mainImage = bar.gameObject.AddComponent<Image>();
            Color full = new Color(0, 1, 0), half = new Color(1, 1, 0), low = new Color(1, 0, 0);
            bar.fullEnergyColor = full;
            bar.halfEnergyColor = half;
            bar.lowEnergyColor = low;

            // Select is lazy, so each fill is set and its colour read only while Assert.Equal
            // enumerates. The thresholds fall between 0.55 and 0.54 (full to half) and between
            // 0.25 and 0.24 (half to low).
            var colours = new[] { 0.55f, 0.54f, 0.25f, 0.24f }.Select(fill =>
            {
                bar.mainImage.fillAmount = fill;
                bar.SetProgressBarColor();
                return bar.mainImage.color;
            });
            Assert.Equal(new[] { full, half, half, low }, colours);

            // Init fills the bar to 1 and so shows the full colour.
            bar.Init();
            Assert.Equal((1f, full), (bar.GetAmount(), bar.mainImage.color));
        }

        [Fact]
        public void HeroGaugeHitAnimation_ShowsTheCoinsThenHidesItself()
        {
            Play.NewWorld();
            var hit = BuildScene(() =>
            {
                var go = new GameObject("HitAnimation", typeof(RectTransform));
                Child(go, "BG", typeof(RectTransform), typeof(CanvasGroup));
                Child(go, "StatusText", typeof(RectTransform), typeof(Text));
                Child(go, "CoinText", typeof(RectTransform), typeof(Text));
                go.AddComponent<HeroGaugeHitAnimation>();
                return go;
            });
            var status = hit.transform.Find("StatusText").GetComponent<Text>();
            // The animation starts hidden, and after one step its status text is transparent.
            Assert.False(hit.activeSelf);
            Engine.Step();
            Assert.Equal(0f, status.color.a);

            // Show activates the object and writes the coin count with a plus sign.
            hit.GetComponent<HeroGaugeHitAnimation>().Show(25);
            Assert.True(hit.activeSelf);
            Assert.Equal("+25", hit.transform.Find("CoinText").GetComponent<Text>().text);
            // After 0.3 s both the text and the background are fully visible.
            Engine.Run(0.3f);
            Assert.Equal(1f, status.color.a);
            Assert.Equal(1f, hit.transform.Find("BG").GetComponent<CanvasGroup>().alpha);
            // At 1.3 s the animation is still shown, and by 1.5 s it has hidden itself and faded
            // the text again, so the hide falls between those times.
            Engine.Run(1f);
            Assert.True(hit.activeSelf);
            Engine.Run(0.2f);
            Assert.False(hit.activeSelf);
            Assert.Equal(0f, status.color.a);
            Play.NoErrors();
        }

        [Fact]
        public void CanvasGroupUIInteractionGroup_BlocksThePopupButtonsWhileItAnimates()
        {
            Play.NewWorld();
            var popup = BuildScene(() =>
            {
                var go = new GameObject("Popup", typeof(RectTransform), typeof(CanvasGroup));
                go.AddComponent<CanvasGroupUIInteractionGroup>()._canvasGroup = go.GetComponent<CanvasGroup>();
                var animation = go.AddComponent<DelayBasedPopupAnimation>();
                animation.showDelay = animation.hideDelay = 0.5f;
                go.AddComponent<Popup>();
                Child(go, "Btn", typeof(RectTransform), typeof(Image), typeof(Button));
                return go;
            }).GetComponent<Popup>();
            var button = popup.transform.Find("Btn").gameObject;
            var clicks = 0;
            button.GetComponent<Button>().onClick.AddListener(() => clicks++);

            // Both delays are 0.5 s. Right after Show the press is refused and no click counts.
            popup.Show();
            Assert.False(Engine.Press(button));
            Assert.Equal(0, clicks);
            // At 0.6 s the show has finished and a press gets through.
            Engine.Run(0.6f);
            Assert.True(Engine.Press(button));
            Assert.Equal(1, clicks);
            // Once Hide is called, presses no longer click, so the count stays at 1.
            popup.Hide();
            Engine.Press(button);
            Assert.Equal(1, clicks);
            Play.NoErrors();
        }

        [Fact]
        public void IosHapticManager_SetsItsInstanceOnStart()
        {
            Play.NewWorld();
            // Instance is cleared first so that the check below proves this component set it.
            IosHapticManager.Instance = null;
            var manager = BuildScene(() => new GameObject("Haptics", typeof(IosHapticManager))).GetComponent<IosHapticManager>();

            Assert.Same(manager, IosHapticManager.Instance);
            // Triggering a light impact must log no error.
            manager.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
            Play.NoErrors();
        }

        [Fact]
        public void EndGameSoilMaterialSetter_UsesTheZonesFirstLayerMaterial()
        {
            Play.NewWorld();
            // Six soil materials, Layer1 to Layer6, stand for the zone layers.
            var materials = Enumerable.Range(1, 6).Select(i => new Material(Shader.Find("Soil")) { name = "Layer" + i }).ToList();
            var soil = BuildScene(() =>
            {
                var layers = new GameObject("Layers").AddComponent<Layers>();
                layers.layerMaterials = materials;
                layers.allMeshes = new List<Mesh>();
                var controllerObject = new GameObject("GameController");
                // The controller object is deactivated before GameController is added, so that the
                // component does not wake. The test needs only its Instance and CurrentZone.
                controllerObject.SetActive(false);
                GameController.Instance = controllerObject.AddComponent<GameController>();
                GameController.Instance.CurrentZone = Config.Zones.GetZone(1);
                return new GameObject("EndGameSoil", typeof(MeshRenderer), typeof(EndGameSoilMaterialSetter));
            });

            // Zone 1 selects the second material, Layer2.
            Assert.Same(materials[1], soil.GetComponent<MeshRenderer>().sharedMaterial);
            Play.NoErrors();
        }

        [Fact]
        public void CloudsParalax_WrapsCloudsPastTheLeftEdgeOnItsCheck()
        {
            Play.NewWorld();
            var clouds = BuildScene(() =>
            {
                var go = new GameObject("Clouds");
                GameObject top = Child(go, "Top"), bottom = Child(go, "Bottom");
                var paralax = go.AddComponent<CloudsParalax>();
                paralax.topContainer = top.transform;
                paralax.bottomContainer = bottom.transform;
                paralax.topClouds = new List<Transform> { Child(top, "Drifting").transform, Child(top, "Middle").transform };
                paralax.bottomClouds = new List<Transform> { Child(bottom, "Far").transform };
                // The drifting cloud starts at x −9.7 and the far cloud at x −12.
                paralax.topClouds[0].localPosition = new Vector3(-9.7f, 3, 0);
                paralax.bottomClouds[0].localPosition = new Vector3(-12, 5, 0);
                return go;
            }).GetComponent<CloudsParalax>();
            Transform drifting = clouds.topClouds[0], middle = clouds.topClouds[1], far = clouds.bottomClouds[0];

            // At 0.9 s the far cloud has moved further left and has still not wrapped, so wrapping
            // waits for a check instead of running every frame.
            Engine.Run(0.9f);
            Assert.True(far.position.x < -12);
            Engine.Run(0.2f);

            // By 1.1 s both clouds have wrapped to x 9.8 to 10 and kept their height, with z at
            // 14. The middle cloud has only drifted to between x −1 and −0.4.
            Assert.InRange(drifting.position.x, 9.8f, 10f);
            Assert.Equal((3f, 14f), (drifting.position.y, drifting.position.z));
            Assert.InRange(far.position.x, 9.8f, 10f);
            Assert.Equal((5f, 14f), (far.position.y, far.position.z));
            Assert.InRange(middle.position.x, -1f, -0.4f);
            Play.NoErrors();
        }
    }
}
