// The engine's part of the game: the bootstrap and Main scenes, the Resources prefabs and the
// pools, built in code as the editor would have saved them. Art is blank placeholders; animation
// clips are declared as animator events. No game logic lives here.
using System;
using System.Collections.Generic;
using Config;
using EconomicsModel;
using Gameplay;
using HeroNamespace;
using PathologicalGames;
using UINamespace;
using UnityEngine;
using UnityEngine.UI;
using Welnora.Core.UI;

namespace Host
{
    /// <summary>
    /// Holds only the scene names and the particle name table. Register gives Engine the two scene
    /// builders as delegates and stores the prefabs built by the private methods below.
    /// </summary>
    public static class HostWorld
    {
        /// <summary>
        /// Register files both scene builders under these names, and Program loads BootstrapScene
        /// through this constant, so the two always agree.
        /// </summary>
        public const string BootstrapScene = "Bootstrap";
        public const string MainScene = "Main";

        /// <summary>
        /// BuildPools copies this table into a list, adds one name for each LayerType value, and
        /// then creates one Particles pool prefab per name.
        /// </summary>
        private static readonly string[] ParticleNames =
        {
            "ShiningItem", "ItemDestroyingGold", "ItemDestroyingCrystal", "ItemDestroyingEmerald",
            "ItemDestroyingCopper", "ItemDestroyingIron", "ItemDestroyingObsidian", "ItemDestroyingPlatinum",
            "ItemDestroyingSilver", "ItemDestroyingZinc", "ItemDestroyingRuby", "ItemDestroyingSapphire",
        };

        /// <summary>
        /// Registers the scenes and the Resources prefabs; the host then loads the bootstrap scene.
        /// </summary>
        public static void Register()
        {
            // Only the methods are handed over here, not their results, so the scene objects come
            // from a later call and not from Register itself.
            Engine.RegisterScene(BootstrapScene, BuildBootstrap);
            Engine.RegisterScene(MainScene, BuildMain);
            // The prefab methods are called here and their return values stored under these
            // Resources paths, so every one of these prefabs is built before Register returns.
            Engine.RegisterResource("Prefabs/Laser", LaserPrefab());
            Engine.RegisterResource("Prefabs/Particle/Dust", DustPrefab());
            Engine.RegisterResource("Prefabs/Ground", GroundPrefab());
            Engine.RegisterResource("Prefabs/Hero", HeroPrefab());
            Engine.RegisterResource("Prefabs/Floater", FloaterPrefab());
            // Tutorial gets a bare prefab made with no configuring callback.
            Engine.RegisterResource("Prefabs/Tutorial", Engine.CreatePrefab("Tutorial"));
            Engine.RegisterResource("Prefabs/DepthMeterLabel", DepthMeterLabelPrefab());
        }

        private static void BuildBootstrap()
        {
            // GameController and DoubleEarnings sit on one object, so each can reach the other
            // through GetComponent.
            var controller = new GameObject("GameController");
            controller.AddComponent<GameController>();
            controller.AddComponent<DoubleEarnings>();
        }

