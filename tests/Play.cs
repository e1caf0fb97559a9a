// Drives the example's scene and loop as a player would, each test in a fresh save folder.
using System;
using System.IO;
using System.Reflection;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class Play : IDisposable
    {
        public readonly string data = Path.Combine(Path.GetTempPath(), "racer-test-" + Guid.NewGuid().ToString("N"));
        public readonly StringWriter log = new StringWriter();
        public Game game;

        public Play() { Restart(); }

        /// <summary>Starts the program again on the same save folder.</summary>
        public Play Restart()
        {
            game = new Game(data, 1, log);
            return this;
        }

        /// <summary>Runs the commands and returns what the player would see after the last one.</summary>
        public string Do(params string[] commands)
        {
            foreach (var c in commands) game.Do(c);
            return game.Show();
        }

        /// <summary>A first launch past the login and the slot machine, on the main screen with a car.</summary>
        public Play ToMain()
        {
            Do("tap laterBtn", "tap AgainButton", "tap NextButton");
            return this;
        }

        /// <summary>The same first launch, logged in to VK from the login screen.</summary>
        public Play LoggedIn()
        {
            Do("tap loginBtn", "tap AgainButton", "tap NextButton");
            return this;
        }

        /// <summary>From the main screen, taps to play and returns the player's car.</summary>
        public PlayerCar Run()
        {
            Do("tap TapToPlayButton");
            return GamePlay.playerCar;
        }

        /// <summary>Plays a run to its end and goes on to the result screen.</summary>
        public string ToResult()
        {
            Run();
            WaitFor(() => ScreenController.instance.currentScreen.name != "GameplayScreen", 120);
            return ScreenController.instance.currentScreen.name == "BestScreen" ? Do("tap next") : Do("show");
        }

        /// <summary>Gives the running car enough hit points that traffic can't end the run.</summary>
        public void Durable()
        {
            SetHp(1000);
        }

        /// <summary>Sets the running car's hit points left.</summary>
        public void SetHp(int hp)
        {
            typeof(PlayerCar).GetField("_hp", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GamePlay.playerCar, hp);
        }

        /// <summary>Runs until the predicate holds, at most that many seconds; returns whether it did.</summary>
        public bool WaitFor(Func<bool> done, float seconds)
        {
            for (float t = 0; t < seconds && !done(); t += 0.5f) game.Do("wait 0.5");
            return done();
        }

        public void Dispose()
        {
            try { Directory.Delete(data, true); } catch (IOException) { }
        }
    }
}
