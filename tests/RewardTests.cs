/*
 * Checks the HUD and pause, car selection and purchase, restore purchases, the slot machine and
 * the result screen, each through a fresh Play. Most steps go through Do, which runs the commands
 * and returns the visible screen as text. A few tests reach into the game's singletons to set
 * state or read it directly.
 */
using System.Linq;
using Soomla.Store;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RewardTests
    {
        [Fact]
        public void J12_HudShowsScoreBestAndDonutsAndFocusLossPausesUntilCountdown()
        {
            using (var play = new Play().ToMain())
            {
                play.Run();
                string hud = play.Do("wait 2");
                Assert.Contains("_labelScore=" + GamePlay.score, hud);
                // This is the first run on a fresh save folder, so the best score still reads 0.
                Assert.Contains("_labelTopScore=0", hud);
                Assert.Contains("donutsCountTxt=", hud);
                play.Do("focus off");
                Assert.True(GamePlay.isPaused);
                int score = GamePlay.score;
                // Regaining focus alone doesn't resume play: the score stays the same over 2
                // seconds until the countdown button is tapped.
                play.Do("focus on", "wait 2");
                Assert.Equal(score, GamePlay.score);
                play.Do("tap button");
                Assert.False(GamePlay.isPaused);
                play.Do("wait 1");
                Assert.True(GamePlay.score > score);
            }
        }

        [Fact]
        public void J13_SelectedCarIsKeptAndUsedByTheNextRun()
        {
            using (var play = new Play().ToMain())
            {
                PlayerProfile.instance.UnlockCar("PoliceCar", false);
                play.Do("tap CarSelectButton");
                string before = PlayerProfile.instance.SelectedCar;
                // It drags one car at a time, at most four times, until a car shown as "Car 1 "
                // comes up. The trailing space keeps names such as "Car 10" from matching.
                for (int i = 0; i < 4 && !play.Do("show").Contains("Car 1 "); i++) play.Do("drag carListDrag 200");
                Assert.Contains("screen: MainScreen", play.Do("tap _selectCarButton"));
                Assert.NotEqual(before, PlayerProfile.instance.SelectedCar);
                Assert.Equal("PoliceCar", PlayerProfile.instance.SelectedCar);
                Assert.Equal("PoliceCar", play.Run().name);
                play.Do("quit");
                // Quit and Restart reuse the same save folder, so the selection survives a new
                // launch.
                Assert.Contains("car: PoliceCar", play.Restart().Do("show"));
            }
        }

        [Fact]
        public void J14_BuyingACarAnswersUnpaidUnlessApproved()
        {
            using (var play = new Play().ToMain())
            {
                play.Do("tap CarSelectButton");
                int current = PlayerCarLibrary.instance.Cars.FindIndex(c => c.name == PlayerProfile.instance.SelectedCar);
                string locked = null;
                foreach (var name in Example.Scene.CarNames.Where(n => PlayerProfile.instance.IsCarLocked(n)))
                {
                    int index = PlayerCarLibrary.instance.Cars.FindIndex(c => c.name == name);
                    // Each 200 units of drag moves the list one car, and a positive drag moves
                    // toward lower indexes. Going from car 2 to car 4, for example, drags -400.
                    string shown = play.Do("drag carListDrag " + (current - index) * 200);
                    Assert.Contains("_buyCarPriceTxt=$1.99", shown);
                    current = index;
                    locked = name;
                }
                // Without an approved purchase the tap leaves the car locked.
                play.Do("tap _buyCarButton");
                Assert.True(PlayerProfile.instance.IsCarLocked(locked));
                SoomlaStore.ApproveNextPurchaseForTest();
                play.Do("tap _buyCarButton");
                Assert.False(PlayerProfile.instance.IsCarLocked(locked));
                string owned = play.Do("show");
                Assert.Contains("screen: CarSelectScreen", owned);
                Assert.DoesNotContain("_buyCarPriceTxt", owned);
                // This calls game.Do directly to get the tap's own reply. The owned car shows no
                // buy button, so there is nothing to tap.
                Assert.StartsWith("nothing to tap", play.game.Do("tap _buyCarButton"));
            }
        }

        [Fact]
        public void J15_RestorePurchasesEndsInTheDialog()
        {
            using (var play = new Play().ToMain())
            {
                play.Do("tap OptionsButton", "tap RestorePurchaseButton");
                Assert.True(InAppStore.isCallForRestorePurchaseByUser);
                Assert.True(AndroidApplicationDialog.isVisible);
                // The last log line shows the dialog was asked for.
                Assert.EndsWith("AndroidApplicationDialog.showDialog: No Android Platform", play.log.ToString().Trim());
            }
        }

        [Fact]
        public void J16_SlotMachineSpendsThePriceUnlocksARandomCarAndNextSelectsIt()
        {
            using (var play = new Play())
            {
                // This test skips ToMain to watch the slot machine. AgainButton spins it, spending
                // every donut and unlocking one car, and then hides itself.
                play.Do("tap laterBtn");
                string won = play.Do("tap AgainButton");
                Assert.Contains("donuts: 0", won);
                Assert.Equal(1, PlayerProfile.instance.UnlockedCarCount);
                Assert.Contains("carNameTxt=Car ", won);
                Assert.False(Example.Game.FindActive("AgainButton"));
                string main = play.Do("tap NextButton");
                Assert.Contains("screen: MainScreen", main);
                Assert.Equal(PlayerProfile.instance.LastUnlockedCar, PlayerProfile.instance.SelectedCar);
                Assert.NotNull(GamePlay.playerCar);
            }
        }

        [Fact]
        public void J17_ResultScreenShowsTheRunOffersItsButtonAndRestarts()
        {
            using (var play = new Play().ToMain())
            {
                play.Run();
                // This is the first run against a best score of 0, so the test waits up to 90
                // seconds for it to end on the best screen.
                play.WaitFor(() => ScreenController.instance.currentScreen.name == "BestScreen", 90);
                string result = play.Do("tap next");
                Assert.Contains("scoreTxt=" + GamePlay.score, result);
                Assert.Contains("label=500", result);
                Assert.True(Example.Game.FindActive("universalBtn"));
                Assert.True(Example.Game.FindActive("EarnVideo").activeSelf);
                // A restart goes back to the prepare state on the main screen with the score back
                // at 0.
                string main = play.Do("tap restartBtn");
                Assert.Contains("screen: MainScreen", main);
                Assert.Equal(GamePlay.State.Prepare, GamePlay.state);
                Assert.Equal(0, GamePlay.score);
            }
        }
    }
}