        /// <summary>
        /// The ScoreLabelManager is built before GameManager so it can be handed over directly. The
        /// popups come last, on their own canvas.
        /// </summary>
        private static void BuildMain()
        {
            var camera = new GameObject("Main Camera");
            camera.tag = "MainCamera";
            // Orthographic size 8 makes the view 16 world units tall whatever the distance. The
            // camera sits 1.25 up and 10 units back on z.
            camera.transform.position = new Vector3(0, 1.25f, -10);
            var cam = camera.AddComponent<Camera>();
            cam.orthographic = true;
            cam.orthographicSize = 8;
            camera.AddComponent<CameraController>();
            // TutorialContainer is a child of the camera, so anything placed in it moves with the
            // view.
            Child("TutorialContainer", camera.transform);

            var economics = new GameObject("Economics");
            economics.AddComponent<Economics>();

            BuildLayers();
            BuildPools();

            var zoneBg = new GameObject("ZoneBg");
            var zoneBgManager = zoneBg.AddComponent<ZoneBgManager>();
            zoneBgManager.zoneBackgrounds = new List<GameObject>();
            // The loop is inclusive, so it makes seven backgrounds, ZoneBackground0 to
            // ZoneBackground6, and each list index matches the number in its name.
            for (var i = 0; i <= 6; i++)
            {
                zoneBgManager.zoneBackgrounds.Add(Engine.CreatePrefab("ZoneBackground" + i, root => root.AddComponent<SpriteRenderer>()));
            }

            var clouds = new GameObject("Clouds");
            var paralax = clouds.AddComponent<CloudsParalax>();
            // Each container gets exactly one Cloud child, listed in that side's own topClouds or
            // bottomClouds list.
            paralax.topContainer = Child("Top", clouds.transform).transform;
            paralax.bottomContainer = Child("Bottom", clouds.transform).transform;
            paralax.topClouds = new List<Transform> { Child("Cloud", paralax.topContainer).transform };
            paralax.bottomClouds = new List<Transform> { Child("Cloud", paralax.bottomContainer).transform };

            var canvas = BuildGameCanvas();

            var scoreLabels = new GameObject("ScoreLabelManager");
            var scoreLabelManager = scoreLabels.AddComponent<ScoreLabelManager>();
            // The Animator goes on the manager's own object, not on the ScoreLabel it is kept
            // beside.
            scoreLabelManager.animatorController = scoreLabels.AddComponent<Animator>();
            var label = Ui("ScoreLabel", canvas);
            scoreLabelManager.currentScoreLabel = label.AddComponent<ScoreLabelScript>();
            // TxtScore and IconBestScore are children of the label, so switching the label off
            // below hides them as well.
            scoreLabelManager.currentScoreLabel.scoreText = Txt("TxtScore", label.transform);
            scoreLabelManager.iconBestScore = Ui("IconBestScore", label.transform);
            label.SetActive(false);

            var gameManagerGo = new GameObject("GameManager");
            // GameManager is given the ScoreLabelManager built above. DiggingManager shares its
            // object.
            gameManagerGo.AddComponent<GameManager>().scoreLabelManager = scoreLabelManager;
            gameManagerGo.AddComponent<DiggingManager>();

            BuildPopups();
        }

        private static void BuildLayers()
        {
            // Builds six layer materials named Layer1 to Layer6, so list index 0 holds Layer1.
            // Each one looks up the Standard shader by name when it is built.
            var layers = new GameObject("Layers").AddComponent<Layers>();
            layers.layerMaterials = new List<Material>();
            for (var i = 1; i <= 6; i++)
            {
                layers.layerMaterials.Add(new Material(Shader.Find("Standard")) { name = "Layer" + i });
            }

            // The rock material and the three named meshes are kept out of allMeshes. All the
            // meshes here carry a name and no geometry.
            layers.rockLayerMaterial = new Material(Shader.Find("Standard")) { name = "Rock" };
            layers.SoilWithGrass = new Mesh { name = "SoilWithGrass" };
            layers.Soil_3Quarter_L = new Mesh { name = "Soil_3Quarter_L" };
            layers.Soil_3Quarter_R = new Mesh { name = "Soil_3Quarter_R" };
            layers.allMeshes = new List<Mesh>();
            // The eleven fixed tile meshes come first in allMeshes, and the corner loop below
            // appends after them.
            foreach (var name in new[]
                     {
                         "tile", "tile_half_L", "tile_half_R", "tile_half_B", "tile_half_rounded_L",
                         "tile_half_rounded_R", "tile_half_rounded_B", "tile_half_L_extra", "tile_half_R_extra",
                         "tile_half_rounded_L_extra", "tile_half_rounded_R_extra"
                     })
            {
                layers.allMeshes.Add(new Mesh { name = name });
            }

            // Full soil may round any of its four corners: "tile_" followed by T, R, B, L in order.
            for (var corners = 1; corners < 16; corners++)
            {
                // Bit 1 adds T, 2 adds R, 4 adds B and 8 adds L, so corners 5 gives tile_TB and 15
                // gives tile_TRBL. Starting at 1 skips a bare "tile_", so fifteen names are added
                // and allMeshes ends with 26 meshes.
                var name = "tile_";
                if ((corners & 1) != 0) name += "T";
                if ((corners & 2) != 0) name += "R";
                if ((corners & 4) != 0) name += "B";
                if ((corners & 8) != 0) name += "L";
                layers.allMeshes.Add(new Mesh { name = name });
            }
        }

