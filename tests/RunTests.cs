/*
 * Runs whole races through Play: ToMain reaches the main screen, Run starts a race and returns the
 * player's car, Do sends text commands and returns text describing the screen, and WaitFor polls a
 * condition up to a limit. Assertions read shared static state such as GamePlay and PlayerProfile,
 * and scene singletons such as TrafficGenerator, so each test disposes of its own Play.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class RunTests
    {
        [Fact]
        public void J4_TapToPlayStartsTheRunAndTrafficSpawnsAhead()
        {
            using (var play = new Play().ToMain())
            {
                var car = play.Run();
                Assert.Contains("screen: GameplayScreen", play.Do("show"));
                Assert.Equal(GamePlay.State.PlayingGame, GamePlay.state);
                // WaitFor reports whether the condition came true within the limit, so the traffic
                // list may still be empty right after Run.
                Assert.True(play.WaitFor(() => TrafficGenerator.instance.activeTrafficList.Count > 0, 20));
                Assert.All(TrafficGenerator.instance.activeTrafficList, t => Assert.True(t.transform.position.z > car.transform.position.z));
            }
        }

        [Fact]
        public void J5_SwipesMoveOneLaneAndStopAtTheEdge()
        {
            using (var play = new Play().ToMain())
            {
                var car = play.Run();
                Assert.Equal(2, car.CurrentLaneIndex);
                play.Do("swipe left");
                int first = car.CurrentLaneIndex;
                // The car starts in lane 2 of the 0 to 4 range, and one swipe must change the
                // index by exactly one; the sign is left open, so either mapping of left passes.
                Assert.Equal(1, System.Math.Abs(first - 2));
                // From lane 1 or 3, four more swipes the same way overshoot the edge by one, so
                // the index must stop at 0 or 4 rather than leave the range.
                play.Do("swipe left", "swipe left", "swipe left", "swipe left");
                int edge = car.CurrentLaneIndex;
                Assert.True(edge == 0 || edge == 4);
                play.Do("swipe right");
                Assert.Equal(1, System.Math.Abs(car.CurrentLaneIndex - edge));
            }
        }

        [Fact]
        public void J6_BoostSpeedsUpAndRepeatedBrakesSpawnThePenaltyCar()
        {
            using (var play = new Play().ToMain())
            {
                var car = play.Run();
                play.Durable();
                play.Do("wait 4");
                float cruise = car.SpeedInKmH;
                play.Do("swipe up");
                Assert.True(car.SpeedInKmH > cruise);
                play.Do("wait 2");
                Assert.DoesNotContain(TrafficGenerator.instance.activeTrafficList, t => t.isPenaltyCar);
                // Three brakes in a row must drop the speed below cruise and bring in exactly one
                // penalty car, which Single enforces, no more than 5 units ahead of the player.
                play.Do("swipe down", "swipe down", "swipe down");
                Assert.True(car.SpeedInKmH < cruise);
                var penalty = TrafficGenerator.instance.activeTrafficList.Single(t => t.isPenaltyCar);
                Assert.True(penalty.transform.position.z < car.transform.position.z + 5);
            }
        }

        [Fact]
        public void J8_CrashEndsTheRunOnTheBestScreenThenTheResult()
        {
            using (var play = new Play().ToMain())
            {
                play.Run();
                Assert.True(play.WaitFor(() => ScreenController.instance.currentScreen.name == "BestScreen", 90));
                int score = GamePlay.score;
                Assert.True(score > 0);
                Assert.True(GamePlay.isBestResult);
                Assert.Equal(score, PlayerProfile.instance.TopScore);
                string result = play.Do("tap next");
                Assert.Contains("screen: ResultScreen", result);
                Assert.Contains("scoreTxt=" + score, result);
                Assert.Contains("topScoreTxt=" + score, result);
            }
        }

        [Fact]
        public void J9_DonutsOnAStretchArePickedUp()
        {
            using (var play = new Play().ToMain())
            {
                play.Run();
                play.Durable();
                Assert.True(play.WaitFor(() => DonutGenerator.instance.working, 60));
                Assert.True(play.WaitFor(() => PlayerProfile.instance.Donuts > 0, 30));
                Assert.NotNull(Object.FindObjectOfType<DonutAnimation>());
                var mover = new GameObject("mover").AddComponent<DonutMover>();
                // Moving to its own position with no callback is a zero-length move, and after a
                // short wait the rotation must still be a finite quaternion.
                mover.MoveTo(mover.transform.position, null);
                play.Do("wait 0.1");
                Assert.True(float.IsFinite(mover.transform.rotation.w));
            }
        }

        [Fact]
        public void J10_OpponentAppearsByProgressDropsPickupsAndRammingPays()
        {
            using (var play = new Play().ToMain())
            {
                var car = play.Run();
                play.Durable();
                Assert.True(play.WaitFor(() => Object.FindObjectOfType<Opponent>() != null, 70));
                Assert.True(GamePlay.progress >= 50);
                Assert.True(play.WaitFor(() => Object.FindObjectsOfType<Collectible>().Any(c => c.transform.position.z > car.transform.position.z), 20));
                // The next one comes up from behind; a swipe into its lane as it passes rams it.
                Opponent opponent = null;
                // The lambda assigns opponent as a side effect, so after the wait it holds an
                // opponent found less than 9 units behind the car once progress is past 150.
                Assert.True(play.WaitFor(() => GamePlay.progress > 150 && (opponent = Object.FindObjectOfType<Opponent>()) != null
                    && opponent.transform.position.z - car.transform.position.z > -9 && opponent.transform.position.z < car.transform.position.z, 130));
                int donuts = PlayerProfile.instance.Donuts;
                int lanes = opponent.GetComponent<CarController>().ClosestLane - car.CurrentLaneIndex;
                // Swipes once per lane of difference toward the opponent's closest lane; for
                // example, opponent lane 3 and player lane 1 give lanes = 2 and two right swipes.
                for (int i = 0; i < System.Math.Abs(lanes); i++) play.Do(lanes < 0 ? "swipe left" : "swipe right");
                // A destroyed Unity object compares equal to null, so this waits for the rammed
                // opponent to be removed.
                Assert.True(play.WaitFor(() => opponent == null, 2));
                Assert.True(PlayerProfile.instance.Donuts >= donuts + 5);
            }
        }
    }
}
