using System;
using System.IO;
using System.Reflection;
using Gameplay;
using Host;
using HeroNamespace;
using Profile;
using UnityEngine;
using UnityEngine.UI;
using Welnora.Core.UI;
using Xunit;

// The engine stand-in is one world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Plays the game the way examples/Host joins it: its scenes and prefabs, the engine's frames,
    /// presses and touches.
    /// </summary>
    public static class Play
    {
        /// <summary>
        /// A fresh engine and a fresh profile in its own folder (or the given one, for a second
        /// run), then the bootstrap scene, which loads Main.
        /// </summary>
        public static string Launch(string dataFolder = null, int seed = 1)
        {
            NewWorld(dataFolder);
            Engine.Seed(seed);
            HostWorld.Register();
            Engine.LoadScene(HostWorld.BootstrapScene);
            Engine.Run(1f);
            return Environment.GetEnvironmentVariable("DIGGER_DATA_PATH");
        }

        /// <summary>
        /// An empty engine world, no ad ready, and the next GameState reading the given folder.
        /// </summary>
        public static void NewWorld(string dataFolder = null)
        {
            Engine.Reset();
            AdsManager.ResetInstance();
            if (dataFolder == null)
            {
                dataFolder = Path.Combine(Path.GetTempPath(), "digger-tests", Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(dataFolder);
            }

            Environment.SetEnvironmentVariable("DIGGER_DATA_PATH", dataFolder);
            typeof(GameState).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        public static GameObject Find(string path)
        {
            var go = Engine.FindPath(path);
            Assert.True(go != null, "no object at " + path);
            return go;
        }

        public static string Text(string path) => Find(path).GetComponent<Text>().text;

        public static bool IsActive(string path) => Find(path).activeInHierarchy;

        public static void Press(string path)
        {
            Assert.True(Engine.Press(Find(path)), "could not press " + path);
            Engine.Step();
        }

        public static int Coins => GameState.Instance.DiggerBoyInventory.GetBalance();

        public static Hero Hero => GameManager.Instance.Hero;

        public static Cell CellAt(int col, int row) => GameManager.Instance.Ground.GetCellAt(col, row).GetComponent<Cell>();

        /// <summary>
        /// Waits for the sweeping pointer to be where the condition holds (by its distance from
        /// the centre), then presses the gauge; returns that distance.
        /// </summary>
        public static float PressGauge(Func<float, bool> at)
        {
            for (var frame = 0; frame < 600; frame++)
            {
                var x = Math.Abs(Laser.Instance._gaugePointer.localPosition.x);
                if (at(x))
                {
                    Press("Canvas/Gauge");
                    return x;
                }

                Engine.Step();
            }

            throw new Exception("the gauge pointer never got there");
        }

        /// <summary>
        /// Presses the gauge and waits through the count-up and the laser until the hero has
        /// landed and waits for a touch.
        /// </summary>
        public static float Descend(Func<float, bool> at = null)
        {
            var x = PressGauge(at ?? (d => d > 0.7f));
            for (var i = 0; i < 100 && !IsActive("Canvas/TopBar/BtnAutoDig"); i++)
            {
                Engine.Run(0.1f);
            }

            Engine.Run(1f);
            return x;
        }

        public static void Dig(bool left)
        {
            Engine.Touch(new Vector2(left ? Screen.width * 0.25f : Screen.width * 0.75f, Screen.height * 0.5f));
            Engine.Run(0.8f);
        }

        /// <summary>
        /// Digs left and right in turn until the round ends, then goes through the new-mineral
        /// popups until the end popup is shown.
        /// </summary>
        public static int DigToEndPopup()
        {
            for (var i = 0; i < 200 && !IsRoundOver(); i++)
            {
                Dig(i % 2 == 0);
            }

            var newMinerals = 0;
            for (var i = 0; i < 100 && !IsActive("Popups/EndPopup"); i++)
            {
                Engine.Run(0.5f);
                if (IsActive("Popups/DiscoveredItemsPopup") && Find("Popups/DiscoveredItemsPopup").GetComponent<Popup>().Status == Popup.StatusShown)
                {
                    Press("Popups/DiscoveredItemsPopup/BtnContinue");
                    newMinerals++;
                }
            }

            Engine.Run(0.5f);
            Assert.True(IsActive("Popups/EndPopup"));
            return newMinerals;
        }

        private static bool IsRoundOver() => DiggingManager.Instance.Hero == null;

        /// <summary>
        /// The engine caught no exception from the game's messages, tweens or coroutines.
        /// </summary>
        public static void NoErrors()
        {
            Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
        }
    }
}