        private static void BuildPools()
        {
            // The Cells pool holds two prefabs: Cell, with its grid components, and Base, a
            // MeshRenderer with a MaterialSetter and no MeshFilter.
            var cells = PoolManager.Pools.Create("Cells");
            cells.AddPrefab(Engine.CreatePrefab("Cell", root =>
            {
                root.AddComponent<Cell>();
                root.AddComponent<Position>();
                root.AddComponent<Neighbours>();
                root.AddComponent<CellContentBuilder>();
                // CellBuilder is added disabled, so Unity does not call its Update until something
                // enables it.
                root.AddComponent<CellBuilder>().enabled = false;
            }).transform);
            cells.AddPrefab(Engine.CreatePrefab("Base", root =>
            {
                root.AddComponent<MeshRenderer>();
                root.AddComponent<MaterialSetter>();
            }).transform);

            var content = PoolManager.Pools.Create("CellsContent");
            // Soil and SoilGrass are built from one recipe and differ only in prefab name.
            foreach (var soil in new[] { "Soil", "SoilGrass" })
            {
                content.AddPrefab(Engine.CreatePrefab(soil, root =>
                {
                    root.AddComponent<MeshFilter>();
                    root.AddComponent<MeshRenderer>();
                    root.AddComponent<MaterialSetter>();
                    root.AddComponent<MeshSetter>();
                }).transform);
            }

            content.AddPrefab(Engine.CreatePrefab("EmptySoil", root =>
            {
                // EmptySoil gets four corner children in top, right, bottom, left order, each
                // holding only a MeshRenderer.
                foreach (var corner in new[] { "cornerTop", "cornerRight", "cornerBottom", "cornerLeft" })
                {
                    Child(corner, root.transform).AddComponent<MeshRenderer>();
                }
            }).transform);

            var minerals = PoolManager.Pools.Create("Minerals");
            // Tnt is pooled with the minerals but carries only a ScaleSetter, with no Mineral
            // component.
            minerals.AddPrefab(Engine.CreatePrefab("Tnt", root => root.AddComponent<ScaleSetter>()).transform);
            // One prefab per name that Mineral.MineralIdToPrefabName gives; rewards grow with the id.
            var mineralPrefabs = new HashSet<string>();
            // Enum.GetValues returns the ids in ascending value order, which decides which id wins
            // when several ids share a prefab name.
            foreach (MineralId id in Enum.GetValues(typeof(MineralId)))
            {
                var name = Mineral.MineralIdToPrefabName(id);
                // HashSet.Add returns false for a name it already holds. Only the first id per
                // name builds a prefab, and that id alone sets the prefab's id and Reward.
                if (!mineralPrefabs.Add(name))
                {
                    continue;
                }

                minerals.AddPrefab(Engine.CreatePrefab(name, root =>
                {
                    root.AddComponent<ScaleSetter>();
                    var mineral = root.AddComponent<Mineral>();
                    // id and name are fresh variables on each pass of the loop, so each callback
                    // keeps its own pair however late it runs.
                    mineral.id = id;
                    mineral.name = name;
                    // Reward grows by 2 per enum step from a base of 10: an id of value 0 pays 10
                    // and value 7 pays 24.
                    mineral.Reward = 10 + 2 * (int)id;
                    // An item is rare when its prefab name starts with Big or Diamond, or is
                    // exactly Sapphire.
                    mineral.isRareItem = name.StartsWith("Big") || name.StartsWith("Diamond") || name == "Sapphire";
                    mineral.icon = new Sprite { name = name };
                }).transform);
            }

            var particles = PoolManager.Pools.Create("Particles");
            var particleNames = new List<string>(ParticleNames);
            // Each LayerType adds its integer value to the name: a value of 3 gives
            // CellDestroyingLayer3.
            foreach (LayerType layerType in Enum.GetValues(typeof(LayerType)))
            {
                particleNames.Add("CellDestroyingLayer" + (int)layerType);
            }

            foreach (var name in particleNames)
            {
                // Each particle prefab is just a ParticleSystem on its root object.
                particles.AddPrefab(Engine.CreatePrefab(name, root => root.AddComponent<ParticleSystem>()).transform);
            }
        }

