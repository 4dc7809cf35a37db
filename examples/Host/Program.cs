// The start: loads the bootstrap scene, runs the engine's frames and feeds the player's input,
// read as typed commands from standard input (see README.md).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Welnora.Core.UI;

namespace Host
{
    /// <summary>
    /// Main parses the arguments, starts the bootstrap scene, prints ready, then runs one command
    /// per input line until end of input, quit or a quit request.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Reads arguments as flag and value pairs. An unknown flag is skipped together with
            // the word after it, and a lone trailing word is ignored.
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data")
                {
                    // Set before Register and the scene load, so anything read during startup
                    // already sees it.
                    Environment.SetEnvironmentVariable("DIGGER_DATA_PATH", args[i + 1]);
                }
                else if (args[i] == "--seed")
                {
                    Engine.Seed(int.Parse(args[i + 1]));
                }
            }

            HostWorld.Register();
            Engine.LoadScene(HostWorld.BootstrapScene);
            // Half a second of frames runs before ready is printed, so a script waiting for ready
            // finds the bootstrap scene already running.
            Engine.Run(0.5f);
            Console.WriteLine("ready");

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // Extra spaces are dropped: "  wait   1 " becomes wait and 1.
                var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                {
                    continue;
                }

                try
                {
                    // Application.Quit (the reset button) ends the program too.
                    if (!Run(words) || Engine.QuitRequested)
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    // A failing command is reported and the loop goes on. For example, wait with
                    // no number fails on words[1] and prints an error.
                    Console.WriteLine("error: " + e.Message);
                }
            }

            // Reached whichever way the loop ends.
            Engine.Quit();
            return 0;
        }

        private static bool Run(string[] words)
        {
            switch (words[0])
            {
                case "wait":
                    // The invariant culture makes "0.5" parse the same on every locale.
                    Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "press":
                    // Prints the press result, then steps one frame.
                    Console.WriteLine(Engine.Press(Find(words[1])) ? "pressed" : "not pressed");
                    Engine.Step();
                    break;
                case "hold":
                    // Find runs again for the release, so a path that stops resolving mid-hold
                    // throws there.
                    Engine.PointerDown(Find(words[1]));
                    Engine.Run(float.Parse(words[2], CultureInfo.InvariantCulture));
                    Engine.PointerUp(Find(words[1]));
                    Engine.Step();
                    break;
                case "left":
                case "right":
                    // On a screen 1080 wide, left touches x 270 and right touches x 810, both at
                    // half height.
                    var x = words[0] == "left" ? Screen.width * 0.25f : Screen.width * 0.75f;
                    Engine.Touch(new Vector2(x, Screen.height * 0.5f));
                    Engine.Step();
                    break;
                case "blur":
                    // blur steps no frame, while focus steps one.
                    Engine.Focus(false);
                    break;
                case "focus":
                    Engine.Focus(true);
                    Engine.Step();
                    break;
                case "screen":
                    Console.Write(Describe());
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }

            return true;
        }

        private static GameObject Find(string path)
        {
            var go = Engine.FindPath(path);
            if (go == null)
            {
                // Main's handler turns this into "error: no object at" followed by the path.
                throw new ArgumentException("no object at " + path);
            }

            return go;
        }

        /// <summary>
        /// The active texts and the open popups, one a line.
        /// </summary>
        public static string Describe()
        {
            // A single object can add both a text line and a popup line.
            var screen = new StringBuilder();
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || IsFadedOut(go.transform))
                {
                    continue;
                }

                var text = go.GetComponent<Text>();
                if (text != null && !string.IsNullOrEmpty(text.text))
                {
                    // Prints lines such as Canvas/TopBar/CurrentScore/TxtCurrentScore: 120.
                    screen.AppendLine(PathOf(go.transform) + ": " + text.text);
                }

                var popup = go.GetComponent<Popup>();
                if (popup != null)
                {
                    screen.AppendLine("popup " + go.name + ": " + popup.Status);
                }
            }

            return screen.ToString();
        }

        private static bool IsFadedOut(Transform transform)
        {
            var group = transform.GetComponent<CanvasGroup>();
            // Only alpha exactly 0 hides, so 0.5 still counts as visible. The check climbs every
            // parent up to the root.
            return (group != null && group.alpha == 0) || (transform.parent != null && IsFadedOut(transform.parent));
        }

        private static string PathOf(Transform transform)
        {
            // Joins names from the root down with slashes.
            return transform.parent == null ? transform.name : PathOf(transform.parent) + "/" + transform.name;
        }
    }
}
