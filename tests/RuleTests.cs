/*
 * Checks game rules straight through the game's objects: damage and invulnerability, the penalty
 * car for braking, swipe detection, the gift timer, the donut prize and locked cars. Each test
 * starts from a fresh Play on the main screen, or logged in to VK. Some tests move time with
 * "wait" commands, and others step single frames with PlayerLoop.Step, so a collision or input
 * change is seen at a known frame.
 */
using System;
using System.Linq;
using com.calroRix.VkUnityPlugin;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        /// <summary>
        /// It waits up to 30 seconds for a traffic car whose controller is enabled, puts it one
        /// unit ahead of the player, and steps one frame so the collision is handled.
        /// </summary>
        private static void HitBy(Play play, PlayerCar car)
        {
            Assert.True(play.WaitFor(() => TrafficGenerator.instance.activeTrafficList.Any(t => t.GetComponent<CarController>().enabled), 30));
            var traffic = TrafficGenerator.instance.activeTrafficList.First(t => t.GetComponent<CarController>().enabled);
            traffic.transform.position = car.transform.position + Vector3.forward;
            PlayerLoop.Step();
        }

        [Fact]
        public void DamageCostsHpThenGivesInvulnerabilityAndTheLastHitCrashes()
        {
            using (var play = new Play().ToMain())
            {
                var car = play.Run();
                // The four-second wait gets the run past its start before hits are tested.
                play.Do("wait 4");
                // With 2 hit points, the first hit leaves 1 and makes the car invulnerable. The
                // second hit lands inside that window and changes nothing.
                play.SetHp(2);
                HitBy(play, car);
                Assert.False(car.IsDead);
                Assert.True(car.IsInvulnerable);
                HitBy(play, car);
                Assert.False(car.IsDead);
                Assert.Equal(GamePlay.State.PlayingGame, GamePlay.state);
                // Clearing invulnerability lets the third hit take the last point, which kills the
                // car and starts the accident effect.
                car.SetInvulnarability(0);
                HitBy(play, car);
                Assert.True(car.IsDead);
                Assert.Equal(GamePlay.State.PlayingTrafficAccidentEffect, GamePlay.state);
            }
        }

        [Fact]
        public void BrakesSpawnThePenaltyCarOnlyInARowAfterTheStartGrace()
        {
            using (var play = new Play().ToMain())
            {
                play.Run();
                play.Durable();
                // Braking right at the start is inside the grace period, so no penalty car
                // appears.
                play.Do("swipe down", "swipe down", "swipe down");
                Assert.DoesNotContain(TrafficGenerator.instance.activeTrafficList, t => t.isPenaltyCar);
                // These brakes are 2.5 seconds apart, which doesn't count as in a row.
                play.Do("wait 4", "swipe down", "wait 2.5", "swipe down", "wait 2.5", "swipe down");
                Assert.DoesNotContain(TrafficGenerator.instance.activeTrafficList, t => t.isPenaltyCar);
                // Two quick brakes after the last one make three in a row, and that spawns the
                // penalty car.
                play.Do("swipe down", "swipe down");
                Assert.Contains(TrafficGenerator.instance.activeTrafficList, t => t.isPenaltyCar);
            }
        }

        [Fact]
        public void ShortDragIsNoSwipeAndASwipeLastsOneFrame()
        {
            using (var play = new Play().ToMain())
            {
                var center = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
                Input.SetMousePosition(center);
                Input.SetMouseButton(0, true);
                PlayerLoop.Step();
                // A 5-pixel drag that is then released gives no event.
                Input.SetMousePosition(center + Vector3.left * 5);
                PlayerLoop.Step();
                Input.SetMouseButton(0, false);
                PlayerLoop.Step();
                Assert.Equal(PlayerInputEvent.None, PlayerInput.instance.currentEvent);
                Input.SetMouseButton(0, true);
                PlayerLoop.Step();
                Input.SetMousePosition(center + Vector3.right * 200);
                PlayerLoop.Step();
                Assert.Equal(PlayerInputEvent.MoveRight, PlayerInput.instance.currentEvent);
                // A 200-pixel drag reports MoveRight for one frame only. The next frame it is back
                // to None while the button is still held.
                PlayerLoop.Step();
                Assert.Equal(PlayerInputEvent.None, PlayerInput.instance.currentEvent);
                // The button is released so no press is left in the input state.
                Input.SetMouseButton(0, false);
            }
        }

        [Fact]
        public void GiftTimerCountsDownCapsAtItsLengthAndGatesCollect()
        {
            using (var play = new Play().ToMain())
            {
                var gift = PlayerFreeGift.instance;
                Assert.True(gift.isEnableGift);
                Assert.Equal("00:00:00", gift.ToStringTimer());
                gift.Collect();
                Assert.Equal(50, PlayerProfile.instance.Donuts);
                // A claim pays 50 donuts and restarts the timer at one hour. The second Collect,
                // made while the timer runs, pays nothing.
                Assert.Equal("01:00:00", gift.ToStringTimer());
                gift.Collect();
                Assert.Equal(50, PlayerProfile.instance.Donuts);
                CachedKeyValueStorage.SetLong("PlayerFreeGiftTimerEnd", DateTime.UtcNow.AddHours(5).Ticks);
                // An end 5 hours away still shows 01:00:00, so the display is capped at the
                // timer's length.
                Assert.Equal("01:00:00", gift.ToStringTimer());
                CachedKeyValueStorage.SetLong("PlayerFreeGiftTimerEnd", DateTime.UtcNow.AddSeconds(90.2).Ticks);
                // 90.2 seconds left shows as 00:01:31, so part seconds round up: 90.2 becomes 91,
                // which is 1 minute 31.
                Assert.Equal("00:01:31", gift.ToStringTimer());
                Assert.False(gift.isEnableGift);
            }
        }

        [Fact]
        public void PrizeNeedsTheFullPriceAndALockedCar()
        {
            using (var play = new Play().ToMain())
            {
                var profile = PlayerProfile.instance;
                Assert.Null(PlayerPrize.OpenCarForDonuts());
                Assert.Equal(0, profile.Donuts);
                profile.ChangeDonuts(499, true);
                Assert.Null(PlayerPrize.OpenCarForDonuts());
                // 499 donuts is 1 short of the 500 price.
                Assert.Equal(1, PlayerPrize.donutsNeededForPrize);
                // Adding 1501 donuts to 499 makes 2000. Three prizes cost 1500, leaving 500, and
                // open the three cars still locked after the slot machine.
                profile.ChangeDonuts(1 + 500 * 3, true);
                var won = Enumerable.Range(0, 3).Select(_ => PlayerPrize.OpenCarForDonuts()).ToList();
                Assert.Equal(3, won.Distinct().Count());
                Assert.All(won, c => Assert.False(profile.IsCarLocked(c)));
                Assert.Equal(500, profile.Donuts);
                Assert.False(profile.ExistLockedCar);
                // With no locked car left, the prize gives nothing and takes no donuts even at
                // full price.
                Assert.Null(PlayerPrize.OpenCarForDonuts());
                Assert.Equal(500, profile.Donuts);
            }
        }

        [Fact]
        public void LockedCarsCantBeSelectedAndUnlocksReachVkAsTheLevel()
        {
            using (var play = new Play().LoggedIn())
            {
                play.Do("wait 1");
                var profile = PlayerProfile.instance;
                // After logging in, the level sent for account 1001 is the count of unlocked cars:
                // 1 after the slot machine, and 2 after the next unlock. The waits give the event
                // time to reach VK.
                Assert.Equal(1, VkStandIn.GetEventValue(1001, VkStandIn.LevelActivity));
                string locked = profile.LockedCars.First();
                string selected = profile.SelectedCar;
                // Selecting a locked car is ignored, and the earlier choice stays.
                profile.SelectCar(locked, true);
                Assert.Equal(selected, profile.SelectedCar);
                profile.UnlockCar(locked, true);
                play.Do("wait 1");
                Assert.Equal(2, VkStandIn.GetEventValue(1001, VkStandIn.LevelActivity));
                profile.SelectCar(locked, true);
                Assert.Equal(locked, profile.SelectedCar);
            }
        }
    }
}