        private static Transform BuildGameCanvas()
        {
            // Ui with a null parent makes a scene root. The canvas RectTransform is then given a
            // 1080 by 1920 size.
            var canvas = Ui("Canvas", null);
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CanvasScaler>();
            canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 1920);
            var root = canvas.transform;

            var doubleEarningGo = Ui("DoubleEarning", root);
            var doubleEarning = doubleEarningGo.AddComponent<DoubleEarningUI>();
            doubleEarning.animator = doubleEarningGo.AddComponent<Animator>();
            // The "Show" clip starts the count-up once the panel is in.
            doubleEarning.animator.AddEvent("Show", "StartTextCountUpAnimation_ANIMATOR", 0.3f);
            // The DoubleEarning panel's bar gets its Fill image from Bar, and the percentage text
            // sits in TextContainer.
            doubleEarning.progressBar = Bar<ProgressBar>("ProgressBar", doubleEarningGo.transform);
            doubleEarning.textContainer = Ui("TextContainer", doubleEarningGo.transform).transform;
            doubleEarning.txtPercentage = Txt("TxtPercentage", doubleEarning.textContainer);

            var topBarGo = Ui("TopBar", root);
            var topBar = topBarGo.AddComponent<TopBar>();
            topBar.animator = topBarGo.AddComponent<Animator>();
            // This CanvasGroup sits on TopBar itself at alpha 0, so Program.Describe treats TopBar
            // and everything under it as faded out until the alpha rises.
            topBar.progressBarCanvasGroup = topBarGo.AddComponent<CanvasGroup>();
            topBar.progressBarCanvasGroup.alpha = 0;
            topBar.currentScoreTransform = Ui("CurrentScore", topBarGo.transform).GetComponent<RectTransform>();
            topBar.txtCurrentScore = Txt("TxtCurrentScore", topBar.currentScoreTransform);
            topBar.bestScoreTransform = Ui("BestScore", topBarGo.transform).GetComponent<RectTransform>();
            topBar.bestScoreCanvasGroup = topBar.bestScoreTransform.gameObject.AddComponent<CanvasGroup>();
            topBar.txtBestScore = Txt("TxtBestScore", topBar.bestScoreTransform);
            // levelMaxSxore is a text placed directly under TopBar, outside both score panels.
            topBar.levelMaxSxore = Txt("TxtLevelMax", topBarGo.transform);
            topBar.imgDoubleEarnings = Ui("ImgDoubleEarnings", topBarGo.transform).AddComponent<Image>();
            // The double-earnings image and the auto-dig button both start switched off.
            topBar.imgDoubleEarnings.gameObject.SetActive(false);
            var autoDig = Ui("BtnAutoDig", topBarGo.transform);
            autoDig.AddComponent<Image>();
            autoDig.AddComponent<Button>();
            autoDig.SetActive(false);
            var capacityGo = Ui("CapacityPanel", topBarGo.transform);
            var capacity = capacityGo.AddComponent<HeroCapacity>();
            // The capacity panel has its own CanvasGroup at alpha 0, so it also starts hidden from
            // Describe.
            capacityGo.AddComponent<CanvasGroup>().alpha = 0;
            capacity.txtCapacity = Txt("TxtCapacity", capacityGo.transform);
            capacity.imgProgressBarFillArea = Ui("Fill", capacityGo.transform).AddComponent<Image>();

            var blocker = Ui("Blocker", root).AddComponent<Image>();
            // The blocker image is fully transparent black, so it covers the canvas without being
            // seen.
            blocker.color = new Color(0, 0, 0, 0);

