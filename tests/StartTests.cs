/*
 * Checks where a launch lands and how screens link. A first launch goes from the login screen to
 * the slot machine, and a relaunch of a profile that owns a car goes to the main screen. Buttons
 * and escape move between screens, and escape on the main screen opens the quit dialog without
 * quitting.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void J1_FirstLaunchTopsUpDonutsOpensSlotMachineUnderLogin()
        {
            using (var play = new Play())
            {
                string shown = play.Do("show");
                Assert.Contains("screen: AccountLogIn", shown);
                Assert.Contains("donuts: 500", shown);
                Assert.Contains("car: none", shown);
                // Skipping login on a first launch, with no car yet, opens the slot machine.
                Assert.Contains("screen: SlotMashine", play.Do("tap laterBtn"));
            }
        }

        [Fact]
        public void J1_LaterLaunchWithACarSkipsTheSlotMachine()
        {
            using (var play = new Play().LoggedIn())
            {
                play.Do("quit");
                // Quit followed by Restart relaunches on the saved profile, which again starts at
                // the login screen.
                Assert.Contains("screen: AccountLogIn", play.Restart().Do("show"));
                string shown = play.Do("tap laterBtn");
                Assert.Contains("screen: MainScreen", shown);
                Assert.Contains("donuts: 0", shown);
            }
        }

        [Fact]
        public void J2_ScreenButtonsAndBackLinks()
        {
            using (var play = new Play().ToMain())
            {
                Assert.Contains("screen: Options", play.Do("tap OptionsButton"));
                Assert.Contains("screen: MainScreen", play.Do("key escape"));
                Assert.Contains("screen: Leaderboard", play.Do("tap LeaderBoardButton"));
                Assert.Contains("screen: MainScreen", play.Do("tap _button"));
                Assert.Contains("screen: CarSelectScreen", play.Do("tap CarSelectButton"));
                Assert.Contains("screen: MainScreen", play.Do("key escape"));
                // The main screen has no _button, so the game-level Do reports nothing to tap.
                Assert.Contains("nothing to tap", play.game.Do("tap _button"));
                // Popping when only the main screen is left must keep that screen active.
                ScreenController.instance.PopScreen();
                Assert.True(Example.Game.FindActive("MainScreen(Clone)"));
            }
        }

        [Fact]
        public void J3_EscapeWithoutBackButtonAsksToQuit()
        {
            using (var play = new Play().ToMain())
            {
                play.Do("key escape");
                Assert.True(AndroidApplicationDialog.isVisible);
                // The dialog counts as visible even though the log notes there is no Android
                // platform, and no quit is requested.
                Assert.Contains("AndroidApplicationDialog.showDialog: No Android Platform", play.log.ToString());
                Assert.False(Application.quitRequested);
            }
        }

        [Fact]
        public void J3_NoQuitDialogDuringGameplayOrWhereBackExists()
        {
            using (var play = new Play().ToMain())
            {
                play.Do("tap OptionsButton", "key escape");
                Assert.False(AndroidApplicationDialog.isVisible);
                play.Run();
                // Escape during gameplay must neither open the dialog nor leave the gameplay
                // screen.
                play.Do("key escape");
                Assert.False(AndroidApplicationDialog.isVisible);
                Assert.Contains("screen: GameplayScreen", play.Do("show"));
            }
        }
    }
}
