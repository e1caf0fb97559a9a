// The start's player: builds the scene, steps the player loop and turns typed commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Example
{
    public class Game
    {
        public bool quit;
        private string _lastShown;

        public Game(string dataPath, int seed, TextWriter log)
        {
            Console.SetOut(log);
            Scene.Build(dataPath, seed);
            PlayerLoop.Run(1f);
            Scene.MarketPrices();
        }

        public string Do(string command)
        {
            string[] words = command.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (words[0])
            {
                case "tap":
                    GameObject target = FindActive(string.Join(" ", words.Skip(1)));
                    if (target == null || !UICamera.Tap(target)) return "nothing to tap: " + words[1] + "\n";
                    PlayerLoop.Run(0.5f);
                    break;
                case "swipe":
                    Swipe(words[1]);
                    break;
                case "key":
                    if (words[1] != "escape") return "unknown key: " + words[1] + "\n";
                    Input.PressKey(KeyCode.Escape);
                    PlayerLoop.Run(0.5f);
                    break;
                case "drag":
                    GameObject dragged = FindActive(words[1]);
                    if (dragged == null) return "nothing to drag: " + words[1] + "\n";
                    UICamera.Drag(dragged, new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), 0));
                    PlayerLoop.Run(0.5f);
                    break;
                case "wait":
                    PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "focus":
                    bool on = words[1] == "on";
                    PlayerLoop.SendApplicationMessage("OnApplicationFocus", on);
                    PlayerLoop.SendApplicationMessage("OnApplicationPause", !on);
                    PlayerLoop.Run(0.1f);
                    break;
                case "show":
                    return _lastShown = Show();
                case "quit":
                    PlayerLoop.SendApplicationMessage("OnApplicationQuit", null);
                    quit = true;
                    return "bye\n";
                default:
                    return "unknown command: " + words[0] + "\n";
            }
            string shown = Show();
            if (shown == _lastShown) return "";
            return _lastShown = shown;
        }

        private void Swipe(string direction)
        {
            var center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            var delta = direction == "left" ? Vector3.left : direction == "right" ? Vector3.right : direction == "up" ? Vector3.up : Vector3.down;
            Input.SetMousePosition(center);
            Input.SetMouseButton(0, true);
            PlayerLoop.Step();
            for (int i = 1; i <= 3; i++)
            {
                Input.SetMousePosition(center + delta * (Screen.height * 0.1f * i));
                PlayerLoop.Step();
            }
            Input.SetMouseButton(0, false);
            PlayerLoop.Run(0.2f);
        }

        /// <summary>The active object of that name (or PARENT/NAME): on the current screen first, then anywhere.</summary>
        public static GameObject FindActive(string name)
        {
            string[] path = name.Split('/');
            var all = UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => t.name == path[path.Length - 1] && (path.Length == 1 || (t.parent != null && t.parent.name == path[0])))
                .Select(t => t.gameObject).ToList();
            var screen = CurrentScreen();
            return all.FirstOrDefault(g => screen != null && g.transform.IsChildOf(screen.transform)) ?? all.FirstOrDefault();
        }

        public static IScreen CurrentScreen()
        {
            var controller = ScreenController.instance;
            if (controller == null || controller.currentScreen == null) return null;
            return controller.GetComponentsInChildren<IScreen>(true).FirstOrDefault(s => s.name == controller.currentScreen.name + "(Clone)");
        }

        public string Show()
        {
            var text = new StringBuilder();
            var screen = CurrentScreen();
            text.AppendLine("screen: " + (screen != null ? screen.name.Replace("(Clone)", "") : "none"));
            var labels = new List<string>();
            foreach (var label in ScreenController.instance.GetComponentsInChildren<UILabel>())
            {
                if (!string.IsNullOrEmpty(label.text)) labels.Add(label.name + "=" + label.text);
            }
            text.AppendLine("labels: " + string.Join(" | ", labels));
            var profile = PlayerProfile.instance;
            text.AppendLine(string.Format("donuts: {0}  score: {1}  top: {2}  car: {3}  state: {4}{5}",
                profile.Donuts, GamePlay.score, profile.TopScore, profile.SelectedCar ?? "none", GamePlay.state,
                GamePlay.isPaused ? " (paused)" : ""));
            return text.ToString();
        }
    }
}