            var upgrades = Ui("UpgradeButtons", root).transform;
            // Only the Laser button puts its percentage text inside an UpgradeValuePanel child.
            // The other two keep it directly under the button.
            UpgradeButton("BtnLaser", "TxtEnergyLevel", "UpgradeValuePanel/TxtPercentage", UpgradeType.Laser, upgrades);
            UpgradeButton("BtnCapacity", "TxtStrengthLevel", "TxtPercentage", UpgradeType.Capacity, upgrades);
            UpgradeButton("BtnOfflineEarning", "TxtOfflineLevel", "TxtPercentage", UpgradeType.OfflineEarnings, upgrades);

            Ui("Gauge", root).AddComponent<ButtonDownHandler>();
            Txt("TxtCoins", root);
            // TxtCoins stays active but has no text, so Describe lists it only once its text is
            // set. The three texts after it start switched off.
            Txt("TxtCollectedCoins", root).gameObject.SetActive(false);
            Txt("TxtYouCollected", root, "You collected").gameObject.SetActive(false);
            Txt("TxtTapToDig", root, "Tap to dig").gameObject.SetActive(false);

            var discovered = Ui("DiscoveredMinerals", root).AddComponent<DiscoveredMineralPanelManager>();
            // The discovered-element prefab is built here and handed straight to the panel
            // manager, not registered as a resource.
            discovered.discoveredElementPrefabGO = DiscoveredElementPrefab();

            var dev = Ui("DevButtons", root).transform;
            var addMoney = Ui("BtnAddMoney", dev).AddComponent<AddMoneyButton>();
            // Each developer button's first listener is the method on its own component, added
            // before GameUIManager exists.
            addMoney.gameObject.AddComponent<Button>().onClick.AddListener(addMoney.AddMoney);
            var reset = Ui("BtnReset", dev).AddComponent<ResetButton>();
            reset.gameObject.AddComponent<Button>().onClick.AddListener(reset.ResetProgress);
            var nextZone = Ui("BtnNextZone", dev).AddComponent<NextZoneButton>();
            nextZone.gameObject.AddComponent<Button>().onClick.AddListener(nextZone.ToTheNextZone);

            // Added last: its Awake looks up the children above. The developer buttons refresh the
            // upgrade buttons after their change, as a second listener.
            var gameUi = canvas.AddComponent<GameUIManager>();
            // These bindings need the GameUIManager instance, so they must come after it is added.
            // BtnReset gets no refresh listener.
            addMoney.GetComponent<Button>().onClick.AddListener(gameUi.UpdateLevelUI);
            nextZone.GetComponent<Button>().onClick.AddListener(gameUi.UpdateLevelUI);
            return root;
        }

        /// <summary>
        /// ButtonController gets the type. The text named by priceText is bound as txtPrice, and
        /// the one named by levelText is bound as txtPercentage.
        /// </summary>
        private static void UpgradeButton(string name, string priceText, string levelText, UpgradeType type, Transform parent)
        {
            var buttonGo = Ui(name, parent);
            buttonGo.AddComponent<Image>();
            buttonGo.AddComponent<AutoClickableButton>();
            var controller = buttonGo.AddComponent<ButtonController>();
            controller.btnType = type;
            controller.activeSprite = new Sprite { name = "ButtonActive" };
            controller.InactiveSprite = new Sprite { name = "ButtonInactive" };
            controller.txtPrice = Txt(priceText, buttonGo.transform);
            var levelParent = buttonGo.transform;
            var levelName = levelText;
            // For example, UpgradeValuePanel/TxtPercentage makes an UpgradeValuePanel child and
            // puts TxtPercentage inside it. A name without a slash goes straight under the button,
            // and anything past a second slash is dropped.
            if (levelText.Contains("/"))
            {
                levelParent = Ui(levelText.Split('/')[0], buttonGo.transform).transform;
                levelName = levelText.Split('/')[1];
            }

            controller.txtPercentage = Txt(levelName, levelParent);
            // TxtPossibleUpgrade sits inside a Badge child of the button.
            controller.txtPossibleUpgrade = Txt("TxtPossibleUpgrade", Ui("Badge", buttonGo.transform).transform);
        }

