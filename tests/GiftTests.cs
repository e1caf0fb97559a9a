/*
 * Checks the gifts offered on the result screen: the rewarded video, the free gift, the rate-us
 * link and the quest reward. Each test makes a fresh first launch with Play, reaches the main
 * screen and plays a run to the result screen. There one button, universalBtn, offers a single
 * gift. To reach a later gift, a test first uses up or times out the earlier ones, so the order of
 * setup steps matters.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GiftTests
    {
        [Fact]
        public void J20_RewardedVideoCollectsItsRewardAndStartsItsTimer()
        {
            using (var play = new Play().ToMain())
            {
                play.ToResult();
                // With every gift fresh, the first tap plays the rewarded video. The wait lets it
                // end and pay 50 donuts, and its label then shows the full one-hour timer.
                string shown = play.Do("tap universalBtn", "wait 1");
                Assert.True(shown.Contains("donuts: 50"), play.log.ToString());
                Assert.False(PlayerRewardVideo.instance.isEnableGift);
                Assert.Contains("label=01:00:00", shown);
                Assert.Contains("Rewarded video end (Succeeded)", play.log.ToString());
            }
        }

        [Fact]
        public void J18_FreeGiftIsClaimedOnceThenWaitsForItsTimer()
        {
            using (var play = new Play().ToMain())
            {
                play.ToResult();
                // The first tap uses up the video, so the next tap opens the free gift instead.
                play.Do("tap universalBtn", "wait 1");
                Assert.Contains("screen: FreeGifts", play.Do("tap universalBtn"));
                // The wait lets the gift screen hand back to the result screen. There are 100
                // donuts, which is 50 from the video plus 50 from the gift.
                string back = play.Do("tap touchAreaGetGift", "wait 6");
                Assert.Contains("screen: ResultScreen", back);
                Assert.Contains("donuts: 100", back);
                Assert.False(PlayerFreeGift.instance.isEnableGift);
                // Collecting while the timer runs pays nothing, so the donuts stay at 100.
                PlayerFreeGift.instance.Collect();
                Assert.Equal(100, PlayerProfile.instance.Donuts);
                // A stored end of 0 lies in the past, so the gift turns on again. The timer is
                // therefore read from storage and not kept in the object.
                CachedKeyValueStorage.SetLong("PlayerFreeGiftTimerEnd", 0);
                Assert.True(PlayerFreeGift.instance.isEnableGift);
            }
        }

        [Fact]
        public void J21_RateUsOpensTheStorePageAndMarksTheGameRated()
        {
            using (var play = new Play().ToMain())
            {
                play.ToResult();
                // Starting both timers takes the video and the free gift off the button, leaving
                // the rate-us offer.
                PlayerRewardVideo.instance.OnStartTimer();
                PlayerFreeGift.instance.OnStartTimer();
                // The short wait lets the result screen update its button before the tap.
                play.Do("wait 0.5", "tap universalBtn");
                Assert.Equal("market://details?id=" + Application.bundleIdentifier, Application.openedUrls.Single());
                Assert.True(PlayerRateUs.instance.isRated);
                Assert.False(PlayerRateUs.instance.isEnable);
            }
        }

        [Fact]
        public void J19_QuestRewardIsClaimedThroughTheGiftScreenAndTheWidgetFollows()
        {
            using (var play = new Play().ToMain())
            {
                // The quest needs 1000 metres. Seeding 990 lets any run that covers 10 metres more
                // finish it.
                Assert.Contains("_descriptionTxt=Drive 1 km 0/1", play.Do("show"));
                CachedKeyValueStorage.SetInt("PlayerQuestControllerMetres", 990);
                string result = play.ToResult();
                Assert.True(PlayerQuestController.instance.isEnableGift);
                Assert.Contains("_descriptionTxt=Drive 1 km 1/1", result);
                PlayerRewardVideo.instance.OnStartTimer();
                PlayerFreeGift.instance.OnStartTimer();
                play.Do("wait 0.5");
                Assert.NotNull(Example.Game.FindActive("QuestReward"));
                // The game is marked rated and every car is unlocked, so rate-us and a car prize
                // can't take the button. The quest reward then adds 50, turning 500 donuts into
                // 550.
                PlayerRateUs.instance.isRated = true;
                foreach (var car in Example.Scene.CarNames) PlayerProfile.instance.UnlockCar(car, false);
                PlayerProfile.instance.ChangeDonuts(500, true);
                Assert.Contains("screen: FreeGifts", play.Do("wait 0.5", "tap universalBtn"));
                string back = play.Do("tap touchAreaGetGift", "wait 6");
                Assert.Contains("donuts: 550", back);
                Assert.Contains("_descriptionTxt=Next quest in 01:00:00", back);
                Assert.False(PlayerQuestController.instance.isEnableGift);
            }
        }
    }
}