        private static void BuildPopups()
        {
            // The popups get a second root canvas, made without the CanvasScaler and size that the
            // game canvas has.
            var popups = Ui("Popups", null);
            popups.AddComponent<Canvas>();
            var root = popups.transform;

            // The offline popup's texts and buttons are only created here and not assigned to
            // fields. Its component is added after them.
            var offline = PopupObject("OfflineEarningPopup", root);
            Txt("TxtScore", offline.transform);
            Txt("TxtCollect", PopupButton("BtnCollect", offline.transform).transform);
            Txt("TxtDouble", Ui("Container", PopupButton("BtnDouble", offline.transform).transform).transform);
            offline.AddComponent<OfflineEarningPopup>();

            var endGo = PopupObject("EndPopup", root);
            var end = endGo.AddComponent<EndPopup>();
            end.progressBar = Bar<ProgressBarEndPopup>("ProgressBar", endGo.transform);
            end.txtTitle = Txt("TxtTitle", endGo.transform);
            end.score = Txt("TxtScore", endGo.transform);
            end.btnCollect = PopupButton("BtnCollect", endGo.transform);
            end.btnCollectText = Txt("TxtCollect", end.btnCollect.transform);
            end.btnDouble = PopupButton("BtnDouble", endGo.transform);
            end.btnDoubleText = Txt("TxtDouble", end.btnDouble.transform);
            // EndPopup is given three fixed title strings to choose from.
            end.titleTextsList = new List<string> { "Great dig!", "Well done!", "Awesome!" };

            var discoveredGo = PopupObject("DiscoveredItemsPopup", root);
            var discovered = discoveredGo.AddComponent<DiscoveredItemsPopup>();
            discovered.animator = discoveredGo.AddComponent<Animator>();
            // The "ShowAgain" clip brings in the next mineral at its end.
            discovered.animator.AddEvent("ShowAgain", "ShowAgainEnd_ANIMATOR", 0.3f);
            discovered.newItemTag = new Sprite { name = "NewItemTag" };
            discovered.rareItemTag = new Sprite { name = "RareItemTag" };
            discovered.btnContinue = PopupButton("BtnContinue", discoveredGo.transform);
            discovered.imgMineralIcon = Ui("ImgMineralIcon", discoveredGo.transform).AddComponent<Image>();
            discovered.imgTagIcon = Ui("ImgTagIcon", discoveredGo.transform).AddComponent<Image>();
            discovered.txtMineralName = Txt("TxtMineralName", discoveredGo.transform);
            discovered.txtBonus = Txt("TxtBonus", discoveredGo.transform);

            var zoneUnlockGo = PopupObject("ZoneUnlockPopup", root);
            var zoneUnlock = zoneUnlockGo.AddComponent<Popup>();
            Txt("TxtTitle", zoneUnlockGo.transform, "New zone unlocked!");
            // The lambda captures the Popup component, so BtnContinue hides this popup.
            PopupButton("BtnContinue", zoneUnlockGo.transform).onClick.AddListener(() => zoneUnlock.Hide());

            // Added last: its Awake looks up the popups above.
            popups.AddComponent<UIManager>();
        }

        /// <summary>
        /// A popup's object: its buttons are switched off while it animates, and it takes 0.3 s to
        /// come in and to go out.
        /// </summary>
        private static GameObject PopupObject(string name, Transform parent)
        {
            var popup = Ui(name, parent);
            // C# evaluates the left side of the assignment first, so the interaction group is
            // added before the CanvasGroup that is then assigned to it.
            popup.AddComponent<CanvasGroupUIInteractionGroup>()._canvasGroup = popup.AddComponent<CanvasGroup>();
            var animation = popup.AddComponent<DelayBasedPopupAnimation>();
            animation.showDelay = 0.3f;
            animation.hideDelay = 0.3f;
            return popup;
        }

        private static Button PopupButton(string name, Transform parent)
        {
            var button = Ui(name, parent);
            button.AddComponent<Image>();
            // Returns the Button rather than the object, so callers can store it or add onClick
            // listeners directly.
            return button.AddComponent<Button>();
        }

        /// <summary>
        /// The constraint lets one helper build ProgressBar and its subtype ProgressBarEndPopup,
        /// and both get a Fill child as imgFill.
        /// </summary>
        private static T Bar<T>(string name, Transform parent) where T : ProgressBar
        {
            var bar = Ui(name, parent).AddComponent<T>();
            bar.imgFill = Ui("Fill", bar.transform).AddComponent<Image>();
            return bar;
        }

        private static GameObject DiscoveredElementPrefab()
        {
            return Engine.CreatePrefab("DiscoveredElement", root =>
            {
                // The element root is 120 by 120. Its new and rare tags start hidden.
                root.AddComponent<RectTransform>().sizeDelta = new Vector2(120, 120);
                var element = root.AddComponent<CollectedItemTopBar>();
                element.imgMineralIcon = Ui("Icon", root.transform).AddComponent<Image>();
                element.imgNewTag = Ui("NewTag", root.transform).AddComponent<Image>();
                element.imgNewTag.gameObject.SetActive(false);
                element.imgRareTag = Ui("RareTag", root.transform).AddComponent<Image>();
                element.imgRareTag.gameObject.SetActive(false);
                element.txtCollectedCount = Txt("TxtCount", root.transform);
            });
        }

        private static GameObject LaserPrefab()
        {
            return Engine.CreatePrefab("Laser", root =>
            {
                var laser = root.AddComponent<Laser>();
                var animator = root.AddComponent<Animator>();
                // Each start clip calls back once the beam has reached the ground.
                foreach (var trigger in new[] { "StartInsane", "StartPerfect", "StartGood", "StartOk" })
                {
                    // All four start clips share one event name and one 0.5 time, so the laser
                    // gets the same callback whichever clip plays.
                    animator.AddEvent(trigger, "SendAnimationStartedEvent_ANIMATOR", 0.5f);
                }

                var panel = Child("ElectricPanel", root.transform);
                laser.electricAnimationPanel = panel.AddComponent<ElectricPanel>();
                laser.electricAnimationPanel.electricAnimation = panel.AddComponent<ElectricAnimation>();
                // The electric clip plays when the panel is switched on and ends with its event.
                panel.AddComponent<Animator>().AddEvent(null, "SendAnimationFinishedEvent_ANIMATOR", 0.5f);
                // ElectricPanel starts inactive.
                panel.SetActive(false);

                laser.groundParticlesParent = Child("GroundParticles", root.transform).transform;
                // The destroy particle sits under GroundParticles and is not assigned to a field.
                Child("CellDestroyingWithLaser", laser.groundParticlesParent).AddComponent<ParticleSystem>();
                laser.lift = Child("Lift", root.transform).transform;
                laser.laserContainer = Child("LaserContainer", root.transform).transform;
                // Emiter, LaserPart and Mask are children of LaserContainer, while ElevatorBarier
                // and ElevatorFloor are children of Lift.
                laser.emiter = Child("Emiter", laser.laserContainer).transform;
                laser.laserPartToHide = Child("LaserPart", laser.laserContainer).transform;
                laser.maskingSprite = Child("Mask", laser.laserContainer).transform;
                laser.elevatorBarier = Child("ElevatorBarier", laser.lift).transform;
                laser.elevatorFloor = Child("ElevatorFloor", laser.lift).transform;
                laser.bottomPanel = Child("BottomPanel", root.transform).transform;
                laser.bottomPanel.gameObject.SetActive(false);

                var gauge = Child("Gauge", root.transform);
                // The gauge sits 5 units above the laser root in local space.
                gauge.transform.localPosition = new Vector3(0, 5, 0);
                laser._gaugePointer = Child("Pointer", gauge.transform).transform;
                laser._gaugeHitManager = gauge.AddComponent<GaugeHitManager>();
                var hitManager = laser._gaugeHitManager;
                // Hit and HitText each get one SpriteRenderer. The eight sprites give a marker and
                // a text for each of the grades Ok, Good, Perfect and Insane.
                hitManager.gaugeHitRenderer = Child("Hit", gauge.transform).AddComponent<SpriteRenderer>();
                hitManager.gaugeHitTextRenderer = Child("HitText", gauge.transform).AddComponent<SpriteRenderer>();
                hitManager.spriteOk = new Sprite { name = "Ok" };
                hitManager.spriteGood = new Sprite { name = "Good" };
                hitManager.spritePerfect = new Sprite { name = "Perfect" };
                hitManager.spriteInsane = new Sprite { name = "Insane" };
                hitManager.spriteTextOk = new Sprite { name = "TextOk" };
                hitManager.spriteTextGood = new Sprite { name = "TextGood" };
                hitManager.spriteTextPerfect = new Sprite { name = "TextPerfect" };
                hitManager.spriteTextInsane = new Sprite { name = "TextInsane" };
            });
        }

        private static GameObject DustPrefab()
        {
            return Engine.CreatePrefab("Dust", root =>
            {
                root.AddComponent<ParticleSystem>();
                root.AddComponent<LaserDustAnimation>();
                Child("Glow", root.transform).AddComponent<SpriteRenderer>();
            });
        }

        private static GameObject GroundPrefab()
        {
            return Engine.CreatePrefab("Ground", root =>
            {
                var ground = root.AddComponent<GroundManager>();
                // The grid is 10 columns by 16 rows. rightColIndex reads colCount, so it must be
                // set after colCount or it would copy the earlier value.
                ground.colCount = 10;
                ground.rowCount = 16;
                ground.rightColIndex = ground.colCount;
                ground.backgroundRenderer = Child("Background", root.transform).AddComponent<SpriteRenderer>();
            });
        }

        private static GameObject HeroPrefab()
        {
            return Engine.CreatePrefab("Hero", root =>
            {
                // The hero's root starts at this fixed world position, with z slightly negative.
                root.transform.position = new Vector3(1.39f, 0.5f, -0.2f);
                root.AddComponent<Position>();
                root.AddComponent<Animator>();
                var hero = root.AddComponent<Hero>();
                root.AddComponent<HeroAnimationManager>();
                hero.trailParticle = Child("Trail", root.transform).transform;
                hero.glowLeft = Child("GlowLeft", root.transform).transform;
                hero.glowRight = Child("GlowRight", root.transform).transform;
                // The trail and both glows start inactive.
                hero.trailParticle.gameObject.SetActive(false);
                hero.glowLeft.gameObject.SetActive(false);
                hero.glowRight.gameObject.SetActive(false);
            });
        }

        private static GameObject FloaterPrefab()
        {
            return Engine.CreatePrefab("Floater", root =>
            {
                // The Floater root gets a RectTransform and a CanvasGroup, and its text and icon
                // sit inside one Container.
                root.AddComponent<RectTransform>();
                root.AddComponent<CanvasGroup>();
                root.AddComponent<FloaterAnimation>();
                var container = Ui("Container", root.transform).transform;
                Txt("Text", container);
                Ui("Icon", container).AddComponent<Image>();
            });
        }

        private static GameObject DepthMeterLabelPrefab()
        {
            return Engine.CreatePrefab("DepthMeterLabel", root =>
            {
                var label = root.AddComponent<DepthMeterLabelManager>();
                // The main and shadow labels each pair a TextMesh with its own MeshRenderer, both
                // kept on the manager.
                var main = Child("TxtMain", root.transform);
                label.txtMain = main.AddComponent<TextMesh>();
                label.meshMain = main.AddComponent<MeshRenderer>();
                var shadow = Child("TxtShadow", root.transform);
                label.txtShadow = shadow.AddComponent<TextMesh>();
                label.meshShadow = shadow.AddComponent<MeshRenderer>();
                label.meterContainer = Child("MeterContainer", root.transform).transform;
                label.line = Child("Line", root.transform).transform;
                label.halfLine = Child("HalfLine", root.transform).transform;
            });
        }

        private static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            // Passing false keeps the child's local position, rotation and scale as they are,
            // instead of adjusting them to keep the world placement.
            go.transform.SetParent(parent, false);
            return go;
        }

        private static GameObject Ui(string name, Transform parent)
        {
            // The RectTransform is created with the object. A null parent skips SetParent and
            // leaves the object at the scene root.
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }

            return go;
        }

        private static Text Txt(string name, Transform parent, string text = "")
        {
            // The text defaults to empty, and Describe skips empty texts.
            var txt = Ui(name, parent).AddComponent<Text>();
            txt.text = text;
            return txt;
        }
    }
}
